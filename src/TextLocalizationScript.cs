/*
 * Fills the attached tk2dTextMesh from the localization lookup, keyed by tag, attribute and
 * punchline, after a short delay in Start.
 */
using UnityEngine;
using System.Collections;

public class TextLocalizationScript : MonoBehaviour {
	public string sTagName = "";
	public string sAttribute = "";
	public string punchline = "";
	
	LocalizationManager lm;

	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds(0.005f);
		lm = DialogueManager.dm.GetComponent<LocalizationManager>();
		// The BuyQuestion entry is skipped here and gets its text only when Write is called.
		if(punchline != "BuyQuestion") GetComponent<tk2dTextMesh>().text = lm.searchXml(sTagName, sAttribute, punchline);
	}
	
	/// <summary>
	/// lm is set only after the wait in Start, so calling this earlier would dereference null.
	/// </summary>
	public void Write(){
		GetComponent<tk2dTextMesh>().text = lm.searchXml(sTagName, sAttribute, punchline);
	}
}
