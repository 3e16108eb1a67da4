/*
 * Enumeration of three action values, with Default as zero, then Attaque and Defense.
 */
using UnityEngine;

public enum Actions{
	Default, Attaque, Defense
}
