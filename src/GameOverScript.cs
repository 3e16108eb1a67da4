/*
 * Fills the game-over screen with gold from floors reached, equipment plus potions, and coins
 * held. It then saves the hero's max hearts and the total under keys suffixed with the current
 * game level.
 */
using UnityEngine;

public class GameOverScript : MonoBehaviour
{

	public GameObject stage_gold;
	public GameObject equipment_gold;
	public GameObject hero_gold;
	public GameObject total_gold;

	public int costpotion;
	public int coststage;
	public static GameOverScript GameOver;
	
	void Awake ()
	{
		GameOver = this;
		
	}
	
	public void GenerateGameOver(){
		
		var hero = GlobalManagerScript.gm.hero.GetComponent<HeroScript>();
		
		stage_gold.GetComponent<tk2dTextMesh>().text = string.Empty + (coststage * hero.stage);
		hero_gold.GetComponent<tk2dTextMesh>().text = string.Empty + hero.Coin;
		
		// The potion price is parsed from localization text, so a non-numeric entry makes
		// int.Parse throw.
		int equiponly = hero.equipment_valeur + int.Parse(DialogueManager.dm.GetComponent<LocalizationManager>().searchXml("Interface","Icon","PotionCost")) * hero.Potion;
		equipment_gold.GetComponent<tk2dTextMesh>().text =  string.Empty+equiponly;
		
		// With coststage 5 at stage 4, an equipment value of 30 and 10 coins, the total is 30 + 10
		// + 20 = 60.
		int totalHeroGold = equiponly + hero.Coin + (coststage * hero.stage);
		total_gold.GetComponent<tk2dTextMesh>().text =  string.Empty+totalHeroGold;
		
		equipment_gold.GetComponent<tk2dTextMesh>().Commit();
		hero_gold.GetComponent<tk2dTextMesh>().Commit();
		stage_gold.GetComponent<tk2dTextMesh>().Commit();
		total_gold.GetComponent<tk2dTextMesh>().Commit();
		
		PlayerPrefs.SetInt("HeroHeartMax"+PlayerPrefs.GetInt("CurrentGameLevel"),(int)hero.heartMaxHero);
		PlayerPrefs.SetInt("PlayerCoinSave"+PlayerPrefs.GetInt("CurrentGameLevel"),totalHeroGold);
	}
}
