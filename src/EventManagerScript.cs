/*
 * Chooses and spawns the event for the hero's current stage, and tracks whether that event is
 * finished. EventGenerator first clears the EventLoc container and moves the hero to
 * HeroPosEvents. It then picks, in priority order: a scripted story event for the stage, the
 * victory popup once the stage passes nombreEtageTour, a forced event or forced sequence, or a
 * random draw shaped by onlyCombat and noCombat. Each generator instantiates one prefab under
 * EventLoc and sets currentEvent and eventIsFinished, which FixedUpdate, EventEnd and the event
 * prefabs' own scripts later change. Non-scripted draws also scatter hidden coins over the screen.
 */
using UnityEngine;
using System;

public class EventManagerScript : MonoBehaviour
{

    public GlobalManagerScript gm;
    /// <summary>
    /// Highest stage that still gets an event; any stage above it shows the victory popup instead.
    /// </summary>
    public int nombreEtageTour; 
    public GameObject[] bonusEventList;
    public GameObject[] malusEventList;
    public GameObject[] choiceEventList;
    public GameObject[] enigmeEventList;
    public GameObject nothingEvent;
    public GameObject combatEvent;
    /// <summary>
    /// Scripted stories, searched by stage number in EventGenerator and by prefab name in
    /// CheckForScriptedEvent.
    /// </summary>
    public Story[] EtagesScripted;

	/// <summary>
	/// When set and forceEvent is not null, every non-scripted stage up to the last one spawns that
	/// prefab instead of a random event.
	/// </summary>
	public bool forceAnEvent;
	public GameObject forceEvent;

	/// <summary>
	/// Plays forceEvents in order, one per call of EventGenerator, then switches itself off.
	/// </summary>
	public bool forceMultipleEvents;
	/// <summary>
	/// Overwritten in Awake with forceEvents.Length, so any inspector value is replaced.
	/// </summary>
	public int numberForceEvents;
	public GameObject[] forceEvents;

    [HideInInspector]
    public Evenements currentEvent;
    /// <summary>
    /// Read as whether the current event is done; it is set here and also by the event prefabs'
    /// scripts through the global manager.
    /// </summary>
    [HideInInspector]
    public bool eventIsFinished;
    /// <summary>
    /// When this drops to zero or below during a combat event, FixedUpdate marks the event
    /// finished.
    /// </summary>
    [HideInInspector]
    public int howmanyenemies;
	/// <summary>
	/// Index of the next forceEvents entry to spawn; it is only ever incremented, so the sequence
	/// plays once per manager.
	/// </summary>
	int currentForceEvents;
	[HideInInspector]
    public bool isCombatEvent;

    /// <summary>
    /// onlyCombat and noCombat reshape the random draw; setting both sends EventGenerator to its
    /// error branch.
    /// </summary>
    public bool onlyCombat;
    public bool noCombat;
    public bool isTutoEvent;
	public GameObject gb_hidencoin;

    /// <summary>
    /// Only OtherEventGenerator updates this, so Nothing and Combat events in between do not clear
    /// a remembered Malus.
    /// </summary>
    [HideInInspector]
    public Evenements lastEventWas;
    
    void Awake()
    {
        // At stage 0 no event is running yet, so the manager starts in the finished state.
        if (GlobalManagerScript.gm.hero.GetComponent<HeroScript>().stage == 0)
        {
            eventIsFinished = true;
        }
		numberForceEvents = forceEvents.Length;
        lastEventWas = Evenements.Nothing;        
    }

    void FixedUpdate()
    {
        // Ends a combat event once howmanyenemies reaches zero or below; other event types are not
        // affected by this check.
        if (howmanyenemies <= 0 && currentEvent == Evenements.Combat)
        {
            eventIsFinished = true;
            isCombatEvent = false;
            
        }
        // Any object tagged Enemy in the scene turns the combat flag on, whichever event spawned
        // it.
        if (!isCombatEvent && GameObject.FindGameObjectsWithTag("Enemy").Length > 0)
        {
            isCombatEvent = true;
        }
    }

