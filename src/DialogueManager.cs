/*
 * Drives the on-screen dialogue box through a static instance that other scripts call. The entry
 * points load text through LocalizationManager.searchXml, place the box, hide parts of the
 * interface and show the first line. Multi-line dialogues then advance one line per CloseDial call
 * via NextConv, and a choice dialogue opens two answer boxes after its last line. When no
 * conversation is running, CloseDial restores the interface and fires onComplete once.
 * PlayerChoose closes the box, then calls onAnswerA or onAnswerB.
 */
using UnityEngine;

public class DialogueManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so other scripts can reach it from their Start.
	/// </summary>
	[HideInInspector] public static DialogueManager dm;

	public delegate void OnNextLine();
	public delegate void OnComplete();
	public delegate void AnswerA();
	public delegate void AnswerB();

    [Tooltip("_DM_loc0/1/2")]
    public GameObject[] posDM;
	[Tooltip("DM_PP")] 
    public GameObject DM_PP;
	[Tooltip("DM_Boxtext")]
    public GameObject DM_boxtext;
	[Tooltip("DM")] 
    public GameObject DM_pos;
    [Tooltip("AnswerBoxes")] 
    public GameObject DM_Answer;
    [Tooltip("_DM_locA/B")] 
    public GameObject[] DM_Answerpos;
    [Tooltip("PlayerInt_5 (potion)")]
    public GameObject[] AlwaysHide;
    [Tooltip("PlayerInt_6/7")]
    public GameObject[] AlwaysHidePos;
    public GameObject[] InterfaceToHide;
    public GameObject[] InterfacePos;
    [Tooltip("NextDial")]
    public GameObject nextDialArrow;
    [Tooltip("CrossDial")]
    public GameObject CloseDialBtn;

	public bool isCloseDialBtnOn;

	public bool isDialogue = false;
	public bool isConversation = false;
    public bool isChoiceConversation = false;

    public bool isChoiceBoxOpen = false;

	/// <summary>
	/// Holds the loaded lines of the current conversation; replyId indexes the next one to show.
	/// </summary>
	public string[] conversations;

	public bool isChangePP = false;
	/// <summary>
	/// Portrait sprite names, one per line, read by CloseDial when isChangePP is set.
	/// </summary>
	public string[] portraits;

	public int replyId;
    public string[] displayAnswers;
	public string displayTxt;

	[HideInInspector] public OnNextLine onNextLine;
	[HideInInspector] public OnComplete onComplete;
    [HideInInspector] public AnswerA onAnswerA;
    [HideInInspector] public AnswerB onAnswerB;

	//0 = Bas, 1 = milieu, 2 = haut

	[HideInInspector] public LocalizationManager lm;
	private tk2dSprite dmpp;
	private tk2dTextMesh dmtext;
	private float size;

	void Awake () {
		dm = this;
	}

	void Start() {
		lm = GetComponent<LocalizationManager>();

		dmpp = DM_PP.GetComponent<tk2dSprite>();
		dmtext = DM_boxtext.GetComponent<tk2dTextMesh>();

        if (DM_Answer.activeSelf)
        {
            DM_Answer.SetActive(false);
        }

        if (nextDialArrow.activeSelf)
        {
            nextDialArrow.SetActive(false);
        }
        SetCloseDialBtn(false);
	}

	public void Dial(string displayTxt, string imgName, int posScreen, bool hideInterface) {
        //### Dial ###//
		isDialogue = true;
        // Dial leaves the close button off. SimpleDial and RandomDial turn it on right after, and
        // NextConv turns it on when a non-choice conversation reaches its last line.
        DisplayDM(posScreen);
        DisplayImage(imgName);
		DoAlwaysHide(true);
        HideInterface(hideInterface);
        DisplayDial(displayTxt);
        SetCloseDialBtn(false);
	}

	public void SimpleDial(string sTagName, string sAttribute, string sNode, string imgName, int posScreen, bool hideInterface ) {
        //### SimpleDial ###//
		displayTxt = lm.searchXml(sTagName, sAttribute, sNode);
		Dial(displayTxt, imgName, posScreen, hideInterface);
		SetCloseDialBtn(true);
	}

    public void RandomDial(string sTagName, string sAttribute, string sNode, string imgName, int posScreen, bool hideInterface, int countRandom)
    {
        //### RandomDial ###//
        int rand = Random.Range(0, countRandom);
        // Keys are sNode followed by a digit. For example, sNode txt with countRandom 3 picks
        // txt0, txt1 or txt2.
        string codeTxt = sNode + rand.ToString();
        displayTxt = lm.searchXml(sTagName, sAttribute, codeTxt);
        Dial(displayTxt, imgName, posScreen, hideInterface);
        SetCloseDialBtn(true);
    }

	public void MultiDial(string sTagName, string sAttribute, string sNode, string imgName, int posScreen, bool hideInterface, int nbReplies, bool modifyPP, string[] ppName = null) {
        //### MultiDial ###//
		isDialogue = true;
		isConversation = true;

		// Keys run from sNode0 to sNode(nbReplies-1). For example, txt with 2 replies loads txt0
		// and txt1, shows txt0 and leaves replyId at 1.
		conversations = new string[nbReplies];
		for (int i = 0; i < nbReplies; i++) {
			string codeTxt = sNode + i.ToString();
			conversations[i] = lm.searchXml(sTagName, sAttribute, codeTxt);
			replyId = 0;
		}
		// The portraits are copied into a new array, and the first one replaces imgName.
		if(modifyPP && ppName != null) {
			isChangePP = true;
			portraits = new string[ppName.Length];
			for(int i = 0; i < ppName.Length; i++) {
				portraits[i] = ppName[i];
			}
			imgName = portraits[replyId];
		}
		
		Dial(conversations[0], imgName, posScreen, hideInterface);
		replyId++;

		// A single line ends the conversation at once, so the next CloseDial takes the closing
		// branch.
		if(nbReplies > 1) {
            nextDialArrow.SetActive(true);
		} else {
			isConversation = false;
		}
	}

    public void ChoiceDial(string sTagName, string sAttribute, string sNode, string imgName, int posScreen, bool hideInterface, int nbReplies, bool modifyPP, string[] ppName, string answerA, string answerB) {
        //### ChoiceDial ###//
        isDialogue = true;
        isConversation = true;
        isChoiceConversation = true;

        conversations = new string[nbReplies];
        for (int i = 0; i < nbReplies; i++)
        {
            string codeTxt = sNode + i.ToString();
            conversations[i] = lm.searchXml(sTagName, sAttribute, codeTxt);
            replyId = 0;
        }
        if (modifyPP && ppName != null)
        {
            isChangePP = true;
            portraits = new string[ppName.Length];
            for (int i = 0; i < ppName.Length; i++)
            {
                portraits[i] = ppName[i];
            }
            imgName = portraits[replyId];
        }

        displayAnswers = new string[2];
        displayAnswers[0] = lm.searchXml(sTagName, sAttribute, answerA);
        displayAnswers[1] = lm.searchXml(sTagName, sAttribute, answerB);

        Dial(conversations[0], imgName, posScreen, hideInterface);
        replyId++;

        if (nbReplies > 1)
        {
            nextDialArrow.SetActive(true);
        }
        else
        {
            isConversation = false;
        }

        // With only one line there is no NextConv step to open the choices, so they open right
        // away.
        if (nbReplies == 1) { SetChoices(); }
    }

	public void DisplayDM(int posScreen) {
		//INVERSER LES COORDONNÉES LOCALES DE TRANSLATION DES ENFANTS DU GAME OBJECT
        if (posScreen > 0) {
            // Position 2 turns a child's positive local y negative, position 1 makes every child's
            // y positive, and 0 leaves them alone. For example, a child at y 30 goes to -30 at
            // position 2 and back to 30 at position 1.
            if (posScreen == 2) {
                foreach (Transform child in DM_pos.transform) {
                    Vector3 toInverse = child.localPosition;
                    if (toInverse.y >= 0) {
                        toInverse.y *= -1;
                        child.localPosition = toInverse;
                    }
                }
            }
            else {
                foreach (Transform child in DM_pos.transform) {
                    Vector3 toInverse = child.localPosition;
                    toInverse.y = Mathf.Abs(toInverse.y);
                    child.localPosition = toInverse;
                }
            }
        }
		DM_pos.transform.position = posDM[posScreen].transform.position;
	}

	public void DisplayImage(string imgName) {
		dmpp.SetSprite(imgName);
	}

	public void DoAlwaysHide(bool toHide) {
		// Passing true parks AlwaysHide objects at AlwaysHidePos[1]; passing false returns them to
		// AlwaysHidePos[0].
		if(AlwaysHide != null) {
			if(!toHide) {
				for(int i=0; i<AlwaysHide.Length; i++) {
					AlwaysHide[i].transform.position = AlwaysHidePos[0].transform.position;
				}
			} else {
				for(int i=0; i<AlwaysHide.Length; i++) {
					AlwaysHide[i].transform.position = AlwaysHidePos[1].transform.position;
				}
			}
		}
	}

	public void HideInterface(bool toHide) {
		if(InterfaceToHide != null) {
			// Hidden elements all move to posDM[0]. Restoring uses InterfacePos[i], so
			// InterfacePos needs one entry per hidden element.
			if(toHide) {
				for(int i=0; i<InterfaceToHide.Length; i++) {
					InterfaceToHide[i].transform.position = posDM[0].transform.position;
				}
			} else {
				for(int i=0; i<InterfaceToHide.Length; i++) {
					InterfaceToHide[i].transform.position = InterfacePos[i].transform.position;
				}
			}
		}
	}

	public void DisplayDial (string txt) {
		dmtext.text = txt;
		dmtext.Commit();
	}

	public void SetCloseDialBtn (bool isActive){
        CloseDialBtn.SetActive(isActive);
		isCloseDialBtnOn = isActive;
	}

	public void NextConv() {
		//BUTTON DISPLAY DIALOGUE ARROW -> NEXTCONV()
		DisplayDial(conversations[replyId]);
		replyId++;

		// At the end, the arrow hides, and a choice dialogue opens the answer boxes instead of the
		// close button.
		if(replyId == conversations.Length) {
            nextDialArrow.SetActive(false);
			if (!isChoiceConversation)
            {
                SetCloseDialBtn(true);
            }
			isConversation = false;

			if(isChoiceConversation) {
				SetChoices();
			}
		}
	}

    public void SetChoices()
    {
        // DM_Answer is activated first because GameObject.Find only returns active objects.
        DM_Answer.SetActive(true);
        isChoiceBoxOpen = true;

        GameObject ansA = GameObject.Find("DM_Answer1");
        GameObject ansB = GameObject.Find("DM_Answer2");
        
        ansA.GetComponent<tk2dTextMesh>().text = displayAnswers[0];
        SetBox(ansA, displayAnswers[0]);
        ansA.GetComponent<tk2dTextMesh>().Commit();

        ansB.GetComponent<tk2dTextMesh>().text = displayAnswers[1];
        SetBox(ansB, displayAnswers[1]);
		ansB.GetComponent<tk2dTextMesh>().Commit();
    }

    public void SetBox(GameObject go, string txt){
        // Shrinks the answer text with its length: under 9 characters 1.0, 9 to 11 0.85, 12 to 17
        // 0.75, 18 to 24 0.55, and longer 0.5. For example, a 20-character answer gets 0.55, and
        // the z scale stays 1.
        if (txt.Length < 9)
        {
            size = 1.0f;
        }
        else if (txt.Length >= 9 && txt.Length < 12)
        {
            size = 0.85f;
        }
        else if (txt.Length >= 12 && txt.Length < 18)
        {
            size = 0.75f;
        }
        else if (txt.Length >= 16 && txt.Length < 25)
        {
            size = 0.55f;
        }
        else
        {
            size = 0.5f;
        }
        

		go.transform.localScale = new Vector3 (1.0f*size, 1.0f*size, 1.0f);
    }

    public void PlayerChoose(int a)
    {
        isChoiceBoxOpen = false;
        // Closing first lets an answer handler open a new dialogue without it being torn down
        // afterwards. Since the conversation has already ended, this CloseDial also fires
        // onComplete.
        CloseDial();
        DM_Answer.SetActive(false);
        if (a == 1 && onAnswerA != null)
        { onAnswerA(); }
        else if (a == 2 && onAnswerB != null)
        { onAnswerB(); }
    }

	public void CloseDial() {
        //### CloseDial ###//
		if(isConversation) {
			if (onNextLine != null) { onNextLine(); }
			// portraits[replyId] matches the line NextConv is about to show, so portraits needs an
			// entry for every line after the first.
			if(isChangePP) { DisplayImage (portraits[replyId]); }
			NextConv(); 
		} else {
			DoAlwaysHide(false);
			isDialogue = false;
            isChoiceConversation = false;
            isChangePP = false;
            DisplayDM(0);
            HideInterface(false);
			if (onComplete != null) {
				// Cleared after the call, so it fires only once. A handler that registers a new
				// onComplete during this call loses it.
				onComplete ();
				onComplete = null;
			}
		}
	}

    /// <summary>
    /// Resets the box and interface like CloseDial's closing branch. It fires no onComplete and
    /// leaves the AlwaysHide objects where they are.
    /// </summary>
    public void CleanDial()
    {
        isDialogue = false;
        isChangePP = false;
        DisplayDM(0);
        HideInterface(false);
    }
}
