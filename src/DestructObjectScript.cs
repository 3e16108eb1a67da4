/*
 * Replaces this object with a destruction particle effect. An object named TasDos gets its own
 * effect, and any other object gets the box effect.
 */
using UnityEngine;

public class DestructObjectScript : MonoBehaviour {

	public int life;
	public Reward[] rewards;

	ParticlesManagerScript pm;
	
	private void Start() {
        pm = GameObject.Find("ParticlesManager").GetComponent<ParticlesManagerScript>();
	}

	public void DestroyIt() {

        GameObject go;
        if (gameObject.name == "TasDos")
        {
            go = pm.PS_DestroyTasDos;
        }
        else
        {
            go = pm.PS_DestroyBox;
        }

        // The effect is spawned 100 units lower on z than the object.
        Instantiate(go, new Vector3(transform.position.x, transform.position.y, transform.position.z - 100), go.transform.rotation);
        Destroy(gameObject);
	}
}