    public void EventGenerator()
    {
        // Both flags are reset before anything spawns, so the previous event's state does not
        // carry into the new stage.
        eventIsFinished = false;
        isCombatEvent = false;
        Transform eventLoc = transform.FindChild("EventLoc");
        // Destroy takes effect at the end of the frame, so the old children still exist while the
        // new event is instantiated.
        foreach (Transform child in eventLoc)
        {
            Destroy(child.gameObject);
        }
        GlobalManagerScript.gm.hero.transform.position = GameObject.Find("HeroPosEvents").transform.position;
        GlobalManagerScript.gm.hero.transform.localScale = GameObject.Find("HeroPosEvents").transform.localScale;
        int currentstage = GlobalManagerScript.gm.hero.GetComponent<HeroScript>().stage;
        bool isAScriptedEvent = false;

        GameObject gbEvent=null;
        // If several EventStory entries share a stage number, the last one found is used, because
        // the loop keeps overwriting gbEvent without stopping.
        if (EtagesScripted.Length > 0)
        {
            foreach (Story story in EtagesScripted)
            {
                foreach (EventStory es in story.histoires)
                {
                    if (currentstage == es.etageNumero)
                    {
                        isAScriptedEvent = true;
                        gbEvent = es.gbEvent;
                    }
                }
            }
        }
        if (isAScriptedEvent)
        {
            ScriptedEventGenerator(gbEvent);
            AddHidenCoin();
        }
        else if (GlobalManagerScript.gm.hero.GetComponent<HeroScript>().stage >nombreEtageTour)
        {
            // Example: with nombreEtageTour 10, stage 11 lands here; no event and no coins are
            // spawned for it.
            GlobalManagerScript.gm.victoryPopUp.SetActive(true);

        }
        else
        {           
			// The single forced event overrides every draw except scripted stages and victory, and
			// it sets neither currentEvent nor lastEventWas.
			if(forceAnEvent && forceEvent != null)
			{
				GameObject eventClone = (GameObject)Instantiate(forceEvent, forceEvent.transform.position, transform.rotation);
				eventClone.transform.parent = GameObject.Find("EventLoc").transform;
			}
			else if(forceMultipleEvents && forceEvents[0]!= null)
			{
				// Example: with three forceEvents, calls one to three spawn entries 0, 1 and 2;
				// the fourth call only clears forceMultipleEvents and spawns nothing, and later
				// calls fall through to the random branches.
				if(currentForceEvents < numberForceEvents)
				{
					GameObject eventClone = (GameObject)Instantiate(forceEvents[currentForceEvents], forceEvents[currentForceEvents].transform.position, transform.rotation);
					eventClone.transform.parent = GameObject.Find("EventLoc").transform;
					currentForceEvents++;
				}
				else
				{
					forceMultipleEvents = false;
				}
			}
			else if (!onlyCombat && !noCombat && !forceMultipleEvents && !forceAnEvent)
			{
				// The integer Range excludes its upper bound, so this yields 1, 2 or 3 with equal
				// chance: nothing, combat or another event.
				int rand = UnityEngine.Random.Range(1, 4);
				switch (rand)
				{
				case 1:
					NothingEventGenerator();
					break;
				case 2:
					CombatEventGenerator();
					break;
				case 3:
					OtherEventGenerator();
					break;
				}
				
			}
            else if (onlyCombat && !noCombat && !forceMultipleEvents && !forceAnEvent)	
            {
                CombatEventGenerator();
            }
            else if (noCombat && !onlyCombat && !forceMultipleEvents && !forceAnEvent)
            {
                // Yields 1 or 2, so a nothing event and another event are equally likely.
                int rand = UnityEngine.Random.Range(1, 3);
                switch (rand)
                {
                    case 1:
                        NothingEventGenerator();
                        break;
                    case 2:
                        OtherEventGenerator();
                        break;
                }
            }
            else
            {
                // Reached for any flag combination the branches above do not cover, such as
                // onlyCombat and noCombat both set.
                Debug.LogError("Vous ne pouvez pas activer noCombat et onlyCombat en même temps!");
            }
            
            // Hidden coins are added after every non-scripted, non-victory choice, including the
            // forced and error branches.
            AddHidenCoin();
        }
    }

