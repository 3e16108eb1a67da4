/*
 * Turns keyboard keys and touch gestures into game actions across the main menu, merchant floor
 * and tower scenes. OnTap handles most of the work: it picks a branch by the tapped object's name
 * or tag and then calls the dialogue, merchant, pause, audio and stage-event scripts. The finger
 * down, finger up, hover, long-press and swipe handlers drive the hero's shield, charged attack
 * and swipe attack by setting fields on the cached hero script. Start caches the scene managers,
 * but only outside the cinematic and menu cameras, so the hero-facing handlers check the camera
 * name before using those references. Door taps lead to StartAdventure and then to the NextStage
 * coroutine, and isLoadingNextStage blocks most tap handling until the stage change finishes.
 */
using UnityEngine;
using System.Collections;

public class InputManager : MonoBehaviour 
{
	/// <summary>
	/// Particle effect for taps on the background decor. OnTap moves it to the tapped point before
	/// playing it.
	/// </summary>
	public GameObject hitrock;
	/// <summary>
	/// Particle effect for taps on the gargoyle. OnTap places and plays it the same way as hitrock.
	/// </summary>
	public GameObject hitwater;
	private GlobalManagerScript gmscript;
	public GameObject fingerTrail;
	/// <summary>
	/// Prefab for the floor banner. NextStage creates one each time the stage number reaches a
	/// positive multiple of 5.
	/// </summary>
	public GameObject newfloor;
	/// <summary>
	/// Hero script cached in Start only when the main camera is not the cinematic or menu camera.
	/// It stays null in those scenes, so code that reads it relies on an earlier camera-name check.
	/// </summary>
	private HeroScript hs;
	private ParticlesManagerScript pm;
	/// <summary>
	/// Set when the shield starts from Space or a finger down, and cleared on release. OnFingerDown
	/// will not start the shield again while this is set, so one touch starts only one
	/// DoPerfectBlock coroutine.
	/// </summary>
	private bool fingerpressed;
	[HideInInspector]
	public bool drawingactivated;

	//Multi langue
	public LocalizationManager lm;
	//Menu marchand
	[HideInInspector]
	public int rankselected;
	/// <summary>
	/// Chooses which scene StartGame loads: the tutorial scene when true, otherwise the tower scene
	/// for the current slot.
	/// </summary>
	public bool withTutorial;
	/// <summary>
	/// True during StartGame's fade and for the whole of NextStage. While it is set, OnTap skips
	/// everything except its combat block.
	/// </summary>
	public bool isLoadingNextStage;
	/// <summary>
	/// Set by OnLongPress when a charge starts on an enemy. OnFingerUp clears it, and so does
	/// Update when the charged attack gets disabled during a charge.
	/// </summary>
	private bool isOnLongPress;
	/// <summary>
	/// Screenshot counter that starts at 0 on every run. The files are numbered 0, 1, 2 and so on,
	/// so a new run writes to the same names again.
	/// </summary>
	int nb = 0;
	private static System.Action<bool> aim;

	private void Awake()
	{
		// Activate makes the Play Games platform the active Social platform. The leaderboard
		// branch in OnTap casts Social.Active to that type, so it relies on this call. The
		// authentication result is not used here.
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
		GooglePlayGames.PlayGamesPlatform.Activate();
		Social.localUser.Authenticate((bool success) =>
		                              {
		});
	}
	
	// Use this for initialization
	private void Start () 
	{
		// In the cinematic and menu scenes the particle manager, global manager and hero script
		// stay null. Only the localization manager is fetched, on the line below this block, so
		// menu taps that look up localized text still work.
		if(Camera.main && Camera.main.name != "tk2dCamera_Cinematique" && Camera.main && Camera.main.name != "tk2dCamera_Menu")
		{
			pm = GameObject.Find("ParticlesManager").GetComponent<ParticlesManagerScript>();
			lm = GameObject.Find("DialogueManager").GetComponent<LocalizationManager>();
			gmscript = GlobalManagerScript.gm;
			hs = GlobalManagerScript.gm.hero.GetComponent<HeroScript>();
		}
		lm = GameObject.Find("DialogueManager").GetComponent<LocalizationManager>();
		fingerpressed = false;
		drawingactivated = false;
		withTutorial = false;
		isOnLongPress = false;
		rankselected = 1;
	}
	
	// Update is called once per frame
	void Update () 
	{
		//PC
		if(Input.GetKeyDown ("v"))
		{
			// The V key saves a numbered screenshot, so several captures in one run do not
			// overwrite each other.
			Application.CaptureScreenshot ("GrimWar_Screenshot" + nb + ".png");
			nb = nb + 1;
		}
		if(Input.GetKeyDown(KeyCode.Space))
		{
			// Keyboard version of the OnFingerDown shield. It needs one touch or none, no dialogue
			// and no level loading, but it does not check fingerpressed or shieldBroken.
			if(Camera.main.name != "tk2dCamera_Cinematique" && Camera.main.name != "tk2dCamera_Menu" && !hs.isAttacking && hs.isAlive && !DialogueManager.dm.isDialogue && !Application.isLoadingLevel && Input.touchCount < 2 && !hs.disableDefenseMode)
			{
				fingerpressed = true;
				hs.anim.state.SetAnimation (0, "defense", true);
				hs.bouclierOn = true;
				hs.PS_DefenseMode.Play();
				StartCoroutine(hs.DoPerfectBlock());
			}
		}
		if(Input.GetKeyUp(KeyCode.Space))
		{
			// Keyboard version of the OnFingerUp shield release. It switches back to idle_combat
			// only when the current track-0 animation is not idle_combat, idle, attack0 or
			// attack1.
			if(Camera.main.name != "tk2dCamera_Cinematique" && Camera.main.name != "tk2dCamera_Menu" && !hs.isAttacking && hs.isAlive && !Application.isLoadingLevel && Input.touchCount < 2)
			{
				hs.PS_DefenseMode.Stop();
				hs.bouclierOn = false;
				if(hs.anim.state.GetCurrent (0).animation.name != "idle_combat" && hs.anim.state.GetCurrent (0).animation.name != "idle" && hs.anim.state.GetCurrent (0).animation.name != "attack0" && hs.anim.state.GetCurrent (0).animation.name != "attack1")
				{
					hs.anim.state.SetAnimation (0, "idle_combat", true);
				}
				fingerpressed = false;
			}
		}

		// Checked every frame, so a charge in progress is cancelled as soon as the hero's charged
		// attack becomes disabled during combat. It clears the charge flags and the temporary
		// boost values and returns the hero to stateAnimation.
		if(isOnLongPress && hs.isAlive && !hs.isAttacking && gmscript.eManager.isCombatEvent && hs.disableChargeAtk && !DialogueManager.dm.isDialogue)
		{
			isOnLongPress = false;
			hs.isChargedAttackOn = false;
			hs.chargedBoostDMG = 0;
			hs.chargedMultiplierTemp = 0;
			hs.targetCharged = null;
			GlobalManagerScript.gm.hero.GetComponent<SkeletonAnimation>().state.SetAnimation (0, hs.stateAnimation, true);
		}
	}

