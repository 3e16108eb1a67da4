/*
 * Stores PlayerData records per slot as XML files under Application.persistentDataPath, named
 * playerInfo plus the zero-based slot index plus .dat. One instance survives scene loads. Its
 * save_ fields act as a working copy: Save copies them into the playerdatas record and writes the
 * file, and Load reads them back. save_CurrentSlot is one-based, so slot 1 maps to playerdatas[0]
 * and playerInfo0.dat. Awake resets it to 0, so it must be set to at least 1 before Save, Load or
 * LoadCheckpoint. playerdatas and each record's scores array must already hold entries.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// XmlSerializer writes each public field as an XML element, so renaming a field changes the file
/// format, and older files leave that field at its default.
/// </summary>
[System.Serializable]
public class PlayerData{
	public int heart, coin, stage, deaths, kills, rankmax;
	/// <summary>
	/// Indexed by rank; Save and Load touch only the entry at save_RankSelected.
	/// </summary>
	public int[] scores;
	public bool continued;
	public int stagecontinued, coincontinued, rankcontinued, weapontier, armortier;
}

public class SaveManagerScript : MonoBehaviour { 
	public static SaveManagerScript SaveManager;
	public PlayerData[] playerdatas;
	public int save_playerheart, save_playercoin, save_playerarmortier, save_playerweapontier, save_playerstage, save_playerdeaths, save_playerrankmax, save_playerkills;
	public int[] save_playerscores;
	public bool save_continue;
	public int save_RankSelected, save_CurrentSlot;
	
	
	/// <summary>
	/// Keeps the first instance across scene loads and destroys any later duplicate.
	/// </summary>
	void Awake(){
		if(SaveManager == null){
			DontDestroyOnLoad(gameObject);
			SaveManager = this;
		}else if(SaveManager != this){
			Destroy(gameObject);
		}
		// This also runs on a duplicate about to be destroyed, but it only sets that duplicate's
		// own field.
		save_CurrentSlot = 0;
	}

	/// <summary>
	/// The file is created, emptying any existing one, before playerdatas is indexed; slot 0 would
	/// index -1.
	/// </summary>
	public void Save(){
		XmlSerializer serializer = new XmlSerializer(typeof(PlayerData));
		FileStream file = File.Create(Application.persistentDataPath + "/playerInfo" + (save_CurrentSlot-1) + ".dat");
		
		PlayerData data = playerdatas[save_CurrentSlot-1];
		data.continued = true;
		data.heart = save_playerheart;
		data.coin = save_playercoin;
		// coincontinued is set from the current coins, but stagecontinued is not assigned here, so
		// the record keeps its previous value.
		data.coincontinued = save_playercoin;
		data.stage = save_playerstage;
		data.deaths = save_playerdeaths;
		data.kills = save_playerkills;
		data.rankmax = save_playerrankmax;
		data.rankcontinued = save_RankSelected;
		// Only the selected rank's score is copied; the other ranks keep the record's values.
		data.scores[save_RankSelected] = save_playerscores[save_RankSelected];
		data.weapontier = save_playerweapontier;
		data.armortier = save_playerarmortier;
		serializer.Serialize(file,data);
		file.Close();
	}
	
	/// <summary>
	/// Does nothing if the slot's file is missing, so the save_ fields keep their current values.
	/// </summary>
	public void Load(){
		if(File.Exists(Application.persistentDataPath + "/playerInfo" + (save_CurrentSlot-1) + ".dat")){
			XmlSerializer serializer = new XmlSerializer(typeof(PlayerData));
			FileStream file = File.Open(Application.persistentDataPath + "/playerInfo" + (save_CurrentSlot-1) + ".dat", FileMode.Open);

			PlayerData data = (PlayerData) serializer.Deserialize(file);
			file.Close();
			
			save_playerheart = data.heart;
			save_playercoin = data.coin;
			save_playerstage = data.stage;
			save_playerdeaths = data.deaths;
			save_playerkills = data.kills;
			save_playerarmortier = data.armortier;
			save_playerweapontier = data.weapontier;
			// rankmax from the file is used only while the in-memory value is still 0; a nonzero
			// value already set wins.
			if(save_playerrankmax == 0) save_playerrankmax = data.rankmax;
			// The rank read from the file picks which score entry is restored, so it has to be
			// assigned before the next line.
			save_RankSelected = data.rankcontinued;
			save_playerscores[save_RankSelected] = data.scores[save_RankSelected];
		}
	}
	
	/// <summary>
	/// Unlike Load, this copies the continue-related values into the slot's playerdatas record
	/// rather than into the save_ fields.
	/// </summary>
	public void LoadCheckpoint(){
		if(File.Exists(Application.persistentDataPath + "/playerInfo" + (save_CurrentSlot-1) + ".dat")){
			XmlSerializer serializer = new XmlSerializer(typeof(PlayerData));
			FileStream file = File.Open(Application.persistentDataPath + "/playerInfo" + (save_CurrentSlot-1) + ".dat", FileMode.Open);
			
			PlayerData data = (PlayerData) serializer.Deserialize(file);
			file.Close();
			
			playerdatas[save_CurrentSlot-1].continued = data.continued;
			playerdatas[save_CurrentSlot-1].heart = data.heart;
			playerdatas[save_CurrentSlot-1].coincontinued = data.coincontinued;
			playerdatas[save_CurrentSlot-1].rankcontinued = data.rankcontinued;
			playerdatas[save_CurrentSlot-1].stagecontinued = data.stagecontinued;
			playerdatas[save_CurrentSlot-1].armortier = data.armortier;
			playerdatas[save_CurrentSlot-1].weapontier = data.weapontier;
		}
	}
	
	/// <summary>
	/// Clears heart, coin, stage, deaths and kills only; tiers, rankmax, scores and the selected
	/// rank keep their values.
	/// </summary>
	public void Init(){
		save_playerheart = 0;
		save_playercoin = 0;
		save_playerstage = 0;
		save_playerdeaths = 0;
		save_playerkills = 0;
	}
	
	/// <summary>
	/// Takes a one-based slot argument instead of save_CurrentSlot and acts only if that file
	/// exists. It zeroes the in-memory record and rewrites the file, but among the scores only the
	/// one at save_RankSelected is cleared.
	/// </summary>
	public void EraseSaveFile(int slot){
		if(File.Exists(Application.persistentDataPath + "/playerInfo" + (slot-1) + ".dat")){
			Debug.Log("Sauvegarde Partie Effacée");
			XmlSerializer serializer = new XmlSerializer(typeof(PlayerData));
			FileStream file = File.Create(Application.persistentDataPath + "/playerInfo" + (slot-1) + ".dat");
			
			PlayerData data = playerdatas[slot-1];
			data.continued = false;
			data.heart = 0;
			data.coin = 0;
			data.coincontinued = 0;
			data.stage = 0;
			data.stagecontinued = 0;
			data.deaths = 0;
			data.kills = 0;
			data.rankmax = 0;
			data.rankcontinued = 0;
			data.scores[save_RankSelected] = 0;
			data.weapontier = 0;
			data.armortier = 0;
			serializer.Serialize(file,data);
			file.Close();
		}
	}
	
	/// <summary>
	/// Only the continued flag is cleared; the file is rewritten with every other value as it
	/// currently stands in memory, which may differ from what the file held.
	/// </summary>
	public void EraseGameDatas(int slot){
		if(File.Exists(Application.persistentDataPath + "/playerInfo" + (slot-1) + ".dat")){
			Debug.Log("Sauvegarde du Jeu Effacée");
			XmlSerializer serializer = new XmlSerializer(typeof(PlayerData));
			FileStream file = File.Create(Application.persistentDataPath + "/playerInfo" + (slot-1) + ".dat");

			PlayerData data = playerdatas[slot-1];
			data.continued = false;
			serializer.Serialize(file,data);
			file.Close();
		}
	}
}