    void OtherEventGenerator()
    {
        eventIsFinished = false;
        // After a Malus, the draw leaves Malus out, so this method never gives two Malus events in
        // a row; otherwise each of the four kinds has a one in four chance.
        if (lastEventWas != Evenements.Malus)
        {
            int nbrandom = UnityEngine.Random.Range(1, 5);
            switch (nbrandom)
            {
                case 1:
                    BonusEventGenerator();
                    lastEventWas = Evenements.Bonus;
                    break;
                case 2:
                    MalusEventGenerator();
                    lastEventWas = Evenements.Malus;
                    break;
                case 3:
                    ChoiceEventGenerator();
                    lastEventWas = Evenements.Choice;
                    break;
                case 4:
                    EnigmeEventGenerator();
                    lastEventWas = Evenements.Enigme;
                    break;
            }
        }
        else
        {
            int nbrandom = UnityEngine.Random.Range(1, 4);
            switch (nbrandom)
            {
                case 1:
                    BonusEventGenerator();
                    lastEventWas = Evenements.Bonus;
                    break;
                case 2:
                    ChoiceEventGenerator();
                    lastEventWas = Evenements.Choice;
                    break;
                case 3:
                    EnigmeEventGenerator();
                    lastEventWas = Evenements.Enigme;
                    break;
            }
        }
        
    }

    void MalusEventGenerator()
    {
        currentEvent = Evenements.Malus;
        eventIsFinished = false;
        if (malusEventList.Length > 0)
        {
            // Picks a uniform index from 0 to Length - 1; the clone keeps the prefab's own
            // position but takes this manager's rotation.
            int nbrandom = UnityEngine.Random.Range(0, malusEventList.Length);
            GameObject EventClone = (GameObject)Instantiate(malusEventList[nbrandom], malusEventList[nbrandom].transform.position, transform.rotation);
            EventClone.transform.parent = GameObject.Find("EventLoc").transform;
        }
        else
        {
            Debug.LogError("Pas d'événement Malus dans le tableau MalusEventList d'EventManager");
        }
    }

    void BonusEventGenerator()
    {
        currentEvent = Evenements.Bonus;
        eventIsFinished = false;
        if (bonusEventList.Length > 0)
        {
            // Same uniform pick as the other list generators, drawn from the bonus prefabs.
            int nbrandom = UnityEngine.Random.Range(0, bonusEventList.Length);
            GameObject EventClone = (GameObject)Instantiate(bonusEventList[nbrandom], bonusEventList[nbrandom].transform.position, transform.rotation);
            EventClone.transform.parent = GameObject.Find("EventLoc").transform;
        }
        else
        {
            Debug.LogError("Pas d'événement Bonus dans le tableau BonusEventList d'EventManager");
        }
    }

    void ChoiceEventGenerator()
    {
        currentEvent = Evenements.Choice;
        eventIsFinished = false;
        if (choiceEventList.Length > 0)
        {
            int nbrandom = UnityEngine.Random.Range(0, choiceEventList.Length);
            GameObject EventClone = (GameObject)Instantiate(choiceEventList[nbrandom], choiceEventList[nbrandom].transform.position, transform.rotation);
            EventClone.transform.parent = GameObject.Find("EventLoc").transform;

        }
        else
        {
            Debug.LogError("Pas d'événement Choix dans le tableau ChoiceEventList d'EventManager");

        }
    }

    void EnigmeEventGenerator()
    {
        currentEvent = Evenements.Enigme;
        eventIsFinished = false;
        if (enigmeEventList.Length > 0)
        {
            int nbrandom = UnityEngine.Random.Range(0, enigmeEventList.Length);
            GameObject EventClone = (GameObject)Instantiate(enigmeEventList[nbrandom], enigmeEventList[nbrandom].transform.position, transform.rotation);
            EventClone.transform.parent = GameObject.Find("EventLoc").transform;

        }
        else
        {
            Debug.LogError("Pas d'événement Enigme dans le tableau ChoiceEventList d'EventManager");

        }
    }

