/*
 * Marks the event finished at once, then plays one random hero line after 0.1 seconds.
 */
using UnityEngine;
using System.Collections;

public class MultiDoorsEvent : MonoBehaviour {

    public IEnumerator Start()
    {
        GlobalManagerScript.gm.eManager.eventIsFinished = true;
        yield return new WaitForSeconds(0.1f);
        DialogueManager.dm.RandomDial("Event", "MultiDoors", "txt", "Hero", 1, false, 4);
    }

}
