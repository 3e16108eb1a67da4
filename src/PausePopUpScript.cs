/*
 * Fills the pause pop-up's text meshes from the stats of HeroScript.script and then freezes game
 * time. It also shows a help box whose text comes from the localization lookup on
 * DialogueManager.dm.
 */
using UnityEngine;
using System.Collections;

public class PausePopUpScript : MonoBehaviour {
	public static PausePopUpScript script;
	public tk2dTextMesh stage, coin, heart, attack, shieldload, shieldunload, shieldbrokentimer;
	public GameObject BoxHelp;
	public tk2dTextMesh helpTxt;

	void Awake () {
		script = this;
	}	
	
	public IEnumerator Init(){
		HeroScript hs = HeroScript.script;
		heart.text = "x " + hs.heartMaxHero;
		shieldload.text = ""+hs.speedLoadShield;
		shieldunload.text = ""+hs.speedUnloadShield;
		shieldbrokentimer.text = ""+hs.shieldBrokenTime;
		attack.text = ""+hs.Attack;
		// During the tutorial event the stage shows 0 instead of the hero's stage.
		if(!GlobalManagerScript.gm.eManager.isTutoEvent) stage.text = ""+hs.stage;
		else stage.text =  "0";
		coin.text =  ""+hs.Coin;
		// Freezing comes last because WaitForSeconds counts scaled time, so with timeScale already
		// at zero this wait would never end.
		yield return new WaitForSeconds(0.005f);
		Time.timeScale =  0;		
	}
	
	/// <summary>
	/// When toShow is true the box is activated; when false the text is reset to the default stat
	/// string and the box is not hidden. A non-null icon then replaces the text and commits it.
	/// </summary>
	public void ShowHelpBox(string icon, bool toShow){	
		if(toShow) BoxHelp.SetActive(true);
		else helpTxt.text = DialogueManager.dm.lm.searchXml("Interface","Icon","MenuMarchand_DefaultStatText");
		if(icon != null){
			helpTxt.text = DialogueManager.dm.lm.searchXml("Interface","Icon", icon);
			helpTxt.Commit();
		}
	}
}