    void NothingEventGenerator()
    {
        currentEvent = Evenements.Nothing;
        // A Nothing event needs no interaction, so it counts as finished as soon as it is spawned.
        eventIsFinished = true;
        if (nothingEvent != null)
        {
            GameObject EventClone = (GameObject)Instantiate(nothingEvent, nothingEvent.transform.position, transform.rotation);
            EventClone.transform.parent = GameObject.Find("EventLoc").transform;
        }
        else
        {
            Debug.LogError("Le GameObject nothingEvent est null!");
            
        }


    }

    void CombatEventGenerator()
    {
        currentEvent = Evenements.Combat;
        // Finished later by FixedUpdate when howmanyenemies reaches zero, or by EventEnd.
        eventIsFinished = false;
        if (combatEvent != null)
        {
            GameObject EventClone = (GameObject)Instantiate(combatEvent, combatEvent.transform.position, transform.rotation);
            EventClone.transform.parent = GameObject.Find("EventLoc").transform;
        }
        else
        {
            Debug.LogError("Le GameObject combatEvent est null!");

        }
    }

    void ScriptedEventGenerator(GameObject gbevent)
    {
        // Used for stages matched in EtagesScripted; the prefab comes from the matching
        // EventStory.
        currentEvent = Evenements.Story;
        eventIsFinished = false;
        if (gbevent != null)
        {
            GameObject EventClone = (GameObject)Instantiate(gbevent, gbevent.transform.position, transform.rotation);
            EventClone.transform.parent = GameObject.Find("EventLoc").transform;
        }
        else
        {
            Debug.LogError("Le GameObject Story est null!");

        }
    }

    public void EventEnd()
    {
        // Called from outside to close the current event; FixedUpdate turns the combat flag back
        // on if Enemy-tagged objects remain.
        eventIsFinished = true;
        isCombatEvent = false;
    }

	public void AddHidenCoin()
	{
		// Zero to five coins, since the upper bound is excluded.
		int nbcoin = UnityEngine.Random.Range(0,6);
		for(int i = 0;i < nbcoin;i++)
		{
			
			GameObject hiddencoin = (GameObject)Instantiate(gb_hidencoin,gb_hidencoin.transform.position,gb_hidencoin.transform.rotation);
			hiddencoin.transform.parent = GameObject.Find("EventLoc").transform;
			// A random screen pixel is converted to world space through the main camera; on a 1920
			// by 1080 screen, x is drawn from 0 to 1919.
			Vector3 positioncoin = Camera.main.ScreenToWorldPoint(new Vector3(UnityEngine.Random.Range(0,Screen.width),UnityEngine.Random.Range(0,Screen.height),0));
			// Keeps the converted x and y but sets z to 90 less than the parent EventLoc's z.
			hiddencoin.transform.position = new Vector3(positioncoin.x,positioncoin.y,hiddencoin.transform.parent.transform.position.z-90);
		}

	}

    public bool CheckForScriptedEvent(string eventname)
    {
        // Matches are counted only to decide whether any EventStory prefab has the given name; the
        // count itself is not returned.
        int ifOneEventIsTrue = 0;
        if (EtagesScripted.Length > 0)
        {
            foreach (Story story in EtagesScripted)
            {
                if (story.histoires.Length > 0)
                {
                    foreach (EventStory es in story.histoires)
                    {
                        // Compares the prefab GameObject's name, not EventStory.name.
                        if (es.gbEvent.name == eventname)
                        {

                            ifOneEventIsTrue += 1;
                        }
                    }
                }
            }            
        }
        if (ifOneEventIsTrue > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}

/// <summary>
/// An inspector-editable group of scripted events, looked up by EventManagerScript.
/// </summary>
[Serializable]
public class Story
{
    public string name;
    public EventStory[] histoires;
}

/// <summary>
/// Ties one prefab to the stage number at which EventGenerator spawns it.
/// </summary>
[Serializable]
public class EventStory
{
    public string name;
    public int etageNumero;
    public GameObject gbEvent;
}
