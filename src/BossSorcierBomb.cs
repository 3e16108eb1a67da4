/*
 * Drops waves of bombs from numbered generator objects, with each wave larger than the last up to
 * a cap. A caller starts StartBombing, and each bomb lowers howmanybombs when it explodes. Update
 * raises the wave size once that count reaches 0. While a dialogue runs, or when bombingEnd is
 * set, the wave stops and every pending bomb under TrashBomb is removed with a burst of particles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BossSorcierBomb : MonoBehaviour {

	public int initialbombsMin;
	public int initialbombsMax;
	int minbombs;
	int maxbombs;
	[HideInInspector]
	public int howmanybombs;
	public int howmanygenerator;
	public GameObject bomb;
	GlobalManagerScript gm;
	bool end = true;
	public bool bombingEnd;
	GameObject trash;
	// Use this for initialization
	void Start () {
		// Other scripts find this component by the name "BombEvent".
		this.name = "BombEvent";
		trash = GameObject.Find("TrashBomb");
		minbombs = initialbombsMin;
		// Random.Range with ints excludes its maximum, hence the +1: initial bounds of 2 and 4
		// give 2 to 4 bombs.
		maxbombs = initialbombsMax + 1;
	}
	
	public IEnumerator StartBombing(){
		end = false;
		int bombs = UnityEngine.Random.Range(minbombs, maxbombs);
		howmanybombs = bombs;
		for (int i = 0; i < bombs; i++) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 2f));
			// The same exclusive bound applies here, giving BombGenerator1 through BombGeneratorN.
			int generatornum = (UnityEngine.Random.Range(1, howmanygenerator+1));
			GameObject generator = GameObject.Find("BombGenerator" + generatornum);
			GameObject newbomb = Instantiate(bomb, generator.transform.position, transform.rotation) as GameObject;
			Quaternion qt = newbomb.transform.rotation;
			qt.eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(-360,360));
			newbomb.transform.rotation = qt;
			
			newbomb.name = ("BossBomb");
			newbomb.transform.parent = trash.transform;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (howmanybombs <= 0 && !end) {
			end = true;
			// After each finished wave both bounds grow by one, capped at 10 and 15. For example,
			// a range of 2 to 4 becomes 3 to 5.
			minbombs++;
			maxbombs++;
			if(minbombs>10){
				minbombs = 10;
			}
			if(maxbombs>15){
				maxbombs = 15;
			}
		}
		if(DialogueManager.dm.isDialogue == true)
		{
			bombingEnd = true;
		}
		if(bombingEnd == true){
			bombingEnd = false;
			StopAllCoroutines();
			if(trash != null){
				DestroyAllChild(trash,false);
			}
		}
	}
	public static void DestroyAllChild(GameObject _obj, bool _immediate){
		DestroyAllChild (_obj.transform, _immediate);
	}

	public static void DestroyAllChild(Transform _transform, bool _immediate){
		
		// Children are copied into a list first, so the hierarchy is not changed while the
		// Transform is being enumerated.
		List<GameObject> childGameOjects = new List<GameObject>();
		
		foreach (Transform child in _transform)
			childGameOjects.Add(child.gameObject);
		
		childGameOjects.ForEach(obj => {
			
			GameObject pop = Instantiate(ParticlesManagerScript.pm.PS_Monster_AttackMissed, obj.transform.position, obj.transform.rotation) as GameObject;
			pop.particleSystem.Play();
			
			if (_immediate)
				// If called while editor is not running, need to use 'immediate'
				GameObject.DestroyImmediate(obj);
			else
				GameObject.Destroy(obj);
		});
	}
}
