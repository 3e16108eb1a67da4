/*
 * Plays the witch's dialogue. When it completes, the hero is poisoned, the witch vanishes in a
 * puff of smoke and the hero answers.
 */
using UnityEngine;
using System.Collections;

public class SorciereScript : MonoBehaviour
{
    public GameObject poofDisapear;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
        DialogueManager.dm.onComplete = SorciereEvent;
        DialogueManager.dm.MultiDial("Event","Witch","txt","Sorciere",1,false,2,false,null);
    }

    void SorciereEvent()
    {
        GlobalManagerScript.gm.hero.GetComponent<HeroScript>().isPoisoned = true;
        // The smoke appears 160 units above the witch before she is destroyed.
        Instantiate(poofDisapear, GameObject.Find("SorcierePNJ").transform.position + new Vector3(0, 160, 0), poofDisapear.transform.rotation);
        Destroy(GameObject.Find("SorcierePNJ"));
        // Clearing the callback keeps it from running again after the hero's reply.
        DialogueManager.dm.onComplete = null;
        DialogueManager.dm.SimpleDial("Event","Witch","txt2","Hero",1,false);
        GlobalManagerScript.gm.eManager.eventIsFinished = true;
    }
}
