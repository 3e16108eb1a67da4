/*
 * Spawns reward pop-ups. PopManyRewards finds the reward list on a selected object and pops each
 * entry half a second apart. PopReward rolls a value scaled by the hero's reward level, shows it
 * and applies gold or potions. ShowHowManyGoldPlayer adds coins and refreshes the counter.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RewardManager : MonoBehaviour
{
	public Reward gold;
    public Reward potion;
    public Reward heart;
	public Reward goldByKill;
    
	public IEnumerator PopManyRewards(GameObject selection)
	{
		// The lookup order is DestructObjectScript on the selection, then CoffreEventScript and
		// CoffreChoiceEventScript on its parent, then TombeauScript on the selection. The
		// selection must carry one of these, since the loop needs a non-null array.
		Reward[] rewards =  null;
		if (selection.GetComponent<DestructObjectScript>() != null) {
				rewards = selection.GetComponent<DestructObjectScript>().rewards;
			} 
		else if (selection.transform.parent.GetComponent<CoffreEventScript>() != null) {
			rewards = selection.transform.parent.GetComponent<CoffreEventScript>().rewards;
		}
		else if (selection.transform.parent.GetComponent<CoffreChoiceEventScript>() != null) {
			rewards = selection.transform.parent.GetComponent<CoffreChoiceEventScript>().rewards;
		}
		else if (selection.transform.GetComponent<TombeauScript>() != null) {
			rewards = selection.transform.GetComponent<TombeauScript>().rewards;
		}

		foreach (Reward r in rewards)
		{
			
			PopReward(r, selection.transform.position);
			yield return new WaitForSeconds (0.5f);
		}

	}
    
    public void PopReward(Reward r , Vector3 pos)
    {
    	r.minValue = (int)Mathf.Floor(r.minValue);
			r.maxValue = (int)Mathf.Floor(r.maxValue);
			// The int overload of Random.Range excludes its max, hence the +1: min 3 and max 5
			// roll 3 to 5. With rewardlevel 1.5, a roll of 3 becomes 4 after truncation.
			int value = UnityEngine.Random.Range(r.minValue,r.maxValue+1	);
			value = (int) (value * GlobalManagerScript.gm.hero.GetComponent<HeroScript>().rewardlevel);
			
			// A zero or negative result spawns nothing and changes nothing.
			if (value > 0)
			{
                pos.z = -800;
				GameObject gb = Instantiate(r.feedback.gb, pos, r.feedback.gb.transform.rotation) as GameObject;
				gb.transform.FindChild("Value").GetComponent<tk2dTextMesh>().text = string.Empty + value;
				gb.transform.FindChild("Value").GetComponent<tk2dTextMesh>().Commit();
                if (r.feedback.type == RewardType.Gold)
				{
					ShowHowManyGoldPlayer(value);
				}
				if (r.feedback.type == RewardType.Potion)
				{
                    HeroScript.script.ManagePotions(value);
				}
				GameObject.Find ("InfoInterface/Player_Coin").ShakeThis(new Vector3(10,10,10),0.2f);
			}
    }
    
    public void ShowHowManyGoldPlayer(int value)
	{
        
		AudioController.Play("GoldSounds");
		GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Coin += value;

        // A negative value can lower the coin count, but never below zero.
        if (GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Coin < 0)
        {
            GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Coin = 0;
        }
		GameObject.Find("Player_Coin/CoinNumber").GetComponent<tk2dTextMesh>().text = string.Empty + GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Coin;
		GameObject.Find("Player_Coin/CoinNumber").GetComponent<tk2dTextMesh>().Commit();
	}
}


[System.Serializable]
public class Reward
{
	public FeedbackReward feedback;
	public int minValue;
	public int maxValue;
}

[System.Serializable]
public class FeedbackReward
{

	public GameObject gb;
	public RewardType type;
}
