/*
 * Sets up a chest choice. The event counts as finished from the start only when doorUnlocked is
 * set, and the rewards are scaled by a rolled rarity tier.
 */
using UnityEngine;

public class CoffreChoiceEventScript : MonoBehaviour {
	public GameObject PS_Puff;
	public Reward[] rewards;
	public GameObject[] enemies;
	public bool coffreopened;
	public bool doorUnlocked;
	
	void Start () {
        coffreopened = false;
        if (doorUnlocked)
        { GlobalManagerScript.gm.eManager.eventIsFinished = true; }
        else
        { GlobalManagerScript.gm.eManager.eventIsFinished = false; }

        gameObject.name="CoffreChoiceEvent";

        if (gameObject.name != "Coffre Verouille" && gameObject.name != "EnigmeTorcheEvent(Clone)" && gameObject.name != "FeeEvent(Clone)")
        {
            // A roll from 0 to 99 sets the tier. Below 70 the rewards stay as they are, 70 to 89
            // doubles both bounds, and 90 to 99 quadruples them. For example, min 5 and max 10
            // become 20 and 40 on a roll of 95.
            int rarity = Random.Range(0, 100);

            //70% Common
            if (rarity < 70)
            {

                foreach (Reward reward in rewards)
                {
                    reward.minValue *= 1;
                    reward.maxValue *= 1;
                }
            }
            //20% Rare
            else if (rarity < 90 && rarity >= 70)
            {

                foreach (Reward reward in rewards)
                {
                    reward.minValue *= 2;
                    reward.maxValue *= 2;
                }
            }
            //10% Epic
            else if (rarity < 100 && rarity >= 90)
            {

                foreach (Reward reward in rewards)
                {
                    reward.minValue *= 4;
                    reward.maxValue *= 4;
                }
            }
        }
	}
}
