/*
 * Describes a shop item whose name, price and description come from localization keys built from
 * nameXml. Awake snapshots the hero's attack and shield stats as a baseline. Equipping resets
 * those stats to the baseline and adds this item's boosts, so swapping items in a slot does not
 * stack, and unequipping restores the baseline. UpdateHeroEquipment mirrors the boosts into the
 * hero's per-slot stat fields, and UpdateCostPotion raises a potion's price on each call.
 */
using UnityEngine;
using System;

public class IconScript : MonoBehaviour
{
	/// <summary>
	/// Price loaded in Start, kept so potion price increases are computed from it rather than
	/// compounding.
	/// </summary>
	private int originalCost;
	public  int 
    		tier, // paliers des armes / armures
    		cost;            // coût de l'objet
    
    public TypeItem type; // type de l'objet
	
	public String nameXml;
	
	[HideInInspector]// nom de l'objet
	public  string nom,
    			description;   // description du bonus

    public float 
    		boost_attack,   // boost attaque        
    		boost_speedLoadShield,  // boost charge du bouclier
			boost_speedUnloadShield, // boost decharge du bouclier
			boost_shieldBrokenTime; // boost durée du shield broken
	
	[HideInInspector]
	public LocalizationManager lm;
	
	[HideInInspector]
	public float
    		boost_attack_start,   // boost attaque : valeur de départ(hero)        
    		boost_speedLoadShield_start,  // boost charge : valeur de départ (hero)
			boost_speedUnloadShield_start, // boost decharge : valeur de depart (hero)
			boost_shieldBrokenTime_start; // boost durée : valeur de départ (hero)
	
	[HideInInspector]
	public float  potion_cost_multiplier;
	private float mod;
	
	void Awake()
	{	
		lm = DialogueManager.dm.GetComponent<LocalizationManager>();
		
		// This runs in Awake, so the baseline is the hero's stats at the moment this item is
		// created.
		var hero =  GlobalManagerScript.gm.hero.GetComponent<HeroScript>();
		boost_attack_start = hero.Attack;
		
		boost_speedLoadShield_start = hero.speedLoadShield;
		boost_speedUnloadShield_start = hero.speedUnloadShield;
		boost_shieldBrokenTime_start = hero.shieldBrokenTime;
		potion_cost_multiplier = 0;
	}
	
	void Start()
	{
		nom = lm.searchXml("Interface","Icon",nameXml+"Name");
		var strCost = lm.searchXml("Interface","Icon",nameXml+"Cost");
		// Keys are nameXml plus Name, Cost or Desc, and Int32.Parse throws if the cost text is not
		// a number.
		cost =  Int32.Parse(strCost);
		originalCost = cost;
		description  = lm.searchXml("Interface","Icon",nameXml+"Desc");
		name = nom;
	}

    // Equiper l'objet
    public void EquiperObjet() {

		var hero =  GlobalManagerScript.gm.hero.GetComponent<HeroScript>();
			
		// Armor changes only the shield stats and weapons only Attack. Any other type changes only
		// equipment_valeur.
		if(type == TypeItem.Armor){
			
			hero.equipment_valeur_armor = cost;
			hero.equipment_armortier = tier;
			
			hero.speedLoadShield = boost_speedLoadShield_start;
			hero.speedUnloadShield = boost_speedUnloadShield_start;
			hero.shieldBrokenTime = boost_shieldBrokenTime_start;
			
			hero.speedLoadShield += boost_speedLoadShield ;
			hero.speedUnloadShield += boost_speedUnloadShield;
			hero.shieldBrokenTime  += boost_shieldBrokenTime;
			
			// Attachment names follow the tier, so tier 2 gives Armure_T2.
			GlobalManagerScript.gm.hero.GetComponent<SkeletonAnimation>().skeleton.SetAttachment("torse", "Armure_T"+tier);
			UpdateHeroEquipment(type,true);
			
		}else if(type == TypeItem.Weapon){
			
			hero.equipment_valeur_weapon = cost;
			hero.equipment_weapontier = tier;
			
			hero.Attack = boost_attack_start;
			hero.Attack  += boost_attack;
			
			GlobalManagerScript.gm.hero.GetComponent<SkeletonAnimation>().skeleton.SetAttachment("arme", "Arme_T"+tier);
			UpdateHeroEquipment(type,true);
		}
		
		// The combined value is recomputed from both slot values rather than adjusted.
		hero.equipment_valeur =  hero.equipment_valeur_armor + hero.equipment_valeur_weapon;
	}

    // Desequiper l'objet
    public void DesequiperObjet() {

    	var hero =  GlobalManagerScript.gm.hero.GetComponent<HeroScript>();
		// The combined value is reduced here, and the slot's own value is cleared below.
		hero.equipment_valeur -= cost;

		if(type == TypeItem.Armor){
			
			hero.equipment_valeur_armor = 0;
			hero.equipment_armortier = 0;
			
			hero.speedLoadShield = boost_speedLoadShield_start;
			hero.speedUnloadShield = boost_speedUnloadShield_start;
			hero.shieldBrokenTime = boost_shieldBrokenTime_start;
			
			UpdateHeroEquipment(type,false);

		}else if(type == TypeItem.Weapon){
			
			hero.equipment_valeur_weapon = 0;
			hero.equipment_weapontier = 0;
			hero.Attack = boost_attack_start;
			
			UpdateHeroEquipment(type,false);
		}
    }
    
    public void UpdateHeroEquipment(TypeItem type, bool toEquip){
    	
    	// mod is 1 to equip or 0 to unequip, so unequipping zeroes the slot's recorded stats.
    	if(toEquip) mod = 1;
    	else mod = 0;
    	
    	var hero =  GlobalManagerScript.gm.hero.GetComponent<HeroScript>();

		if(type == TypeItem.Armor){
			hero.stat_armor_atk = mod * boost_attack;
			hero.stat_armor_speedload = mod * boost_speedLoadShield;
			hero.stat_armor_speedunload = mod * boost_speedUnloadShield;
			hero.stat_armor_timerbroken = mod * boost_shieldBrokenTime;

		}else if(type == TypeItem.Weapon){
			hero.stat_weapon_atk = mod * boost_attack;
			hero.stat_weapon_speedload = mod * boost_speedLoadShield;
			hero.stat_weapon_speedunload = mod * boost_speedUnloadShield;
			hero.stat_weapon_timerbroken = mod * boost_shieldBrokenTime;
		}
    	
    }
    public void UpdateCostPotion(){
		if(nameXml == "Potion"){	
    		potion_cost_multiplier++;
    		// With originalCost 10, the first three calls give 20, 40 and 60; before any call,
    		// cost stays 10.
    		cost = (int)(originalCost *2 * (potion_cost_multiplier));
    		MarchandEventScript.mscript.objectGold.text =  string.Empty+cost;
            MarchandEventScript.mscript.objectGold.Commit();
    	}
    }
    
}
