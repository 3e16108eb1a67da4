/*
 * Runs the merchant screen. On start it retires tutorial story events, resets the stage to 0,
 * places the hero, starts merchant music and plays a greeting. Other scripts reach it through the
 * static mscript to show or hide the buy and no-buy buttons, clear the item display and toggle a
 * help box. It also compares a viewed item's stats with the hero's equipped armor or weapon,
 * colouring each difference by whether a higher value is better.
 */
using UnityEngine;
using System.Collections;

public class MarchandEventScript : MonoBehaviour {

	/// <summary>
	/// Set in Awake to the latest instance so other scripts can reach the merchant UI.
	/// </summary>
	public static MarchandEventScript mscript;

	public GameObject menumarchand;
	public GameObject buyButton;
	public GameObject buyCoinIcon;
	public GameObject nobuyButton;
	public GameObject itemStats;
	public tk2dTextMesh menuTitle;
	public tk2dTextMesh heroGold;
	public tk2dTextMesh objectGold;
	public tk2dTextMesh marchandObjectName;
	public tk2dTextMesh marchandObjectDescription;

	[HideInInspector]
	public LocalizationManager lm;
	[HideInInspector]
	public HeroScript hs;
	[HideInInspector]
	public GameObject itemSelected;

	public GameObject BoxHelp;
	public tk2dTextMesh helpTxt;

	public IconScript[] objets_armor;
	public IconScript[] objets_weapon;

	public GameObject equip_armor;
	IconScript stat_armor;
	public GameObject equip_weapon;
	IconScript stat_weapon;
	public Transform heroPos;
	/// <summary>
	/// Shared between CompareStats calls; it keeps its previous value when an item is neither Armor
	/// nor Weapon.
	/// </summary>
	float stat;

	void Awake()
	{
		mscript = this;
		MasquerBoutons();
		lm = DialogueManager.dm.GetComponent<LocalizationManager>();
		hs = GlobalManagerScript.gm.hero.GetComponent<HeroScript>();
		// Resets the stored kill counter whenever this merchant object wakes.
		PlayerPrefs.SetInt("MobKilled",0);
	}

	IEnumerator Start()
	{
       AudioController.SetMusicPlaylist(new string[] { "Marchand" });
        AudioController.PlayMusicPlaylist();
        // Setting tutorial stages to -1 means those scripted events match no stage of zero or
        // above in EventGenerator.
        foreach (Story story in GlobalManagerScript.gm.eManager.EtagesScripted)
		{
			if (story.name == "Tutorial")
			{
				foreach (EventStory es in story.histoires)
				{
					es.etageNumero = -1;
				}
			}
		}
		HeroScript.script.stage = 0;
        GameObject.Find("Stage_Number").GetComponent<tk2dTextMesh>().text = HeroScript.script.stage.ToString();
        // No event runs on this screen, so the manager is marked finished.
        GlobalManagerScript.gm.eManager.eventIsFinished = true;
        menuTitle.text = lm.searchXml("Interface","Merchant", "Shop");
        marchandObjectDescription.text = lm.searchXml("Interface","Merchant", "Desc");
        buyButton.transform.FindChild("Buy_Button_Text").GetComponent<tk2dTextMesh>().text = lm.searchXml("Interface","Merchant", "BuyButton");
        nobuyButton.transform.FindChild("NoBuy_Button_Text").GetComponent<tk2dTextMesh>().text = lm.searchXml("Interface","Merchant", "NoBuyButton");

        menumarchand.SetActive(false);
		BoxHelp.SetActive(false);
		GlobalManagerScript.gm.hero.transform.position = heroPos.position;
		GlobalManagerScript.gm.hero.transform.localScale = heroPos.localScale;
		yield return new WaitForSeconds(0.2f);
		// A hero with recorded deaths hears a random merchant line about half the time
		// (Random.value above 0.5) and otherwise nothing; a hero with none hears the full
		// multi-part introduction.
		if(PlayerPrefs.HasKey("HeroDeaths") && PlayerPrefs.GetInt("HeroDeaths") > 0)
		{
			float rnd = UnityEngine.Random.value;
			if(rnd > 0.5f)
			{
				DialogueManager.dm.RandomDial("Event","Merchant","rdm","Merchant",1,false,3);
			}
		}
		else
		{
			DialogueManager.dm.MultiDial("Event","Merchant","txt","Merchant",1,false,4,false,null);
		}
	}
	
	public void MasquerBoutons()
	{
		buyButton.GetComponent<tk2dSprite>().SetSprite("Btn_Slot_Vert");
		// Restores the default description only when it has been cleared, for example by Init.
		if(marchandObjectDescription.text == string.Empty)
		{
			marchandObjectDescription.text =  lm.searchXml("Interface","Merchant", "Desc");
		}
		buyCoinIcon.SetActive(false);
		// The prompt object may be missing here, so it is checked before its text is cleared.
		if(GameObject.Find("Acheter?")){GameObject.Find("Acheter?").GetComponent<tk2dTextMesh>().text = string.Empty;}

		buyButton.SetActive(false);
		nobuyButton.SetActive(false);
	}

