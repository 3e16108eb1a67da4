/*
 * Moves the global hero to the heropos marker when this scene starts.
 */
using UnityEngine;

public class SceneFinaleDemoScript : MonoBehaviour
{
	public Transform heropos;
	// Use this for initialization
	void Start ()
	{
		GlobalManagerScript.gm.hero.transform.position = heropos.position;
	}
}
