/*
 * Sets up a treasure chest with the event already marked finished. It then rolls a rarity tier
 * that picks which of three chest models stays visible and multiplies every reward's bounds.
 */
using UnityEngine;

public class CoffreEventScript : MonoBehaviour {
    public Reward[] rewards;
	public bool coffreopened;

    void Start()
    {
        GlobalManagerScript.gm.eManager.eventIsFinished = true;

		coffreopened = false;

		if (gameObject.name != "Coffre Verouille" && gameObject.name != "EnigmeTorcheEvent(Clone)" && gameObject.name != "FeeEvent(Clone)")
        {
            // A roll from 0 to 99 gives a 70% small chest with rewards unchanged, a 20% medium
            // chest with bounds doubled, and a 10% large chest with bounds quadrupled. For
            // example, a reward of 3 to 6 becomes 12 to 24 on a roll of 95.
            int rarity = Random.Range(0, 100);

            //70% White
            if (rarity < 70)
            {
                // Hiding the other two models leaves only the chest that matches the tier.
                transform.FindChild("Coffre Grand").gameObject.SetActive(false);
                transform.FindChild("Coffre Moyen").gameObject.SetActive(false);

                foreach (Reward reward in rewards)
                {
                    reward.minValue *= 1;
                    reward.maxValue *= 1;
                }
            }
            //20% grey
            else if (rarity < 90 && rarity >= 70)
            {
                transform.FindChild("Coffre Grand").gameObject.SetActive(false);
                transform.FindChild("Coffre Petit").gameObject.SetActive(false);

                foreach (Reward reward in rewards)
                {
                    reward.minValue *= 2;
                    reward.maxValue *= 2;
                }
            }
            //10% black
            else if (rarity < 100 && rarity >= 90)
            {
                transform.FindChild("Coffre Petit").gameObject.SetActive(false);
                transform.FindChild("Coffre Moyen").gameObject.SetActive(false);

                foreach (Reward reward in rewards)
                {
                    reward.minValue *= 4;
                    reward.maxValue *= 4;
                }
            }
        }
    }
}