	void OnTap(TapGesture gesture)
	{
		// Combat taps need a single touch, no open dialogue and no level loading. This block runs
		// apart from the menu and event block below, so one tap can go through both.
		if(gesture.Selection != null && Input.touchCount < 2 && !DialogueManager.dm.isDialogue  && !Application.isLoadingLevel)
		{
			//Combat
			if(gesture.Selection.tag == "Enemy" && hs.isAlive && !hs.isAttacking && gmscript.eManager.isCombatEvent && !hs.disableAtk)
			{
				hs.targetCharged = gesture.Selection.gameObject;
				// A depth of 5 places the tapped point at that distance in front of the camera in
				// world space. DelayAttack can then use it as the target position.
				hs.targetPos = Camera.main.ScreenToWorldPoint(new Vector3(gesture.Position.x, gesture.Position.y, 5));
				// With integer arguments Random.Range excludes the upper bound, so this returns 0,
				// 1 or 2. The same "attackN" name goes to both the animation and DelayAttack, so
				// the two always match.
				int randomint = Random.Range(0,3);
				GlobalManagerScript.gm.hero.GetComponent<SkeletonAnimation>().state.SetAnimation (0, "attack" + randomint, false);
				hs.StartCoroutine(hs.DelayAttack("attack" + randomint));
			}
		}

		// Every non-combat tap is handled here. It is ignored while a level loads or while
		// StartGame or NextStage has isLoadingNextStage set.
		if(gesture.Selection != null && !Application.isLoadingLevel && !isLoadingNextStage)
		{
				//Menu Principal
				if(Camera.main && Camera.main.name == "tk2dCamera_Menu")
				{
					if(gesture.Selection.name == "MenuPrincipal") 
					{
						// A tap on the menu background runs time at triple speed. StartGame sets
						// timeScale back to 1 before loading.
						Time.timeScale = 3;
					}
					else if(gesture.Selection.name == "Bouton_Start")
					{
						AudioController.Play("Click");
						AudioController.StopMusic();
						// The selected slot is copied into CurrentGameLevel, and the save keys
						// below end with that number, so slot 2 reads and writes keys such as
						// "PlayerCoinSave2".
						PlayerPrefs.SetInt("CurrentGameLevel", SaveManagerScript.SaveManager.save_CurrentSlot);
						// When the checked keys are absent, the slot's heart maximum is seeded
						// with 3 and its coins with 0. The next check writes the same values again
						// when a "CurrentGameLevel" plus slot-number key exists.
						if(!PlayerPrefs.HasKey ("HeartHeroMax" + PlayerPrefs.GetInt ("CurrentGameLevel")) && !PlayerPrefs.HasKey ("PlayerCoinSave" + PlayerPrefs.GetInt ("CurrentGameLevel")))
						{
							PlayerPrefs.SetInt ("HeroHeartMax" + PlayerPrefs.GetInt ("CurrentGameLevel"), 3);
							PlayerPrefs.SetInt ("PlayerCoinSave" + PlayerPrefs.GetInt ("CurrentGameLevel"), 0);
						}
						if(PlayerPrefs.HasKey ("CurrentGameLevel" + PlayerPrefs.GetInt ("CurrentGameLevel")))
						{
							PlayerPrefs.SetInt ("HeroHeartMax" + PlayerPrefs.GetInt ("CurrentGameLevel"), 3);
							PlayerPrefs.SetInt ("PlayerCoinSave" + PlayerPrefs.GetInt ("CurrentGameLevel"), 0);
						}
						StartCoroutine(StartGame());
					}
					else if(gesture.Selection.name == "Button_StartGrimWar")
					{
						AudioController.Play("ClickMenuBook");
						// When TutoDone is 1, the book submenu opens with its puzzle pieces. On
						// the first run the tutorial is forced and marked done before StartGame
						// loads it.
						if(PlayerPrefs.HasKey ("TutoDone") && PlayerPrefs.GetInt ("TutoDone") == 1)
						{
							withTutorial = false;
							Camera.main.GetComponent<CameraMenu>().sousmenu.SetActive(true);
							GameObject.Find ("Map").GetComponent<MapScript>().AfficherPuzzlePieces();
							// Goes through Piece1 to Piece9 and sets each animation that exists to
							// play once, so any piece that was looping stops after its current
							// cycle.
							for(int i = 1; i < 10; i++)
							{
								if(GameObject.Find("Piece" + i))
								{
									GameObject.Find("Piece" + i).GetComponent<Animation>().wrapMode = WrapMode.Once;
								}
							}
						}
						else
						{
							withTutorial = true;
							PlayerPrefs.SetInt ("TutoDone", 1);
							StartCoroutine(StartGame());
						}

					}
					else if(gesture.Selection.name == "Credits")
					{
						Camera.main.GetComponent<CameraMenu>().credits.SetActive(true);
					}
					else if(gesture.Selection.name == "Close_credits")
					{
						Camera.main.GetComponent<CameraMenu>().credits.SetActive(false);
					}
					else if(gesture.Selection.tag == "PuzzlePiece")
					{
						AudioController.Play("Click");
						// The piece's number becomes the current save slot. StartGame, the
						// leaderboard branch and the tweet text all read it.
						SaveManagerScript.SaveManager.save_CurrentSlot = gesture.Selection.GetComponent<PieceScript>().numero;
						GameObject.Find("Map").GetComponent<MapScript>().AfficherPuzzleInformations(gesture.Selection);
						if(GameObject.Find("Introtext"))
						{
							GameObject.Find("Introtext").SetActive(false);
						}
						for(int i = 1; i < 10; i++)
						{
							if(GameObject.Find("Piece" + i))
							{
								GameObject.Find("Piece" + i).GetComponent<Animation>().wrapMode = WrapMode.Once;
							}
						}
						// The other pieces were just set to play once, so only the selected piece
						// keeps looping its highlight animation.
						gesture.Selection.GetComponent<Animation>().wrapMode = WrapMode.Loop;
						gesture.Selection.GetComponent<Animation>().Play("menupuzzleanim");
					}
					else if(gesture.Selection.name == "VeryEasy")
					{
						AudioController.Play("Click");
						// Each difficulty button moves the sibling "cursor" to its own x and y,
						// keeping the cursor's z. It then stores 0 for VeryEasy up to 4 for
						// VeryHard under PlayerDifficultyTower.
						gesture.Selection.transform.parent.FindChild("cursor").transform.position = new Vector3(gesture.Selection.transform.position.x, gesture.Selection.transform.position.y, gesture.Selection.transform.parent.FindChild("cursor").transform.position.z);
						PlayerPrefs.SetInt ("PlayerDifficultyTower", 0);
					}
					else if(gesture.Selection.name == "Easy")
					{
						AudioController.Play("Click");
						gesture.Selection.transform.parent.FindChild("cursor").transform.position = new Vector3(gesture.Selection.transform.position.x, gesture.Selection.transform.position.y, gesture.Selection.transform.parent.FindChild("cursor").transform.position.z);
						PlayerPrefs.SetInt ("PlayerDifficultyTower", 1);
					}
					else if(gesture.Selection.name == "Normal")
					{
						AudioController.Play("Click");
						gesture.Selection.transform.parent.FindChild("cursor").transform.position = new Vector3(gesture.Selection.transform.position.x, gesture.Selection.transform.position.y, gesture.Selection.transform.parent.FindChild("cursor").transform.position.z);
						PlayerPrefs.SetInt ("PlayerDifficultyTower", 2);
					}
					else if(gesture.Selection.name == "Hard")
					{
						AudioController.Play("Click");
						gesture.Selection.transform.parent.FindChild("cursor").transform.position = new Vector3(gesture.Selection.transform.position.x, gesture.Selection.transform.position.y, gesture.Selection.transform.parent.FindChild("cursor").transform.position.z);
						PlayerPrefs.SetInt ("PlayerDifficultyTower", 3);
					}
					else if(gesture.Selection.name == "VeryHard")
					{
						AudioController.Play("Click");
						gesture.Selection.transform.parent.FindChild("cursor").transform.position = new Vector3(gesture.Selection.transform.position.x, gesture.Selection.transform.position.y, gesture.Selection.transform.parent.FindChild("cursor").transform.position.z);
						PlayerPrefs.SetInt ("PlayerDifficultyTower", 4);
					}
					else if(gesture.Selection.name == "Bouton_Tutorial")
					{
						// Toggles the tutorial flag and swaps the checkbox sprite to match, so the
						// sprite always shows the flag's current state.
						if(withTutorial)
						{
							withTutorial = false;
							AudioController.Play("Click");
							gesture.Selection.GetComponent<tk2dSprite>().SetSprite("Btn_Uncheck");
						}
						else
						{
							withTutorial = true;
							AudioController.Play("Click");
							gesture.Selection.GetComponent<tk2dSprite>().SetSprite("Btn_Check");
						}
					}
					else if(gesture.Selection.name == "Bouton_Reset")
					{
						AudioController.Play("Click");
						// The erase and cancel handlers are added with +=, so any handlers already
						// on these events stay attached. Answer A runs EraseGame and answer B
						// closes the dialog.
						DialogueManager.dm.onAnswerA += new DialogueManager.AnswerA(EraseGame);
						DialogueManager.dm.onAnswerB += new DialogueManager.AnswerB(DoNothing);
						DialogueManager.dm.ChoiceDial("Interface", "UI", "EraseAll", "Merchant", 1, false, 1, false, null, "EraseAnswer1", "EraseAnswer2");

					}
					else if(gesture.Selection.name == "GooglePlayServices")
					{
						AudioController.Play("Click");
						Social.ShowAchievementsUI();
					}
					else if(gesture.Selection.name == "GooglePlayLeaderboards")
					{
						AudioController.Play("Click");
						string leaderboardid = string.Empty;
						// Maps the current save slot to a leaderboard id. Any slot outside 1 to 9
						// falls to the default.
						switch (SaveManagerScript.SaveManager.save_CurrentSlot)
						{
						case 1:
							leaderboardid = "YOUR_LEADERBOARD_ID_SLOT_1";
							break;
						case 2:
							leaderboardid = "YOUR_LEADERBOARD_ID_SLOT_2";
							break;
						case 3:
							leaderboardid = "YOUR_LEADERBOARD_ID_SLOT_3";
							break;
						case 4:
							leaderboardid = "YOUR_LEADERBOARD_ID_SLOT_4";
							break;
						case 5:
							leaderboardid = "YOUR_LEADERBOARD_ID_SLOT_5";
							break;
						case 6:
							leaderboardid = "YOUR_LEADERBOARD_ID_SLOT_6";
							break;
						case 7:
							leaderboardid = "YOUR_LEADERBOARD_ID_SLOT_4";
							break;
						case 8:
							leaderboardid = "YOUR_LEADERBOARD_ID_SLOT_8";
							break;
						case 9:
							leaderboardid = "YOUR_LEADERBOARD_ID_SLOT_9";
							break;
						default:
							leaderboardid = "YOUR_LEADERBOARD_ID_SLOT_4";
							break;
						}
						((GooglePlayGames.PlayGamesPlatform) Social.Active).ShowLeaderboardUI (leaderboardid);
					}
					else if(gesture.Selection.name == "Close_sousmenu")
					{
						AudioController.Play("ClickMenuCloseBook");
						// Stops every piece animation and resets its scale to 1, so a piece closed
						// in mid-animation does not stay scaled.
						for(int i = 1; i < 10; i++)
						{
							if(GameObject.Find("Piece" + i))
							{
								GameObject.Find("Piece" + i).GetComponent<Animation>().Stop();
								GameObject.Find("Piece" + i).transform.localScale = new Vector3(1.0f,1.0f,1.0f);
							}
						}
						Camera.main.GetComponent<CameraMenu>().sousmenu.SetActive(false);
					}
				}
				//Decors
				if(gesture.Selection.name == "Decors_Background")
				{
					// The effect is moved to the tapped point and then forced to depth -400,
					// whatever depth the screen point projected to.
					hitrock.transform.position = Camera.main.ScreenToWorldPoint(gesture.Position);
					Vector3 effectPos = hitrock.transform.position;
					effectPos.z = -400;
					hitrock.transform.position = effectPos;
					hitrock.GetComponent<ParticleSystem>().Play();
                    AudioController.Play("ClickWall");
                }
				else if(gesture.Selection.name == "Gargouille")
				{
					hitwater.transform.position = Camera.main.ScreenToWorldPoint(gesture.Position);
					Vector3 effectPos = hitwater.transform.position;
					effectPos.z = -400;
					hitwater.transform.position = effectPos;
					hitwater.GetComponent<ParticleSystem>().Play();
				}
				else
				{
					// A timeScale of exactly 1 counts as running, so the tap opens the pause
					// popup. Any other value counts as paused, so the tap resumes at 1 and hides
					// the popup.
					if(gesture.Selection.name == "Player_Pause" || gesture.Selection.name == "Resume_Button" || gesture.Selection.name == "Back_Button")
					{
						if(!DialogueManager.dm.isDialogue && hs.isAlive)
						{
							if(Time.timeScale == 1)
							{
								AudioController.Play("ClickMenuBook");
								GlobalManagerScript.gm.pauseOverPopUp.SetActive(true);
								StartCoroutine(PausePopUpScript.script.Init());
							}
							else
							{
								Time.timeScale = 1;
								AudioController.Play("ClickMenuCloseBook");
								if(gesture.Selection.name == "Resume_Button")
								{
									gesture.Selection.GetComponent<tk2dSprite>().SetSprite("Btn_Start");
								}
								GlobalManagerScript.gm.pauseOverPopUp.SetActive(false);
							}
						}
					}
					// This chain is not an else of the pause check above, so a pause-button tap
					// also passes through these name tests and matches none of them.
					if(gesture.Selection.name == "CloseDialBtn_Stat_Pause")
					{
						GameObject.Find("Box_Help_StatPause").SetActive(false);
					}
					else if(gesture.Selection.name == "BackMenu")
					{
						Time.timeScale = 1;
						AudioController.Play("ClickMenuCloseBook");
						Application.LoadLevel("MainMenu");
					}
					else if(gesture.Selection.name == "TweetIt")
					{
						// Opens a tweet composer. Its text includes the best score stored for the
						// current slot, and each query parameter is URL-escaped.
						Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL("I played GrimWar and my best score is: " + PlayerPrefs.GetInt ("BestScore" + SaveManagerScript.SaveManager.save_CurrentSlot) + ". Explore the tower and try to beat me.")
						                    + "&url=" + WWW.EscapeURL("http://www.belrazo.com/grimwar/play") + "&related="
						                    + WWW.EscapeURL("BelraZo") + "&lang=" + WWW.EscapeURL("en"));
					}
					else if(gesture.Selection.name == "Menu_Button")
					{
						Time.timeScale = 1;
						AudioController.Play("Click");
						// Before going back to the menu, the hero's heart maximum (cast to int)
						// and coins are saved under the current level's keys, so a later start of
						// that slot can read them.
						PlayerPrefs.SetInt ("HeroHeartMax" + PlayerPrefs.GetInt ("CurrentGameLevel"), (int)hs.heartMaxHero);
						PlayerPrefs.SetInt ("PlayerCoinSave" + PlayerPrefs.GetInt ("CurrentGameLevel"), hs.Coin);
						Application.LoadLevel("MainMenu");
					}
					else if(gesture.Selection.name == "Sound_Button")
					{
						// Any volume above 0 counts as sound on. The click plays before muting and
						// after unmuting, so it can be heard either way. The stored "Mute" string
						// is what FadeOutMarchandFadeInDarkDonjon checks.
						if(AudioController.GetGlobalVolume() > 0)
						{
							gesture.Selection.GetComponent<tk2dSprite>().SetSprite("Son_Off");
							AudioController.Play("Click");
							AudioController.SetGlobalVolume(0);
							PlayerPrefs.SetString("Mute","true");
						}
						else
						{
							gesture.Selection.GetComponent<tk2dSprite>().SetSprite("Son_On");
							AudioController.SetGlobalVolume(100);
							AudioController.Play("Click");
							PlayerPrefs.SetString("Mute","false");
						}
					}
					else if(gesture.Selection.name == "Quit_Button")
					{
						// Flips timeScale between 1 and 0 and then asks the application to quit.
						if(Time.timeScale == 1)
						{
							Time.timeScale = 0;
						}
						else
						{
							Time.timeScale = 1;
						}
						Application.Quit();
					}
				
				}



				//Gestion des selections
				if(gesture.Selection.name == "MenuMarchand_Atk" || gesture.Selection.name == "MenuMarchand_Speedload" || gesture.Selection.name == "MenuMarchand_Speedunload" || gesture.Selection.name == "MenuMarchand_Timerbroken")
				{
					if(GameObject.Find("Menu Marchand"))
					{
						MarchandEventScript.mscript.ShowHelpBox(gesture.Selection.name, true);
					}
					else
					{
						AudioController.Play("Click");
						PausePopUpScript.script.ShowHelpBox(gesture.Selection.name, true);
					}
				}
				else
				{
					if(GameObject.Find("Menu Marchand"))
					{
						MarchandEventScript.mscript.ShowHelpBox(null, false);
					}
					else if(GameObject.Find ("PausePopUp"))
					{
						AudioController.Play("Click");
                        PausePopUpScript.script.ShowHelpBox(null, false);
					}
				}


				// Runs outside the menu camera and only when no dialogue is open. The else branch
				// at the end therefore gets every tap made on the menu camera or during a
				// dialogue, and acts only on dialogue-box objects.
				if(Camera.main.name != "tk2dCamera_Menu" && !DialogueManager.dm.isDialogue)
				{
					//Tuto Event
					if(GlobalManagerScript.gm.eManager.isTutoEvent)
					{
						// Picks the merchant's tutorial line from whichever TutoEvent object is
						// found first, checking them in order 1, 2, 2bis, 3. During combat the
						// next check gives the "busy" line instead.
						if(gesture.Selection.tag == "Merchant" && !hs.isAttacking && !GlobalManagerScript.gm.eManager.isCombatEvent)
						{
							if(GameObject.Find("TutoEvent1"))
							{
								DialogueManager.dm.RandomDial("Event", "MarchandTuto1", "rdm", "Merchant", 1, true, 2);
                            }
                            else if (GameObject.Find("TutoEvent2"))
                            {
                                DialogueManager.dm.RandomDial("Event", "MarchandTuto2", "rdm", "Merchant", 1, true, 2);
                            }
                            else if (GameObject.Find("TutoEvent2bis"))
                            {
                                DialogueManager.dm.RandomDial("Event", "MarchandTuto2Bis", "rdm", "Merchant", 1, true, 2);
                            }
                            else if (GameObject.Find("TutoEvent3"))
							{
                                DialogueManager.dm.RandomDial("Event", "MarchandTuto3", "rdm", "Merchant", 1, true, 2);
							}
                        }
						if(gesture.Selection.tag == "Merchant" && GlobalManagerScript.gm.eManager.isCombatEvent)
						{
							DialogueManager.dm.SimpleDial("Event", "MarchandTuto3", "busy", "Merchant", 1, true);
						}
					}

					//Main
					if(GameObject.Find("MerchantPNJ"))
					{
						//Clic le marchand
						if(gesture.Selection.tag == "Merchant")
						{
							MarchandEventScript.mscript.menumarchand.SetActive(true);
							AudioController.Play("MarchandVoice");
							MarchandEventScript.mscript.heroGold.text =  string.Empty + hs.Coin;
						}
						//Si tu clic ailleurs qu'au marchand ou au menu
						else if(gesture.Selection.tag != "MerchantStore" && gesture.Selection.name != "Buy_Button"  && gesture.Selection.name != "Player_Pause" && gesture.Selection.name != "NoBuy_Button" && gesture.Selection.tag != "Icon" && gesture.Selection.name != "MenuMarchand_Atk" && gesture.Selection.name != "MenuMarchand_Speedload" && gesture.Selection.name != "MenuMarchand_Speedunload" && gesture.Selection.name != "MenuMarchand_Timerbroken" && gesture.Selection.name != "Box_Help_Stat")
						{
							//Menu
							MarchandEventScript.mscript.menumarchand.SetActive(false);
						}
						//Clic sur un icon dans le menu
						else if(gesture.Selection.tag == "Icon")
						{
							AudioController.Play("Click");
							// Tapping a new icon moves the selector onto it and shows its details.
							// Tapping the selected icon again parks the selector at local y 5000
							// under the menu and hides the buttons.
							if(GameObject.Find("Selecteur").transform.parent != gesture.Selection.transform)
							{
								GameObject.Find("Selecteur").transform.parent = gesture.Selection.transform;
								GameObject.Find("Selecteur").transform.localPosition = new Vector3(0,0,10);
								IconScript iscript = gesture.Selection.GetComponent<IconScript>();
								
								// Because && binds tighter than ||, this reads: too expensive, or
								// (the heart item and hearts at maximum), or (the potion item and
								// 99 potions). Items are recognised by comparing the icon's name
								// with localized names.
								if(iscript.cost > GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Coin || gesture.Selection.name == lm.searchXml("Interface", "Icon", "HeartName") && HeroScript.script.heartMaxHero >= HeroScript.script.heartMax || gesture.Selection.name == lm.searchXml("Interface", "Icon", "PotionName") && HeroScript.script.Potion >= 99)
								{
									//Reset du bouton
									MarchandEventScript.mscript.AfficherNoBuyBouton();
								}
								else
								{
									//Reset du bouton
									MarchandEventScript.mscript.AfficherBuyBouton();
								}
								
								MarchandEventScript.mscript.objectGold.text = string.Empty + iscript.cost;
								MarchandEventScript.mscript.marchandObjectName.text = string.Empty + iscript.nom;
								MarchandEventScript.mscript.marchandObjectDescription.text = string.Empty + iscript.description;
								MarchandEventScript.mscript.Showstats(iscript);
								MarchandEventScript.mscript.itemSelected = gesture.Selection;
							}
							else
							{
								GameObject.Find("Selecteur").transform.parent = GameObject.Find("Menu Marchand").transform;
								GameObject.Find("Selecteur").transform.localPosition = new Vector3(0,5000,10);
								MarchandEventScript.mscript.Init();
								MarchandEventScript.mscript.MasquerBoutons();
							}
						}
					
						//Clic sur le bouton buy
						if(gesture.Selection.name == "Buy_Button")
						{
							// Coins are deducted first: 50 coins and a cost of 20 leaves 30. A
							// potion bought at the 99 cap, or a heart bought at the heart maximum,
							// gets its cost refunded, so the coin total is unchanged.
							int heroCoin = hs.Coin;
							if(heroCoin >= MarchandEventScript.mscript.itemSelected.GetComponent<IconScript>().cost)
							{
								AudioController.Play("GoldSounds");
								heroCoin = heroCoin - MarchandEventScript.mscript.itemSelected.GetComponent<IconScript>().cost;
								if(heroCoin < 0)
								{
									heroCoin = 0;
								}
								hs.Coin = heroCoin;
								if(MarchandEventScript.mscript.itemSelected.name == lm.searchXml("Interface", "Icon", "PotionName"))
								{
									if(hs.Potion < 99)
									{
										HeroScript.script.ManagePotions(1);
										MarchandEventScript.mscript.itemSelected.GetComponent<IconScript>().UpdateCostPotion();
									}
									else
									{
										MarchandEventScript.mscript.AfficherNoBuyBouton();
										heroCoin = heroCoin + MarchandEventScript.mscript.itemSelected.GetComponent<IconScript>().cost;
										hs.Coin = heroCoin;
									}
								}
								else if(MarchandEventScript.mscript.itemSelected.name == lm.searchXml("Interface", "Icon", "HeartName"))
								{
									if(hs.heartMaxHero < hs.heartMax)
	                            	{
	                               		HeroScript.script.BuyAHeart();
	                            	}
	                            	else
	                           		{
	                                	MarchandEventScript.mscript.AfficherNoBuyBouton();
										heroCoin = heroCoin + MarchandEventScript.mscript.itemSelected.GetComponent<IconScript>().cost;
										hs.Coin = heroCoin;
	                            	}
								}
								else
								{
									// Equipment is bought once: it is equipped, its icon collider
									// and children are turned off, the selector is parked and the
									// gold labels are updated. The early return then skips the
									// button check below.
									MarchandEventScript.mscript.itemSelected.GetComponent<IconScript>().EquiperObjet();
									GameObject.Find(MarchandEventScript.mscript.itemSelected.name).GetComponent<BoxCollider>().enabled = false;
									GameObject.Find("Selecteur").transform.parent = GameObject.Find("Menu Marchand").transform;
									GameObject.Find("Selecteur").transform.localPosition = new Vector3(0,5000,10);
									MarchandEventScript.mscript.AfficherNoBuyBouton();
									foreach (Transform child in GameObject.Find(MarchandEventScript.mscript.itemSelected.name).transform) 
									{
										child.gameObject.SetActive(false);
									}
									MarchandEventScript.mscript.heroGold.text = string.Empty + hs.Coin;
									GameObject.Find("CoinNumber").GetComponent<tk2dTextMesh>().text = string.Empty + hs.Coin;
									return;
								}
								// After a potion or heart purchase, the buy button is checked
								// again against the coins left and the caps. For example, 30 coins
								// left against a cost of 40 shows the no-buy button.
								if(MarchandEventScript.mscript.itemSelected.GetComponent<IconScript>().cost > hs.Coin)
								{
									MarchandEventScript.mscript.AfficherNoBuyBouton();
								}
								else if(MarchandEventScript.mscript.itemSelected.name == lm.searchXml("Interface", "Icon", "PotionName") && hs.Potion >= 99)
								{
									MarchandEventScript.mscript.AfficherNoBuyBouton();
								}
								else if(MarchandEventScript.mscript.itemSelected.name == lm.searchXml("Interface", "Icon", "HeartName") && HeroScript.script.heartMaxHero >= HeroScript.script.heartMax)
								{
									MarchandEventScript.mscript.AfficherNoBuyBouton();
								}
								else
								{
									MarchandEventScript.mscript.AfficherBuyBouton();
								}
								MarchandEventScript.mscript.heroGold.text = string.Empty + hs.Coin;
								GameObject.Find("CoinNumber").GetComponent<tk2dTextMesh>().text = string.Empty + hs.Coin;
							}
						}
					
						//Clic sur la porte du marchand
						if(gesture.Selection.name == "PorteMarchand" && gmscript.eManager.eventIsFinished)
						{
							// Only works once the event is finished. With a stage of 0 or more and
							// any coins, a confirmation is asked whose handlers replace earlier
							// ones (=). With no coins, or on a negative stage, the door opens at
							// once.
							if(hs.stage >= 0)
							{
								if(hs.Coin > 0)
								{
									DialogueManager.dm.onAnswerA = new DialogueManager.AnswerA(StartAdventure);
									DialogueManager.dm.onAnswerB = new DialogueManager.AnswerB(DontStartAdventure);
									DialogueManager.dm.ChoiceDial("Event", "Merchant", "door", "Merchant", 1, false, 1, false, null, "a0", "a1");
								}
								else
								{
									gesture.Selection.GetComponent<BoxCollider>().enabled = false;
	                                gesture.Selection.GetComponent<Animator>().SetBool("opendoor", true);
	                                gesture.Selection.transform.FindChild("Oeil").GetComponent<tk2dSpriteAnimator>().Play();
									StartAdventure();
								}
							}
							else
							{
								AudioController.Play("ClickDoor");
	                            gesture.Selection.GetComponent<BoxCollider>().enabled = false;
	                            gesture.Selection.GetComponent<Animator>().SetBool("opendoor", true);
	                            gesture.Selection.transform.FindChild("Oeil").GetComponent<tk2dSpriteAnimator>().Play();
	                            StartAdventure();
							}
                        }
                    }





					//Game
					if(Camera.main && Camera.main.name == "tk2dCamera_Game")
					{
                        if (gesture.Selection.name == "Restart")
                        {
                            // Reloads the tower scene for the level saved in CurrentGameLevel.
                            Application.LoadLevel("tower" + PlayerPrefs.GetInt ("CurrentGameLevel"));
                        }
                        if(gesture.Selection.name == "UnlockedPuzzle")
						{
							Destroy(gesture.Selection);
						}
						if(hs.isAlive)
						{

							if(gesture.Selection.name == "Decors_Porte")
							{
								if(gmscript.eManager.eventIsFinished)
								{
									// On stage 0 with coins, the player is asked before the door
									// opens. Otherwise StartAdventure runs at once with the door
									// sound.
									if(hs.stage == 0)
									{
										if(hs.Coin > 0)
										{
											DialogueManager.dm.onAnswerA = new DialogueManager.AnswerA(StartAdventure);
											DialogueManager.dm.onAnswerB = new DialogueManager.AnswerB(DontStartAdventure);
											DialogueManager.dm.ChoiceDial("Event", "Merchant", "door", "Hero", 1, false, 2, false, null, "a0", "a1");
										}
										else
										{
											AudioController.Play("ClickDoor");
											StartAdventure();
										}
									}
									else
									{
										AudioController.Play("ClickDoor");
										StartAdventure();
									}
									// In the tutorial's last event, the door tap also leaves the
									// tower and loads the main menu.
									if(GameObject.Find("TutoEvent3") && GlobalManagerScript.gm.eManager.isTutoEvent)
							        {
                                        GlobalManagerScript.gm.eManager.isTutoEvent = false;
                                        Application.LoadLevel("MainMenu");
							        }
								}
							}
							else if(gesture.Selection.name == "MultiDoor")
							{
								if(gmscript.eManager.eventIsFinished)
								{
									gesture.Selection.GetComponent<BoxCollider>().enabled = false;
									gesture.Selection.GetComponent<tk2dSpriteAnimator>().Play();
									// StopAllCoroutines cancels any coroutine this component is
									// running, such as a NextStage in progress, before the jump.
									// Random.Range(-10,10) gives -10 to 9, so stage 12 can become
									// anything from 2 to 21, and a 0 keeps the same stage.
									StopAllCoroutines();
									int howmanystage = Random.Range(-10,10);
									StartCoroutine(NextStage(howmanystage));
								}
							}
							else if(gesture.Selection.name == "Torche")
							{
								GameObject particle = Instantiate(pm.PS_NoHit, gesture.Selection.transform.position, pm.PS_NoHit.transform.rotation) as GameObject;
								particle.transform.parent = GameObject.Find("EventLoc").transform;

								Transform cfxm_DoubleFlameB = gesture.Selection.transform.FindChild("CFXM_DoubleFlameB");
								// Each child flips its own emission, and the parent system copies
								// each child's new value. With several children, the parent ends
								// with the last child's value.
								foreach (Transform child in cfxm_DoubleFlameB) 
								{
                                    if (child.GetComponent<ParticleSystem>().enableEmission)
                                    {
                                        child.GetComponent<ParticleSystem>().enableEmission = false;
                                        cfxm_DoubleFlameB.GetComponent<ParticleSystem>().enableEmission = false;
                                    }
                                    else
                                    {
                                        child.GetComponent<ParticleSystem>().enableEmission = true;
                                        cfxm_DoubleFlameB.GetComponent<ParticleSystem>().enableEmission = true;
                                    }
								}

								

							}
							else if(gesture.Selection.name == "HideCoin")
							{
								gesture.Selection.GetComponent<HideCoinScript>().PopReward();
								Destroy(gesture.Selection);
							}
                            else if(gesture.Selection.name == "Tableau")
                            {
                                gesture.Selection.ShakeThis(new Vector3(10.0f, 10.0f, 0.0f), 0.5f);
                            }
							else if(gesture.Selection.name == "Fontaine")
							{
								// An emission rate below 50 marks an unused fountain. Drinking
								// sets it to 50, so each fountain heals once: full Life, poison
								// cured and the event finished.
								if(gesture.Selection.transform.FindChild("PS_Fountain").GetComponent<ParticleSystem>().emissionRate < 50)
								{
									GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Life = GlobalManagerScript.gm.hero.GetComponent<HeroScript>().LifeMax;
									GlobalManagerScript.gm.hero.GetComponent<HeroScript>().isPoisoned = false;
									gesture.Selection.transform.FindChild("PS_Fountain").GetComponent<ParticleSystem>().emissionRate = 50;
									gesture.Selection.transform.FindChild("PS_Hearts").GetComponent<ParticleSystem>().Play();
									DialogueManager.dm.SimpleDial("Event","Fontaine","drink", "Hero",1, false);
									GlobalManagerScript.gm.eManager.eventIsFinished = true;
								}
							}
							else if(gesture.Selection.name == "Caisse" || gesture.Selection.name == "Tonneau")
							{
								AudioController.Play("BreakBarrels");
								StartCoroutine(GlobalManagerScript.gm.rManager.PopManyRewards(gesture.Selection));
								GlobalManagerScript.gm.hero.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "hit", false);
								GlobalManagerScript.gm.hero.GetComponent<SkeletonAnimation>().state.AddAnimation(0, "idle", true, 0);
								// A crate or barrel inside a fire event also counts toward that
								// event's firenumber.
								if(gesture.Selection.transform.parent.name == "FireEvent")
								{
									gesture.Selection.transform.parent.GetComponent<FireEventScript>().firenumber--;
								}
								gesture.Selection.GetComponent<DestructObjectScript>().DestroyIt();
							}
							else if(gesture.Selection.name == "TasDos")
							{
								GlobalManagerScript.gm.hero.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "hit", false);
								GlobalManagerScript.gm.hero.GetComponent<SkeletonAnimation>().state.AddAnimation(0, "idle", true, 0);
								// Every tap pops the whole reward list again and takes one life.
								// An object with 3 life gives its rewards three times before
								// DestroyIt.
								foreach(Reward reward in gesture.Selection.GetComponent<DestructObjectScript>().rewards)
								{
									Instantiate(pm.PS_TouchTasDos, gesture.Selection.transform.position, pm.PS_TouchTasDos.transform.rotation);
									gmscript.rManager.PopReward(reward, gesture.Selection.transform.position);
								}
								gesture.Selection.GetComponent<DestructObjectScript>().life--;
								if(gesture.Selection.GetComponent<DestructObjectScript>().life <= 0)
								{
									gesture.Selection.GetComponent<DestructObjectScript>().DestroyIt();
								}
                                gesture.Selection.ShakeThis(new Vector3(20.0f, 20.0f, 0.0f), 0.2f);
                            }
							else if(gesture.Selection.name == "Coffre Petit" || gesture.Selection.name == "Coffre Moyen" || gesture.Selection.name == "Coffre Grand" || gesture.Selection.name == "Coffre Magic")
							{
								// The parent's coffreopened flag lets each chest event open only
								// once.
								if(!gesture.Selection.transform.parent.GetComponent<CoffreEventScript>().coffreopened)
								{
									gesture.Selection.GetComponent<tk2dSpriteAnimator>().Play();
                                    AudioController.Play("OpenTreasure");
                                    StartCoroutine(GlobalManagerScript.gm.rManager.PopManyRewards(gesture.Selection));
									gesture.Selection.transform.parent.GetComponent<CoffreEventScript>().coffreopened = true;
								}
							}
							else if(gesture.Selection.name == "Coffre Fin")
							{
								gesture.Selection.GetComponent<tk2dSpriteAnimator>().Play();
                                AudioController.Play("OpenTreasure");
                                GlobalManagerScript.gm.victoryPopUp.SetActive(true);
							}
							else if(gesture.Selection.name == "Coffre Petit Surprise" || gesture.Selection.name == "Coffre Moyen Surprise" || gesture.Selection.name == "Coffre Grand Surprise")
							{
								if(!gesture.Selection.transform.parent.GetComponent<CoffreChoiceEventScript>().coffreopened)
								{
									gesture.Selection.GetComponent<tk2dSpriteAnimator>().Play();
                                    AudioController.Play("OpenTreasure");
                                    gesture.Selection.transform.parent.GetComponent<CoffreChoiceEventScript>().coffreopened = true;
									GameObject particle = gesture.Selection.transform.parent.GetComponent<CoffreChoiceEventScript>().PS_Puff;
									// Random.Range(1,100) gives 1 to 99. The small chest wins on
									// 25 or more (75 of 99 values), the medium on 50 or more (50
									// values) and the large on 75 or more (25 values). A losing
									// pick clears all three chests and spawns one random enemy as
									// an unfinished combat event.
									int randomint = Random.Range(1,100);
									if(randomint >= 25 && gesture.Selection.name == "Coffre Petit Surprise")
									{
										Instantiate(particle, GameObject.Find("Coffre Moyen Surprise").transform.position, transform.rotation);
										Instantiate(particle, GameObject.Find("Coffre Grand Surprise").transform.position, transform.rotation);
										Destroy(GameObject.Find("Coffre Moyen Surprise"));
										Destroy(GameObject.Find("Coffre Grand Surprise"));
										StartCoroutine(GlobalManagerScript.gm.rManager.PopManyRewards(gesture.Selection));
										gmscript.eManager.eventIsFinished = true;
									}
									else if(randomint >= 50 && gesture.Selection.name == "Coffre Moyen Surprise")
									{
										Instantiate(particle, GameObject.Find("Coffre Petit Surprise").transform.position, transform.rotation);
										Instantiate(particle, GameObject.Find("Coffre Grand Surprise").transform.position, transform.rotation);
										Destroy(GameObject.Find("Coffre Petit Surprise"));
                                        Destroy(GameObject.Find("Coffre Grand Surprise"));
                                        StartCoroutine(GlobalManagerScript.gm.rManager.PopManyRewards(gesture.Selection));
                                        gmscript.eManager.eventIsFinished = true;
									}
                                    else if(randomint >= 75 && gesture.Selection.name == "Coffre Grand Surprise")
                                    {
                                        Instantiate(particle, GameObject.Find("Coffre Moyen Surprise").transform.position, transform.rotation);
                                        Instantiate(particle, GameObject.Find("Coffre Petit Surprise").transform.position, transform.rotation);
                                        Destroy(GameObject.Find("Coffre Moyen Surprise"));
                                        Destroy(GameObject.Find("Coffre Petit Surprise"));
                                        StartCoroutine(GlobalManagerScript.gm.rManager.PopManyRewards(gesture.Selection));
                                        gmscript.eManager.eventIsFinished = true;
                                    }
                                    else
                                    {
                                        Instantiate(particle, GameObject.Find("Coffre Moyen Surprise").transform.position, transform.rotation);
                                        Instantiate(particle, GameObject.Find("Coffre Grand Surprise").transform.position - new Vector3 (0, 160, 0), transform.rotation);
                                        Instantiate(particle, GameObject.Find("Coffre Petit Surprise").transform.position, transform.rotation);
                                        Destroy(GameObject.Find("Coffre Grand Surprise"));
                                        Destroy(GameObject.Find("Coffre Moyen Surprise"));
                                        Destroy(GameObject.Find("Coffre Petit Surprise"));
                                        GameObject[] Fb_Ennemies = GameObject.Find("CoffreChoiceEvent").GetComponent<CoffreChoiceEventScript>().enemies;
                                        GameObject Fb_Monstre = Fb_Ennemies[Random.Range(0, Fb_Ennemies.Length)];
                                        Vector3 Fb_MonstreSurprise = GameObject.Find("MonstreSurpriseLoc").transform.position;
                                        GameObject Fb_Monstre_Spawn = Instantiate(Fb_Monstre, Fb_MonstreSurprise, Fb_Monstre.transform.rotation) as GameObject;
                                        Fb_Monstre_Spawn.transform.parent = GameObject.Find("CoffreChoiceEvent").transform;
                                        GlobalManagerScript.gm.eManager.currentEvent = Evenements.Combat;
                                        GlobalManagerScript.gm.eManager.howmanyenemies = 1;
                                        GlobalManagerScript.gm.eManager.eventIsFinished = false;
                                    }
								}
							}
							else if(gesture.Selection.name == "Tombeau")
							{
                                // Each tomb starts its event only until the tomb is marked opened.
                                if(!gesture.Selection.GetComponent<TombeauScript>().tombeauOpened)
                                {
								    gesture.Selection.transform.parent.GetComponent<TombeauEventScript>().StartEvent();
                                }
							}
                            else if(gesture.Selection.name == "Fee")
                            {
                                gesture.Selection.GetComponent<Animation>().Play();
                            }
                            else if(gesture.Selection.name == "Coffre Verouille")
                            {
                                if(!GlobalManagerScript.gm.eManager.eventIsFinished)
                                {
                                    // Time stops while the hint is shown. EndStopTime is set as
                                    // the dialog's onComplete handler, and it sets timeScale back
                                    // to 1.
                                    Time.timeScale=0;
                                    DialogueManager.dm.onComplete = new DialogueManager.OnComplete (EndStopTime);
                                    DialogueManager.dm.SimpleDial("Event","FindKey","locked", "Hero",1, false);
                                }
                            }
                            else if(gesture.Selection.name == "Key")
                            {
                                if(!GlobalManagerScript.gm.eManager.eventIsFinished)
                                {
                                    // The key's collider is turned off first, so it can only be
                                    // used once. The locked chest's rewards pop at the chest, and
                                    // the event is finished.
                                    gesture.Selection.GetComponent<BoxCollider>().enabled = false;
                                    GameObject coffreverouille = GameObject.Find("Coffre Verouille");
                                    coffreverouille.GetComponent<tk2dSpriteAnimator>().Play();
                                    AudioController.Play("OpenTreasure");
                                    foreach(Reward reward in coffreverouille.GetComponent<CoffreEventScript>().rewards)
                                    {
                                        GlobalManagerScript.gm.rManager.PopReward(reward, coffreverouille.transform.position);
                                    }
                                    GlobalManagerScript.gm.eManager.eventIsFinished = true;
                                    DialogueManager.dm.SimpleDial("Event","FindKey","succeed", "Hero",1, false);
                                }
                            }
							else if(gesture.Selection.name == "TorcheCode")
							{
								// Each unlit torch lights once and appends its code to entrycode.
								// When entrycode equals the text of order, a magic chest is
								// spawned. Once four torches are lit, the event is finished
								// whether or not the code matched.
								EnigmeTorcheEventScript es = GameObject.Find("EnigmeTorcheEvent(Clone)").GetComponent<EnigmeTorcheEventScript>();
								if(!gesture.Selection.GetComponent<TorcheCodeScript>().on)
								{
									gesture.Selection.GetComponent<TorcheCodeScript>().on = true;
									es.entrycode = es.entrycode + gesture.Selection.GetComponent<TorcheCodeScript>().code;
									es.torcheOn++;
                                    gesture.Selection.transform.Find("CFXM_DoubleFlameB").GetComponent<ParticleSystem>().Play();
									if(es.order.ToString() == es.entrycode)
									{
										GameObject go = Instantiate(es.coffre, es.coffre.transform.position, es.coffre.transform.rotation) as GameObject;
										go.name = "Coffre Magic";
										go.transform.parent = GameObject.Find("EnigmeTorcheEvent(Clone)").transform;
									}
								}
								if(es.torcheOn >= 4)
								{
									GlobalManagerScript.gm.eManager.eventIsFinished = true;
								}
							}
							else if(gesture.Selection.name == "Fire")
							{
								if(gesture.Selection.GetComponent<ParticleSystem>().emissionRate > 0)
								{
									// Each tap lowers the three flame layers by 6. The fire
									// counts as out once the main rate reaches 0 or below, for
									// example after 5 taps from a rate of 30, and firenumber never
									// goes below 0.
									gesture.Selection.GetComponent<ParticleSystem>().emissionRate = gesture.Selection.GetComponent<ParticleSystem>().emissionRate - 6;
								}
								if(gesture.Selection.transform.FindChild ("InnerFlame").GetComponent<ParticleSystem>().emissionRate > 0)
								{
									gesture.Selection.transform.FindChild ("InnerFlame").GetComponent<ParticleSystem>().emissionRate = gesture.Selection.transform.FindChild ("InnerFlame").GetComponent<ParticleSystem>().emissionRate - 6;
								}
								if(gesture.Selection.transform.FindChild ("Small flames").GetComponent<ParticleSystem>().emissionRate > 0)
								{
									gesture.Selection.transform.FindChild ("Small flames").GetComponent<ParticleSystem>().emissionRate = gesture.Selection.transform.FindChild ("Small flames").GetComponent<ParticleSystem>().emissionRate - 6;
								}
								if(gesture.Selection.GetComponent<ParticleSystem>().emissionRate <= 0 && gesture.Selection.transform.parent.GetComponent<FireEventScript>().firenumber > 0)
								{
									gesture.Selection.transform.parent.GetComponent<FireEventScript>().firenumber--;
									// Turning the collider off stops further taps, so each fire
									// lowers firenumber and calls Dust only once.
									gesture.Selection.GetComponent<BoxCollider>().enabled = false;
									gesture.Selection.transform.parent.GetComponent<FireEventScript>().Dust();
								}
							}
							else if(gesture.Selection.name == "Bomb")
							{
								Instantiate(pm.PS_Monster_AttackMissed, gesture.Selection.transform.position, pm.PS_Monster_AttackMissed.transform.rotation);
								// Both bomb types report to the object named BombEvent, but each
								// one decrements the counter on a different component.
								GameObject.Find("BombEvent").GetComponent<BombEventScript>().howmanybombs--;
								Destroy(gesture.Selection);
							}
							else if(gesture.Selection.name == "BossBomb")
							{
								Instantiate(pm.PS_Monster_AttackMissed, gesture.Selection.transform.position, pm.PS_Monster_AttackMissed.transform.rotation);
								GameObject.Find("BombEvent").GetComponent<BossSorcierBomb>().howmanybombs--;
								Destroy(gesture.Selection);
							}
							else if(gesture.Selection.name == "Rubis")
							{
								gesture.Selection.transform.parent.GetComponent<StatueScript>().StartEvent();
							}
							else if(gesture.Selection.name == "Ice")
							{
								GlobalManagerScript.gm.hero.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "hit", false);
								GlobalManagerScript.gm.hero.GetComponent<SkeletonAnimation>().state.AddAnimation(0, "idle", true, 0);

                                gesture.Selection.ShakeThis(new Vector3(20.0f, 20.0f, 0.0f), 0.2f);
                                // Damage is the hero's Attack cast to int, so the fraction is
                                // dropped: an Attack of 2.7 takes 2 life.
                                gesture.Selection.GetComponent<IceBlocScript>().life -= (int)hs.Attack;
							}
							else if(gesture.Selection.name == "Potion")
							{
								// An empty flask sprite gives nothing. Otherwise one potion is
								// added, and the flask's parent moves to the hero and shrinks to
								// zero over 0.4 seconds before it is destroyed.
								if(gesture.Selection.GetComponent<tk2dSprite>().CurrentSprite.name != "potionvide")
								{
									HeroScript.script.ManagePotions(1);
									LeanTween.move(gesture.Selection.transform.parent.gameObject, GlobalManagerScript.gm.hero.transform.position, 0.4f);
									LeanTween.scale(gesture.Selection.transform.parent.gameObject, Vector3.zero, 0.4f).setDestroyOnComplete(true);
									GlobalManagerScript.gm.eManager.eventIsFinished = true;
								}
							}
							else if(gesture.Selection.name == "Piedestale")
							{
								gesture.Selection.GetComponent<PiedestaleEvent>().ReadBook();
							}
                            else if(gesture.Selection.name == "Player_Potion")
                            {
                                // Each potion restores exactly 1 Life. It only works while potions
                                // remain, the hero is alive and Life is below LifeMax.
                                if(GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Potion > 0 && hs.isAlive && GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Life < GlobalManagerScript.gm.hero.GetComponent<HeroScript>().LifeMax)
                                {
                                    GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Life = GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Life + 1;
                                    HeroScript.script.ManagePotions(-1);
                                }
                            }

						}
					}
				}
				//Dialogues
				else
				{
					// The box closes the dialog only when no choice is open and no close button is
					// shown. The close button only works when it is shown, and the answer sprites
					// send choice 1 or 2 only while a choice box is open.
					if(gesture.Selection.name == "DM_Box" && !DialogueManager.dm.isChoiceBoxOpen && !DialogueManager.dm.isCloseDialBtnOn)
					{
						AudioController.Play("ClickMenuCloseBook");
						DialogueManager.dm.CloseDial();
					}
					else if(gesture.Selection.name == "DM_CloseDialBtn" && !DialogueManager.dm.isChoiceBoxOpen && DialogueManager.dm.isCloseDialBtnOn)
					{
						AudioController.Play("ClickMenuCloseBook");
						DialogueManager.dm.CloseDial();
					}
					else if(gesture.Selection.name == "_DMbox_AnswerA" && DialogueManager.dm.isChoiceBoxOpen)
					{
						AudioController.Play("ClickMenuBook");
						DialogueManager.dm.PlayerChoose(1);
					}
					else if(gesture.Selection.name == "_DMbox_AnswerB" && DialogueManager.dm.isChoiceBoxOpen)
					{
						AudioController.Play("ClickMenuBook");
						DialogueManager.dm.PlayerChoose(2);
					}
				}
			
		}
	}

	void OnFingerHover(FingerHoverEvent e)
	{
		if(e.Selection != null && Input.touchCount < 2 && !DialogueManager.dm.isDialogue && !Application.isLoadingLevel && Camera.main.name != "tk2dCamera_Cinematique" && Camera.main.name != "tk2dCamera_Menu" && hs.isAlive && !hs.isWalking && !DialogueManager.dm.isDialogue && !hs.isWalking)
		{
			if(e.Selection.tag == "Player" && hs.isAlive && !hs.isAttacking)
			{
				//Bouclier
				if(hs.shieldBroken)
				{
					hs.PS_DefenseMode.Stop();
					hs.bouclierOn = false;
					hs.anim.state.SetAnimation (0, hs.stateAnimation, true);
					fingerpressed = false;
				}

				// Sliding the finger off the hero ends the shield. The animation resets only when
				// the hero is not already idle, in combat idle or attacking.
				if(e.Phase == FingerHoverPhase.Exit)
				{
					hs.PS_DefenseMode.Stop();
					hs.bouclierOn = false;
					if(hs.anim.state.GetCurrent (0).animation.name != "idle_combat" && hs.anim.state.GetCurrent (0).animation.name != "idle" && hs.anim.state.GetCurrent (0).animation.name != "attack")
					{
						hs.anim.state.SetAnimation (0, hs.stateAnimation, true);
					}
				}
			}
			else if(e.Selection.name == "Ice")
			{
				GlobalManagerScript.gm.hero.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "hit", false);
				GlobalManagerScript.gm.hero.GetComponent<SkeletonAnimation>().state.AddAnimation(0, "idle", true, 0);
                e.Selection.ShakeThis(new Vector3(20.0f, 20.0f, 0.0f), 0.2f);
                // Every hover event on an ice block deals damage, so sliding a finger across the
                // block chips it as if it were tapped, and spawns a hit effect under EventLoc.
                e.Selection.GetComponent<IceBlocScript>().life -= (int)hs.Attack;
				Vector3 spawnPosition = Camera.main.ScreenToWorldPoint(new Vector3 (e.Position.x, e.Position.y,5));
				GameObject particle = Instantiate(pm.PS_HitIce, spawnPosition, pm.PS_HitIce.transform.rotation) as GameObject;
				particle.transform.parent = GameObject.Find("EventLoc").transform;
			}
		}
	}

	void OnLongPress(LongPressGesture gesture)
	{
		// Needs an enemy target, a living hero that is not attacking, combat, an enabled charged
		// attack and no dialogue. The boost starts at 0, and the hero's multiplier is copied into
		// its temporary multiplier.
		if(gesture.Selection != null && gesture.Selection.tag == "Enemy" && hs.isAlive && !hs.isAttacking && gmscript.eManager.isCombatEvent && !hs.disableChargeAtk && !DialogueManager.dm.isDialogue)
		{
			hs.isChargedAttackOn = true;
			isOnLongPress = true;
			hs.chargedBoostDMG = 0;
			hs.chargedMultiplierTemp = hs.chargedMultiplier;
			hs.targetCharged = gesture.Selection.gameObject;
			hs.targetPos = Camera.main.ScreenToWorldPoint(new Vector3(gesture.Position.x, gesture.Position.y, 5));
			GlobalManagerScript.gm.hero.GetComponent<SkeletonAnimation>().state.SetAnimation (0, "charge", true);
		}
	}

	void OnDrag(DragGesture gesture)
	{
	}

	void OnFingerUp(FingerUpEvent gesture)
	{
		// The long-press flag always clears on release, even when the shield checks below fail.
		isOnLongPress = false;
		if(Camera.main.name != "tk2dCamera_Cinematique" && Camera.main.name != "tk2dCamera_Menu" && hs.isAlive && !hs.isAttacking && !Application.isLoadingLevel && Input.touchCount < 2)
		{
			hs.PS_DefenseMode.Stop();
			hs.bouclierOn = false;
			if(hs.anim.state.GetCurrent (0).animation.name != "idle_combat" && hs.anim.state.GetCurrent (0).animation.name != "idle" && hs.anim.state.GetCurrent (0).animation.name != "attack0" && hs.anim.state.GetCurrent (0).animation.name != "attack1")
			{
				hs.anim.state.SetAnimation (0, hs.stateAnimation, true);
			}
			fingerpressed = false;
		}
		if(hs != null && hs.isAlive && !hs.isAttacking && gmscript.eManager.isCombatEvent && gesture.Selection != null && gesture.Selection.tag == "Enemy")
		{
			// Releasing on an enemy fires chargeAtk only when some boost has built up, using that
			// boost as the final damage bonus. A boost of 0 just cancels the charge.
			if(hs.chargedBoostDMG > 0)
			{
				hs.chargedBoostDMGFinal = hs.chargedBoostDMG;
				hs.isChargedAttackOn = false;
				GlobalManagerScript.gm.hero.GetComponent<SkeletonAnimation>().state.SetAnimation (0, "chargeAtk", false);
				hs.StartCoroutine(hs.DelayAttack("chargeAtk"));
			}
			else
			{
				hs.isChargedAttackOn = false;
			}
		}

		// The charge particle systems stop wherever there is a hero, so they never keep playing
		// after the finger lifts, even when the hero is dead or already attacking.
		if(hs != null && hs.PS_ChargeAtk.isPlaying)
		{
			hs.PS_ChargeAtk.Stop();
		}
		if(hs != null && hs.PS_BoostAtk.isPlaying)
		{
			hs.PS_BoostAtk.Stop();
		}
	}

	void OnSwipe(SwipeGesture gesture)
	{
		// Only fast horizontal swipes count. Vertical swipes and swipes at speed 500 or less are
		// ignored.
		if(gesture.Velocity > 500)
		{
			if (gesture.Direction == FingerGestures.SwipeDirection.Left || gesture.Direction == FingerGestures.SwipeDirection.Right)
			{
				if(!DialogueManager.dm.isDialogue && !Application.isLoadingLevel && gmscript != null && gmscript.eManager.isCombatEvent && !hs.isAttacking && !hs.isChargedAttackOn && !hs.disableSwipeAtk)
				{
					// During the tutorial's swipe test, each swipe raises swipeCount and marks the
					// matching indicator, so the second swipe marks Swipe2.
					if(GameObject.Find("TutoEvent2bis") && GameObject.Find("TutoEvent2bis").GetComponent<TutoEvent2BisScript>().isSwipeTest)
					{
                        GameObject.Find("TutoEvent2bis").GetComponent<TutoEvent2BisScript>().swipeCount++;
                        GameObject.Find("Swipe" + GameObject.Find("TutoEvent2bis").GetComponent<TutoEvent2BisScript>().swipeCount).GetComponent<tk2dSprite>().SetSprite("Swipeok");
                    }
					hs.isSwipeAtk = true;
                    GlobalManagerScript.gm.hero.GetComponent<SkeletonAnimation>().state.SetAnimation (0, "swipe", false);
					hs.StartCoroutine(hs.DelayAttack("swipe"));
				}
            }
		}
	}

	void OnFingerDown(FingerDownEvent gesture)
	{
		// The shield starts only on the hero itself, with one touch, an unbroken shield, defense
		// enabled and no shield already started (fingerpressed).
		if(Camera.main.name != "tk2dCamera_Cinematique" && Camera.main.name != "tk2dCamera_Menu" && gesture.Selection != null && gesture.Selection.tag == "Player" && hs.isAlive && !hs.isAttacking && !DialogueManager.dm.isDialogue && !Application.isLoadingLevel  && Input.touchCount < 2 && !hs.shieldBroken && !fingerpressed && !hs.disableDefenseMode)
		{
			fingerpressed = true;
			hs.anim.state.SetAnimation (0, "defense", true);
			hs.bouclierOn = true;
			hs.PS_DefenseMode.Play();
			StartCoroutine(hs.DoPerfectBlock());
		}
	}

	

	public IEnumerator StartGame()
	{
		// The flag blocks menu taps during the one-second fade. It is cleared just before the
		// scene loads.
		isLoadingNextStage = true;
		Time.timeScale = 1.0f;
		AudioController.Stop("GrimWarTheme", 0.5f);
		CameraFade.StartAlphaFade(Color.black, false, 1.0f);
		yield return new WaitForSeconds(1.0f);
		isLoadingNextStage = false;
		if(withTutorial)
		{
			Application.LoadLevel("GameWithTutorial");
		}
		else
		{
			Application.LoadLevel("tower" + SaveManagerScript.SaveManager.save_CurrentSlot);
		}
	}

	public IEnumerator ContinueGame()
	{
		// Same fade and load as StartGame, but always to the current slot's tower scene and
		// without setting isLoadingNextStage.
		Time.timeScale = 1.0f;
		AudioController.Stop("GrimWarTheme", 0.5f);
		CameraFade.StartAlphaFade(Color.black, false, 1.0f);
		yield return new WaitForSeconds(1.0f);
		Application.LoadLevel("tower" + SaveManagerScript.SaveManager.save_CurrentSlot);
	}

	public IEnumerator NextStage(int howmanystage)
	{
		// The order matters. The screen fades out while the hero walks, the stage and its event
		// and decor are rebuilt behind the black screen, and the fade-in starts. The flag is
		// cleared 0.25 seconds after walking stops.
		isLoadingNextStage = true;
		GlobalManagerScript.gm.hero.GetComponent<HeroScript>().WalkHero();
		CameraFade.StartAlphaFade(Color.black, false, 2.0f);
		yield return new WaitForSeconds(2.0f);
		GlobalManagerScript.gm.hero.GetComponent<HeroScript>().isWalking = false;
		GlobalManagerScript.gm.hero.GetComponent<HeroScript>().WalkHero();
        DialogueManager.dm.CleanDial();
		// The door is reset to its first frame and made tappable again, because StartAdventure
		// turned it off.
		GameObject.Find("Decors_Porte").GetComponent<tk2dSpriteAnimator>().SetFrame(0);
		GameObject.Find("Decors_Porte").GetComponent<BoxCollider>().enabled = true;
        // The stage moves by the given amount, so stage 4 with 1 becomes 5 and shows the floor
        // banner below.
        GlobalManagerScript.gm.hero.GetComponent<HeroScript>().stage = GlobalManagerScript.gm.hero.GetComponent<HeroScript>().stage + howmanystage;
		GlobalManagerScript.gm.eManager.EventGenerator();
        DecorsManagerScript.dm.LoadDecors ();
		GameObject.Find ("Stage_Number").GetComponent<tk2dTextMesh>().text = GlobalManagerScript.gm.hero.GetComponent<HeroScript>().stage.ToString();
    	// Poison lasts a number of stages: each stage change lowers the counter, and 1 becomes 0,
    	// which cures it.
    	GlobalManagerScript.gm.hero.GetComponent<HeroScript>().timeWhilePoisoned--;
		if(GlobalManagerScript.gm.hero.GetComponent<HeroScript>().timeWhilePoisoned <= 0)
		{
        	GlobalManagerScript.gm.hero.GetComponent<HeroScript>().isPoisoned = false;
		}
		CameraFade.StartAlphaFade(Color.black, true, 1.0f);
        // Stage 0 is excluded, so the banner appears at stages 5, 10, 15 and so on. Its text is
        // the localized word for floor followed by the number.
        if(HeroScript.script.stage > 0 && HeroScript.script.stage % 5 == 0)
        {
			GameObject fb_newfloor = Instantiate(newfloor, newfloor.transform.position, newfloor.transform.rotation) as GameObject;
            fb_newfloor.transform.FindChild("Parchemin").FindChild("Text").GetComponent<tk2dTextMesh>().text = lm.searchXml("Interface","UI","Floor")  + " " + HeroScript.script.stage;
            fb_newfloor.transform.parent = GameObject.Find("EventLoc").transform;
        }
        GlobalManagerScript.gm.hero.GetComponent<HeroScript>().StopWalkHero();
		yield return new WaitForSeconds(0.25f);
		isLoadingNextStage = false;
	}

	public void StartAdventure()
	{
		// Turning off the door collider stops repeated taps from starting NextStage twice.
		GameObject.Find("Decors_Porte").GetComponent<BoxCollider>().enabled = false;
		GameObject.Find("Decors_Porte").GetComponent<tk2dSpriteAnimator>().Play();

		if(GameObject.Find("PorteMarchand"))
		{
			GameObject.Find("PorteMarchand").GetComponent<Animator>().SetBool("opendoor", true);
			GameObject.Find("PorteMarchand").transform.FindChild("Oeil").GetComponent<tk2dSpriteAnimator>().Play();
			AudioController.Play("ClickDoor");
		}
		// Cancels any coroutine already running on this component before the music fade and the
		// stage change start.
		StopAllCoroutines();
		// Leaving stage 0 sets the coins to 0. The door handlers ask for confirmation when Coin is
		// above 0, and that question comes before this reset.
		if(hs.stage == 0)
		{
			hs.Coin = 0;
			StartCoroutine(FadeOutMarchandFadeInDarkDonjon());
		}
		GameObject.Find ("CoinNumber").GetComponent<tk2dTextMesh>().text = string.Empty + hs.Coin;
		StartCoroutine(NextStage(1));
	}

	public void DontStartAdventure()
	{
		DialogueManager.dm.CloseDial();
	}

    /// <summary>
    /// Handler for the locked-chest dialog. Restores the normal time scale that the chest tap set
    /// to 0.
    /// </summary>
    public void EndStopTime()
    {
        Time.timeScale=1;
    }

	/// <summary>
	/// Lets the merchant theme fade out for one second before the new playlist starts. The music
	/// fades back in unless "Mute" was stored as "true", so a missing key counts as not muted.
	/// </summary>
	private IEnumerator FadeOutMarchandFadeInDarkDonjon()
	{
		AudioController.Stop("Marchand", 1.0f);
		yield return new WaitForSeconds(1.0f);
		AudioController.SetMusicPlaylist(new string[]{ "DarkDonjon" });
		// A missing "Mute" key gives an empty string, which counts as not muted, so the new
		// playlist fades in.
		if(PlayerPrefs.GetString("Mute") != "true")
		{
			AudioController.PlayMusicPlaylist().FadeIn(1.0f);
		}
	}

	public void DoNothing()
	{
		DialogueManager.dm.CloseDial();
	}

	/// <summary>
	/// Answer A of the reset dialog. Sets the current slot's heart maximum back to 3 and its coins
	/// to 0.
	/// </summary>
	public void EraseGame()
	{
		PlayerPrefs.SetInt ("HeroHeartMax" + SaveManagerScript.SaveManager.save_CurrentSlot, 3);
		PlayerPrefs.SetInt ("PlayerCoinSave" + SaveManagerScript.SaveManager.save_CurrentSlot, 0);
	}
}
