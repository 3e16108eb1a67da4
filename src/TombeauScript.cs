/*
 * Tomb state, an opened flag and rewards, read by TombeauEventScript.
 */
using UnityEngine;

public class TombeauScript : MonoBehaviour {
	public bool tombeauOpened;
	public Reward[] rewards;
}
