/*
 * Runs the main menu camera. Start resets time scale, starts the theme playlist and, after two
 * seconds, enables the Play button's collider and eases this object to end's position over speed
 * seconds, resetting time scale again when it arrives. Update keeps global volume in step with the
 * Mute preference.
 */
using UnityEngine;
using System.Collections;

public class CameraMenu : MonoBehaviour {
		
		public GameObject start;
		public GameObject end;
		public float speed;
		public float speedbuttons ;
		public float speedtitle;
		public float tempo;
		public float pourcentage;
		public GameObject buttons;
		public GameObject title;
		public GameObject sousmenu;
		public GameObject credits;
		
		private IEnumerator Start(){
				// Comes before the wait because WaitForSeconds uses scaled time and would never
				// finish at a time scale of 0.
				SetTimeScale();
				
				AudioController.SetMusicPlaylist(new string[] { "GrimWarTheme"});
				AudioController.PlayMusicPlaylist();
				
				yield return new WaitForSeconds(2);
				//On active la detection du bouton Play
				GameObject.Find("MenuPrincipal").GetComponent<BoxCollider>().enabled = true;
				StartTweenCameraMenu();
		}
		
		private void Update(){
				
			if(PlayerPrefs.HasKey("Mute")){
				// Only the string "true" mutes; any other stored value restores volume 100, and a
				// missing key leaves it untouched. Volume is set only when it differs.
				if(PlayerPrefs.GetString("Mute") == "true"){//On se verifie que le mute est a true
					if(AudioController.GetGlobalVolume() > 0)//On baisse le son
						AudioController.SetGlobalVolume(0);
				}else{
					if(AudioController.GetGlobalVolume() < 100)//On remonte le son
						AudioController.SetGlobalVolume(100);
				}
			}			
		}
		
		public void StartTweenCameraMenu(){
				LeanTween.move(gameObject, end.transform.position, speed).setEase(LeanTweenType.easeInOutCubic).setOnComplete(SetTimeScale);
		}
		
		private void SetTimeScale(){
				Time.timeScale = 1;
		}
}
