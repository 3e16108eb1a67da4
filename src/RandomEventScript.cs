using UnityEngine;
using System;

public class RandomEventScript : MonoBehaviour
{
    public GameObject[] events;
    public GameObject[] bosses;
    int rand;
    void Start()
    {
        LaunchRandomizer();
    }
    /// <summary>
    /// Rerolls until it finds a boss not in the known list. Events and bosses are paired by index
    /// and must be the same length. Once every boss is known, the first roll is taken.
    /// </summary>
    void LaunchRandomizer()
    {
        rand = UnityEngine.Random.Range(0,events.Length);
        VerifyIfExistingBossFight(bosses[rand]);
    }

    void VerifyIfExistingBossFight(GameObject ennemy)
    {        
        int TimesKnown = 0;
        foreach (GameObject enemy in CombatManager.cm.enemyKnown)
        {
            if (enemy == ennemy)
            {
                TimesKnown++;
            }            
        }
        if (TimesKnown > 0 && Array.Exists(bosses, boss => !CombatManager.cm.enemyKnown.Contains(boss)))
        {
            LaunchRandomizer();
        }
        else
        {
            InvokeBoss();
        }
    }

    void InvokeBoss()
    {
        GameObject EventClone = (GameObject)Instantiate(events[rand], transform.position, events[rand].transform.rotation);
        EventClone.transform.parent = GameObject.Find("EventLoc").transform;
        // The boss is recorded so later rolls skip it.
        CombatManager.cm.AddToEnemyKnownList(bosses[rand]);
    }
}
