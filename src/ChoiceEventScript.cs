/*
 * Keeps Potion0 up to a rolled index and destroys the higher-numbered potions, up to Potion5.
 */
using UnityEngine;

public class ChoiceEventScript : MonoBehaviour {

	void Start () {
        int randompotion = Random.Range(0, 7);

        for (int i = 0; i < 6; i++)
        {
            if (i > randompotion)
            {
                Destroy(GameObject.Find("Potion" + i));
            }
        }
	}


}
