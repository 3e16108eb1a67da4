using UnityEngine;
using System.Collections;

public class BossFinalEventScript : MonoBehaviour {

    public Transform heropos;

	void Awake () {
        gameObject.name = "SceneFinaleEvent";
	}
	
    IEnumerator Start()
    {
		GlobalManagerScript.gm.hero.transform.position = heropos.position;
        yield return new WaitForSeconds(3.5f);
    }

    public IEnumerator AfficherVictoire()
	{
		//il faut attendre la fin de l'animation de l'explosion puis affiche la victoire
        yield return new WaitForSeconds(1.75f);
        GlobalManagerScript.gm.victoryPopUp.SetActive(true);
	}
}
