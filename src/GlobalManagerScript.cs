/*
 * Holds scene-wide game settings behind a static instance set in Awake, so other scripts can reach
 * them through that reference. Awake fills the per-difficulty bonus tables and loads the stored
 * difficulty, and Update keeps the global audio volume matched to the stored mute flag every
 * frame.
 */
using UnityEngine;

public class GlobalManagerScript : MonoBehaviour {

	//public pre-assigned variables
	public EventManagerScript eManager; // get the current events in the scene
	public RewardManager rManager; // get the drop reward menager
	public GameObject hero; // get the main player

	public int unlockedRank, maxRank;

	public float[] bonusLifeRank ;
	public float[] bonusAtkRank;
	public float[] bonusPatternRank;
	public float[] bonusRewardRank ;
	public float[] bonusScoringRank;
	public int[] minToMultibattlex2Rank ;
	public int[] minToMultibattlex3Rank;

	public int[] rdmPalier2Rank;
	public int[] rdmPalier3aRank;
	public int[] rdmPalier3bRank;
	
	[Tooltip("Difficulté, de (easy) 0 à 4 (hard)")]
	public int difficulty;

	[HideInInspector]
	public static GlobalManagerScript gm;  // public static var to access ALL elements from a prefab

	public GameObject gameOverPopUp;
	public GameObject victoryPopUp;
	public GameObject pauseOverPopUp;

	void Awake() {
		gm = this;

		CreateBonusRank();

		if (PlayerPrefs.HasKey("PlayerDifficultyTower")) {
			difficulty = PlayerPrefs.GetInt("PlayerDifficultyTower");
		} else {
			// On first run, difficulty 2 (the middle of 0 to 4) is both stored and used.
			PlayerPrefs.SetInt ("PlayerDifficultyTower", 2);
			difficulty = 2;
		}
	}

	void Start() {
		Application.targetFrameRate = 30;
	}

	void Update() {
		if (PlayerPrefs.HasKey("Mute")) {
			if (PlayerPrefs.GetString("Mute") == "true") {
				if (AudioController.GetGlobalVolume() > 0) {
					AudioController.SetGlobalVolume(0);
				}
			} else {
				if (AudioController.GetGlobalVolume() < 100) {
					AudioController.SetGlobalVolume(100);
				}
			}
		}
	}

	/// <summary>
	/// Each table has five entries indexed by difficulty; for example, difficulty 4 gives
	/// bonusLifeRank 50 and bonusScoringRank 5.
	/// </summary>
	public void CreateBonusRank() {
		bonusLifeRank=new float[]{-50,-25,0,20,50};
		bonusPatternRank =new float[]{-40,-25,0,0,0};
		bonusAtkRank=new float[]{-1.5f,-0.5f,0,0.5f,1};
		bonusRewardRank=new float[]{1.75f,1.25f,1,1,1};
		bonusScoringRank=new float[]{1,1.5f,2,3,5};
		minToMultibattlex2Rank =new int[]{ 99, 5, 0, -2, -99 };
		minToMultibattlex3Rank = new int[] {99, 3, 0, -6, -99 };

		rdmPalier2Rank = new int[5];
		rdmPalier3aRank = new int[5];
		rdmPalier3bRank = new int[5];
	}

	/// <summary>
	/// This changes only the in-memory value and leaves PlayerPrefs untouched.
	/// </summary>
	public void SetUpRank (int val) {
		difficulty = val;
	}
}
