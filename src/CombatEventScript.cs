/*
 * Spawns the enemies for a combat event and registers them with the combat manager. A forced enemy
 * takes priority. Otherwise a rolled count of two or three draws from the matching multi-battle
 * list, and every other case spawns one enemy from the general list. Each spawn is parented under
 * EventLoc, and actualEnemy and actualEnemyGO end up holding the last one spawned.
 */
using UnityEngine;

public class CombatEventScript : MonoBehaviour {

	public Transform[] enemyLocs;

	GlobalManagerScript gm;

	/// <summary>
	/// Caching the global manager in Awake makes it ready before Start uses it.
	/// </summary>
	public void Awake()
	{
        gm = GameObject.Find("GlobalManager").GetComponent<GlobalManagerScript>();
	}

	void Start () 
	{
		CombatManager.cm.UpdateBestiaryLvl(HeroScript.script.stage);

		gm.eManager.isCombatEvent = true;

		if (CombatManager.cm.enemyForced) 
		{
			if (CombatManager.cm.enemyToForce!=null) 
			{
				// A forced enemy goes in slot enemyLocs[1], and it skips howmanyenemies and the
				// known-enemy list.
				GameObject go = Instantiate(CombatManager.cm.enemyToForce, enemyLocs[1].position, CombatManager.cm.enemyToForce.transform.rotation) as GameObject;
				go.transform.parent = GameObject.Find("EventLoc").transform;

				CombatManager.cm.actualEnemyGO = CombatManager.cm.enemyToForce;
				CombatManager.cm.actualEnemy = go;
			} 
			else 
			{
				Debug.LogError("GameObject enemy à forcer absent!");
			}
		} 
		else if (CombatManager.cm.enemies.Count > 0) 
		{
			CombatManager.cm.RollNbEnemies();

			// When the roll is 2 or 3 but the matching list is empty, this falls through to the
			// single-enemy branch.
			if (CombatManager.cm.enemyMultibattleListx2.Count > 0
				&& CombatManager.cm.howManyEnemies == 2) 
			{
				gm.eManager.howmanyenemies = CombatManager.cm.howManyEnemies;

				for (int i = 0; i < CombatManager.cm.howManyEnemies; i++) 
				{
					// Enemies are drawn with replacement, so the same prefab can appear more than
					// once.
					int rand = Random.Range(0, CombatManager.cm.enemyMultibattleListx2.Count);

					GameObject go = Instantiate(CombatManager.cm.enemyMultibattleListx2[rand], enemyLocs[i].position, CombatManager.cm.enemyMultibattleListx2[rand].transform.rotation) as GameObject;
					go.transform.parent = GameObject.Find("EventLoc").transform;

					CombatManager.cm.actualEnemyGO = CombatManager.cm.enemyMultibattleListx2[rand];
					CombatManager.cm.actualEnemy = go;
					CombatManager.cm.AddToEnemyKnownList(CombatManager.cm.actualEnemyGO);
				}
			} 
			else if (CombatManager.cm.enemyMultibattleListx3.Count > 0
				     && CombatManager.cm.howManyEnemies == 3) 
			{
				gm.eManager.howmanyenemies = CombatManager.cm.howManyEnemies;

				// Slots 0 to 2 are filled, so enemyLocs needs at least three entries.
				for (int i = 0; i < CombatManager.cm.howManyEnemies; i++) 
				{
					int rand = Random.Range(0, CombatManager.cm.enemyMultibattleListx3.Count);

					GameObject go = Instantiate(CombatManager.cm.enemyMultibattleListx3[rand], enemyLocs[i].position, CombatManager.cm.enemyMultibattleListx3[rand].transform.rotation) as GameObject;
					go.transform.parent = GameObject.Find("EventLoc").transform;

					CombatManager.cm.actualEnemyGO = CombatManager.cm.enemyMultibattleListx3[rand];
					CombatManager.cm.actualEnemy = go;
					CombatManager.cm.AddToEnemyKnownList(CombatManager.cm.actualEnemyGO);
				}
			} 
			else 
			{
				gm.eManager.howmanyenemies = 1;
				int rand = Random.Range(0, CombatManager.cm.enemies.Count);

				// A lone enemy also takes slot 1.
				GameObject go = Instantiate(CombatManager.cm.enemies[rand], enemyLocs[1].position, CombatManager.cm.enemies[rand].transform.rotation) as GameObject;
				go.transform.parent = GameObject.Find("EventLoc").transform;

				CombatManager.cm.actualEnemyGO = CombatManager.cm.enemies[rand];
				CombatManager.cm.actualEnemy = go;
				CombatManager.cm.AddToEnemyKnownList(CombatManager.cm.actualEnemyGO);
			}
		}

		else 
		{
			Debug.LogError("GameObject enemy absent!");
		}




		CombatManager.cm.SearchAllEnemies ();

        CombatManager.cm.ChangePatternSpeed(false);
	}
}
