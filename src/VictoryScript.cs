/*
 * Builds the victory screen as soon as the object wakes. It computes stage, kill, gold and total
 * scores from HeroScript and PlayerPrefs, shows them on tk2dTextMesh labels, and may unlock the
 * level in PlayerPrefs. It then reports the total to Social leaderboards and achievements. Finally
 * it resets several per-level PlayerPrefs keys, including CurrentGameLevel, so every read of
 * CurrentGameLevel must happen before the end of GenerateVictory.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class VictoryScript : MonoBehaviour {
	
	public GameObject herostage_score, kill_score, gold_score, total_score;
	public static VictoryScript Victory;
	public int heroScoreMaxPalier, malusPerHeroDeath, armorScorePalier, weaponScorePalier, heroHeartScorePalier, costMobKilled;

	
	void Awake () {
		Victory = this;
		GenerateVictory();
	}

	public void GenerateVictory () { 
		HeroScript hs = GlobalManagerScript.gm.hero.GetComponent<HeroScript>();
		GameObject hero = GameObject.Find("Hero");
		hero.transform.position = new Vector3(GameObject.Find("Hero").transform.position.x, GameObject.Find("Hero").transform.position.y, -200);

		GameObject.Find("Player_Pause").GetComponent<BoxCollider>().enabled = false;

		// Each max heart costs 10000 and each equipment tier costs 20000, offset from the
		// Inspector bases. Example: bases 100000, heart 0, armor 60000 and weapon 60000, with 3
		// hearts, 2 deaths at 5000, armor tier 1 and weapon tier 2, give 100000 + 0 - 10000 +
		// 40000 + 20000 = 150000.
		int stage_score = heroScoreMaxPalier + (heroHeartScorePalier - PlayerPrefs.GetInt("HeroHeartMax" + PlayerPrefs.GetInt("CurrentGameLevel")) * 10000 + 30000) - PlayerPrefs.GetInt("HeroDeaths") * malusPerHeroDeath + (armorScorePalier - 20000 * hs.equipment_armortier) + (weaponScorePalier - 20000 * hs.equipment_weapontier);
		int kill_score = PlayerPrefs.GetInt("MobKilled") * costMobKilled;
		int gold_score = hs.Coin;
		// PlayerDifficultyTower 0 gives x1 and 1 gives x2. For example, 150000 stage plus 4000
		// kills plus 500 gold at difficulty 1 gives 309000.
		int total_score = (kill_score + stage_score + gold_score) * (PlayerPrefs.GetInt("PlayerDifficultyTower")+ 1);
		// Only the total is clamped at zero; the stage score shown can still be negative.
		if(total_score < 0) total_score = 0;
		
		this.herostage_score.GetComponent<tk2dTextMesh>().text = ""+ stage_score;
		this.kill_score.GetComponent<tk2dTextMesh>().text = ""+ kill_score;
		this.gold_score.GetComponent<tk2dTextMesh>().text = ""+ gold_score;
		this.total_score.GetComponent<tk2dTextMesh>().text = ""+ total_score;
		// The multiplier label appears only above x1; otherwise the DifficultyBonus object is
		// deactivated.
		if(PlayerPrefs.GetInt("PlayerDifficultyTower") >= 1) {
			int num = PlayerPrefs.GetInt("PlayerDifficultyTower") + 1;
			GameObject.Find("DifficultyBonus").GetComponent<tk2dTextMesh>().text = "x"+num;
		} else {
			GameObject.Find("DifficultyBonus").SetActive(false);
		}
		
		Debug.Log(PlayerPrefs.GetInt("PlayerUnlockedLevel") +" / "+ PlayerPrefs.GetInt("CurrentGameLevel") +" / "+Application.loadedLevelName);
		// The unlock happens only when this level is beyond the highest unlocked one and the scene
		// is not tower3, tower4, tower6 or tower7. In every other case the UnlockedPuzzle banner
		// is hidden if it can be found.
		if(PlayerPrefs.GetInt("PlayerUnlockedLevel") < PlayerPrefs.GetInt("CurrentGameLevel")){
			if(Application.loadedLevelName != "tower3" && Application.loadedLevelName != "tower4" && Application.loadedLevelName != "tower6" && Application.loadedLevelName != "tower7"){
				PlayerPrefs.SetInt("PlayerUnlockedLevel", PlayerPrefs.GetInt("CurrentGameLevel"));
				ChangeTextPuzzle();
			} else if(GameObject.Find("UnlockedPuzzle")) GameObject.Find("UnlockedPuzzle").SetActive(false);
		} else if(GameObject.Find("UnlockedPuzzle")) GameObject.Find("UnlockedPuzzle").SetActive(false);
		
		// The total always goes to the global board, and the callbacks ignore the result.
		Social.ReportScore(total_score, "LEADERBOARD_ID_GLOBAL", (bool success) => {
		});
		
		string leaderboardsID = string.Empty;
		
		// Levels 4 and 7 have no level board, so they get only the global report. Any unlisted
		// level value sends the total to the global board a second time.
		switch (PlayerPrefs.GetInt("CurrentGameLevel")){
			case 1: 
				leaderboardsID = "LEADERBOARD_ID_LEVEL_1"; 
				break;
			case 2:
				leaderboardsID = "LEADERBOARD_ID_LEVEL_2"; 
				break;
			case 3: 
				leaderboardsID = "LEADERBOARD_ID_LEVEL_3"; 
				break;
			case 4: 
				leaderboardsID = string.Empty; 
				break;
			case 5: 
				leaderboardsID = "LEADERBOARD_ID_LEVEL_5"; 
				break;
			case 6: 
				leaderboardsID = "LEADERBOARD_ID_LEVEL_6"; 
				break;
			case 7: 
				leaderboardsID = string.Empty; 
				break;
			case 8: 
				leaderboardsID = "LEADERBOARD_ID_LEVEL_8"; 
				break;
			case 9: 
				leaderboardsID = "LEADERBOARD_ID_LEVEL_9"; 
				break;
			default:
				leaderboardsID = "LEADERBOARD_ID_GLOBAL"; 
				break;
		}
		
		if(leaderboardsID != string.Empty){
			Social.ReportScore(total_score, leaderboardsID , (bool success) => {
			});
		}


		string achievementID = string.Empty;
		
		// Full completion (100.0) is reported only for levels 1, 2, 5, 8 and 9.
		switch (PlayerPrefs.GetInt("CurrentGameLevel")){
			case 1: 
				achievementID = "ACHIEVEMENT_ID_LEVEL_1"; 
				break;
			case 2:
				achievementID = "ACHIEVEMENT_ID_LEVEL_2"; 
				break;
			case 3: 
				achievementID = string.Empty; 
				break;
			case 4: 
				achievementID = string.Empty; 
				break;
			case 5: 
				achievementID = "ACHIEVEMENT_ID_LEVEL_5"; 
				break;
			case 6: 
				achievementID = string.Empty; 
				break;
			case 7: 
				achievementID = string.Empty; 
				break;
			case 8: 
				achievementID = "ACHIEVEMENT_ID_LEVEL_8"; 
				break;
			case 9: 
				achievementID = "ACHIEVEMENT_ID_LEVEL_9"; 
				break;
			default:
				achievementID = string.Empty; 
				break;
		}
		
		if(achievementID != string.Empty){
			Social.ReportProgress(achievementID, 100.0, (bool success) => {
			});
		}
		
		
		// The best score is keyed by the one-based save slot, for example BestScore1 for slot 1,
		// and is only ever raised.
		if(total_score > PlayerPrefs.GetInt("BestScore"+SaveManagerScript.SaveManager.save_CurrentSlot)) PlayerPrefs.SetInt("BestScore"+SaveManagerScript.SaveManager.save_CurrentSlot, total_score);
		// The next two keys are built from CurrentGameLevel, which is why clearing it comes last;
		// heart max goes back to 3 and saved coins to 0.
		PlayerPrefs.SetInt("HeroHeartMax" + PlayerPrefs.GetInt("CurrentGameLevel"), 3);
		PlayerPrefs.SetInt("PlayerCoinSave" + PlayerPrefs.GetInt("CurrentGameLevel"), 0);
		PlayerPrefs.SetInt("HeroDeaths", 0);
		PlayerPrefs.SetInt("CurrentGameLevel", 0);
	}

	
	/// <summary>
	/// Expects an active UnlockedPuzzle object with a Sprite0/TextMesh child; without it, a lookup
	/// returns null and the chained call throws.
	/// </summary>
	private void ChangeTextPuzzle() {
		GameObject unlockedPuzzle = GameObject.Find("UnlockedPuzzle");
		tk2dTextMesh textP1 = unlockedPuzzle.transform.FindChild("Sprite0/TextMesh").GetComponent<tk2dTextMesh>();
		textP1.text = DialogueManager.dm.lm.searchXml("Interface","UI", "NewPiece");
		textP1.Commit();
	}
}
