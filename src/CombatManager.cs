/*
 * Decides which enemies, and how many, appear in a fight. Start creates empty lists and applies
 * difficulty offsets. UpdateBestiaryLvl fills the enemy pool for a floor, and AddToEnemyKnownList
 * counts encounters and raises maxEnemies once thresholds are met. RollNbEnemies turns maxEnemies
 * and the percentage thresholds into howManyEnemies. SearchAllEnemies and ChangePatternSpeed act
 * on the live tagged enemies and pass howManyEnemies to each one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CombatManager : MonoBehaviour
{
	private GlobalManagerScript 				gm;
	[HideInInspector]
	public 	static CombatManager 				cm;
	[HideInInspector]	
	public	GameObject 							actualEnemyGO;
	
	public	List<GameObject> 					enemies;
	public  Bestiary[] 							BestiaryByLvl;
	
	public List<GameObject> 					actualEnemies;
	
	public	GameObject 							actualEnemy;
	public	bool								isBoss;
	
	public	int 								maxEnemies;
	public	int 								howManyEnemies;
	public	int 								minToMultibattlex2;
	public	int 								minToMultibattlex3;

	[Tooltip("double combat si rdm > %age(Qd max 2 ennemis - palier combatx2)")]
	public	int									rdmPalier2; 
	[Tooltip("double combat si rdm > %age (Qd max 3 ennemis - palier combatx3)")]
	public	int									rdmPalier3a;
	[Tooltip("triple combat si rdm > %age (Qd max 3 ennemis - palier combatx3)")]
	public	int									rdmPalier3b;
	
	
		//Pour la tuto, forcer un ennemi spécifique
	public	bool								enemyForced;
	public	GameObject							enemyToForce;

	public	List<GameObject> 					enemyMultibattleListx2;
	public	List<GameObject> 					enemyMultibattleListx3;
	public	List<GameObject> 					enemyKnown;

	void Awake()
	{
		cm = this;
	}
	
	void Start()
	{
		gm = GameObject.Find ("GlobalManager").GetComponent<GlobalManagerScript>();	
		
		enemies = null;
		enemyMultibattleListx2 = null;
		enemyMultibattleListx3 = null;
		enemyKnown = null;
		actualEnemies = null;
		
		enemies					= new List<GameObject>();
		enemyMultibattleListx2	= new List<GameObject>();
		enemyMultibattleListx3	= new List<GameObject>();
		enemyKnown				= new List<GameObject>();
		actualEnemies			= new List<GameObject>();
		
		SetUpRankParam(gm.difficulty);
	}
	
	public void UpdateBestiaryLvl(int st)
	{
		enemies.Clear();
		
		foreach(Bestiary b in BestiaryByLvl){
			// The range is half-open: with StageMiniToMeet 1 and StageMaxToMeet 5, floors 1 to 4
			// match. An enemy listed in several matching bestiaries is added once per bestiary.
			if(st >= b.StageMiniToMeet && st < b.StageMaxToMeet){
				foreach(GameObject goe in b.enemyList){
					enemies.Add(goe);
				}
			}
		}
	}
	
	public void RollNbEnemies()
	{
		
		if (maxEnemies <= 1)
		{
			howManyEnemies = 1;
			return;
		}
		
		// Test sur les deux pourcentages random
		if (maxEnemies == 2)
		{
			// The int overload of Random.Range excludes its max, so rolls run 0 to 99. With
			// rdmPalier2 at 60, rolls 0 to 60 give one enemy and 61 to 99 give two.
			var RanRdmPalier2 = UnityEngine.Random.Range(0,100);
			if (RanRdmPalier2 <= rdmPalier2)
			{
				howManyEnemies = 1;
				return;
			} else 
			{
				howManyEnemies = 2;
				return;
			}
		} else {
			// Any maxEnemies of 3 or more lands here. With rdmPalier3a 40 and rdmPalier3b 80,
			// rolls 0 to 40 give one enemy, 41 to 80 give two and 81 to 99 give three. If
			// rdmPalier3b is not above rdmPalier3a, two is never picked.
			var RanRdmPalier3 = UnityEngine.Random.Range(0,100);
			if (RanRdmPalier3 <= rdmPalier3a)
			{
				howManyEnemies = 1;
				return;
			} else if (RanRdmPalier3 > rdmPalier3a && RanRdmPalier3 <= rdmPalier3b)
			{
				howManyEnemies = 2;
				return;
			}else{
				howManyEnemies = 3;
				return;
			}
		}
		
	}
	
	public void AddToEnemyKnownList(GameObject ae)
	{
		int eNumber = 0;
		enemyKnown.Add(ae);
				
		foreach (GameObject e in enemyKnown){
			if (e == ae){
				eNumber++;
			}
		}

	
		// The enemy was appended first, so eNumber is the total number of times ae has been
		// recorded, including now, and thresholds are checked only while actualEnemyGO is set.
		// With minToMultibattlex2 at 3 and minToMultibattlex3 at 5, the third record adds ae to
		// the x2 list. Later records skip that branch because the list already holds it, and the
		// fifth record adds ae to the x3 list and sets maxEnemies to 3. Enemies flagged
		// onlySoloBattle enter neither list.
		if (actualEnemyGO != null){
			if (eNumber >= minToMultibattlex2 && !enemyMultibattleListx2.Contains(ae) &&	ae.GetComponent<EnemyScript>().onlySoloBattle	== false){
				enemyMultibattleListx2.Add(ae);
				maxEnemies = Math.Max(maxEnemies, 2);
			} else if (eNumber >= minToMultibattlex3 && !enemyMultibattleListx3.Contains(ae) && ae.GetComponent<EnemyScript>().onlySoloBattle	== false){
				enemyMultibattleListx3.Add(ae);
				maxEnemies = 3;
			}
		}
		
		
		
	}
	
	/// <summary>
	/// Adds the rank's offsets to the inspector values with +=, so a second call stacks them. Only
	/// the two encounter thresholds are clamped at zero afterwards.
	/// </summary>
	public void SetUpRankParam(int rank){
			minToMultibattlex2 	+= gm.minToMultibattlex2Rank[rank];
			minToMultibattlex3 	+= gm.minToMultibattlex3Rank[rank];
			rdmPalier2 			+= gm.rdmPalier2Rank[rank];
			rdmPalier3a 		+= gm.rdmPalier3aRank[rank];
			rdmPalier3b 		+= gm.rdmPalier3bRank[rank];
			
			// Si pas d'ennemi max chargé pour un lvl donnée , en prend la totalité des ennemis chargés.
			foreach(Bestiary b in BestiaryByLvl){
				// A bestiary with StageMaxToMeet 0 gets the tower's floor count, so it applies
				// from its minimum floor up to, but not including, that count.
				if(b.StageMaxToMeet == 0)
					b.StageMaxToMeet	= GlobalManagerScript.gm.eManager.nombreEtageTour;
			}
			
			// Check pour les valeurs negatives d'events battle
			if(minToMultibattlex2 < 0) minToMultibattlex2 = 0;
			if(minToMultibattlex3 < 0) minToMultibattlex3 = 0;

	}
	
	public void SearchAllEnemies()
	{
		actualEnemies = null;
		actualEnemies = new List<GameObject>();
		
		// The list is rebuilt on each call and stays empty unless the current event is a combat.
		// Only living enemies not flagged onlySoloBattle are kept.
		if (gm.eManager.isCombatEvent && GameObject.FindGameObjectsWithTag("Enemy").Length > 0)
		{
			foreach (GameObject enemyGO in GameObject.FindGameObjectsWithTag("Enemy"))
			{
				if (enemyGO.GetComponent<EnemyScript>().isAlive && !enemyGO.GetComponent<EnemyScript>().onlySoloBattle)
				{
					actualEnemies.Add(enemyGO);
				}
			}
		}
	}
	
	public void ChangePatternSpeed( bool isFaster )
	{
		SearchAllEnemies();
		// ennemis ayant des attaques synchro.
		foreach(GameObject enemy in actualEnemies){
			if(enemy.GetComponent<EnemyScript>().isAlive && !enemy.GetComponent<EnemyScript>().onlySoloBattle){
				if(isFaster)
					enemy.GetComponent<EnemyScript>().SpeedPatternSpeed(howManyEnemies);
				else
					enemy.GetComponent<EnemyScript>().SlowPatternSpeed(howManyEnemies);	
			}
		}
	}
}



[Serializable]
public class Bestiary{
	public int StageMiniToMeet; // a quel etage on a des chances de croiser les monstres présents dans le tableau
	public int StageMaxToMeet; 		 
	public GameObject[] enemyList; 		// Liste des ennemis à chaque niveau de la tour.
}
