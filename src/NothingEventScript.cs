/*
 * Spawns one random decoration under EventLoc; an empty array spawns nothing.
 */
using UnityEngine;

public class NothingEventScript : MonoBehaviour
{
    public GameObject[] objects;

	void Start () 
	{
	    if(objects.Length > 0)
        {
        int rand = UnityEngine.Random.Range(0, objects.Length);
        GameObject obj = (GameObject)Instantiate(objects[rand], objects[rand].transform.position, objects[rand].transform.rotation);
        obj.transform.parent = GameObject.Find("EventLoc").transform;
        }
	}

}
