/*
 * Four-value enumeration: Default, Attaque and Defense, with Magie added as value three.
 */
using UnityEngine;

public enum BossAction {
	Default, Attaque, Defense, Magie
}
