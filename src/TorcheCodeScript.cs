/*
 * Data-only component holding an integer code and an on flag.
 */
using UnityEngine;

public class TorcheCodeScript : MonoBehaviour {
	public int code;
	public bool on;
}
