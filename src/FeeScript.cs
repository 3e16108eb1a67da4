/*
 * Plays a random fairy animation after a delay, records its name as "Fee" plus the one-based
 * index, and turns on gesture drawing.
 */
using UnityEngine;
using System.Collections;

public class FeeScript : MonoBehaviour
{
    public float delay;
    public AnimationClip[] animations;
    public string currentAnimFee;
    public GameObject coffre;

    IEnumerator Start()
    {
        int rand = Random.Range(0, animations.Length);
        GetComponent<Animation>().clip = animations[rand];
        // Example: clip index 0 gives "Fee1".
        currentAnimFee = ("Fee" + (rand+1));
        GameObject.Find("Gestures").GetComponent<InputManager>().drawingactivated = true;
        yield return new WaitForSeconds(delay);
        GetComponent<Animation>().Play();
    }
}