	public void AfficherBuyBouton()
	{
		// Shows the buy button and hides the no-buy one; AfficherNoBuyBouton does the reverse, and
		// both show the coin icon and rewrite the localized prompt.
		buyButton.SetActive(true);
		buyCoinIcon.SetActive(true);
		buyButton.GetComponent<tk2dSprite>().SetSprite("Btn_Slot_Vert");
		// Unlike MasquerBoutons, this expects the Acheter? object to exist.
		GameObject.Find("Acheter?").GetComponent<TextLocalizationScript>().Write();
		nobuyButton.SetActive(false);
	}

	public void AfficherNoBuyBouton()
	{
		buyCoinIcon.SetActive(true);
		buyButton.GetComponent<tk2dSprite>().SetSprite("Btn_Slot_Vert");
		GameObject.Find("Acheter?").GetComponent<TextLocalizationScript>().Write();
		buyButton.SetActive(false);
		nobuyButton.SetActive(true);
	}

	public void AfficherItemStats(bool toShow)
	{
		if(toShow)
		{
			itemStats.SetActive(true);
		}
		else
		{
			itemStats.SetActive(false);
		}
	}

	public void Init()
	{
		// Blanks the price, name, description and prompt, and hides the stats panel.
		objectGold.text = "0";
		marchandObjectName.text = string.Empty; 
		marchandObjectDescription.text = string.Empty; 
		GameObject.Find("Acheter?").GetComponent<tk2dTextMesh>().text = string.Empty;
		AfficherItemStats(false);
	}

	public void Showstats(IconScript item)
	{
		// The Default type shows no stats. Any other type shows the comparison.
		if(item.type != TypeItem.Default)
		{
			AfficherItemStats(true);
			DefineStats(item);
		}
		else
		{
			AfficherItemStats(false);
		}
	}

	public void DefineStats(IconScript item)
	{
		tk2dTextMesh atk = GameObject.Find("MenuMarchand_Stat_Atk").GetComponent<tk2dTextMesh>();
		tk2dTextMesh speedload = GameObject.Find("MenuMarchand_Stat_Speedload").GetComponent<tk2dTextMesh>();
		tk2dTextMesh speedunload = GameObject.Find("MenuMarchand_Stat_Speedunload").GetComponent<tk2dTextMesh>();
		tk2dTextMesh timerbroken = GameObject.Find("MenuMarchand_Stat_Timerbroken").GetComponent<tk2dTextMesh>();
		
		// Attack and load speed are better when higher; unload speed and broken-shield time are
		// better when lower.
		CompareStats(atk, item, item.boost_attack,hs.stat_armor_atk ,hs.stat_weapon_atk, true);
		CompareStats(speedload, item, item.boost_speedLoadShield,hs.stat_armor_speedload ,hs.stat_weapon_speedload, true);
		CompareStats(speedunload, item, item.boost_speedUnloadShield,hs.stat_armor_speedunload ,hs.stat_weapon_speedunload, false);
		CompareStats(timerbroken, item, item.boost_shieldBrokenTime,hs.stat_armor_timerbroken ,hs.stat_weapon_timerbroken, false);
		
	}

	public void CompareStats(tk2dTextMesh txt, IconScript item,float stat_ItemLooked, float stat_ItemEquippedArmor, float stat_ItemEquippedWeapon, bool isBetterHigh)
	{
		// The difference is taken against the equipped piece of the same kind; an armor with
		// attack 5 against an equipped armor with attack 3 gives 2.
		if(item.type == TypeItem.Armor)
		{
			stat = stat_ItemLooked - stat_ItemEquippedArmor;
		}
		else if (item.type == TypeItem.Weapon)
		{
			stat = stat_ItemLooked - stat_ItemEquippedWeapon;
		}
		// Example: a weapon attack difference of +2 shows "+2" in green; a weapon unload speed of
		// 4 against an equipped 6 gives -2, also green because lower is better there.
		if(stat > 0)
		{
			txt.text = '+' + stat.ToString();
			if(isBetterHigh)
			{
				txt.color = new Color32(0,255,0,255);
			}
			else 
			{
				txt.color = new Color32(255,0,0,255);
			}         
		}
		else if(stat < 0)
		{
			txt.text = stat.ToString();
			if(isBetterHigh)
			{
				txt.color = new Color32(255,0,0,255);
			}
			else 
			{
				txt.color = new Color32(0,255,0,255);
			}
		}
		else
		{
			txt.text = stat.ToString();
			// Equal stats show 0 in black.
			txt.color = new Color32(0,0,0,255);
		}
		// Commit applies the new text and colour to the tk2d mesh.
		txt.Commit();
    }

	public void ShowHelpBox(string icon, bool toShow)
	{
		if(toShow)
		{
			BoxHelp.SetActive(true);
		}
		else
		{
			BoxHelp.SetActive(false);
		}
		// A null icon only toggles the box and leaves the previous help text in place.
		if(icon != null)
		{
			helpTxt.text = lm.searchXml("Interface","Icon",icon);
			helpTxt.Commit();
		}
	}
}
