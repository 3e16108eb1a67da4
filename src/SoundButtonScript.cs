using UnityEngine;

/// <summary>
/// Refreshes the sound icon every frame from the saved Mute value; with no saved key the sprite is
/// left as is.
/// </summary>
public class SoundButtonScript : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		if (PlayerPrefs.HasKey ("Mute")) {
			if (PlayerPrefs.GetString ("Mute") == "true") {
				//Mute la musique
				GetComponent<tk2dSprite> ().SetSprite ("Son_Off");


			} else {
				//Joue la musique
				GetComponent<tk2dSprite> ().SetSprite ("Son_On");
			}
		}
	}
}
