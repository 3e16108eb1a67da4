/*
 * Same four members as BossAction, in the same order, but as a separate type.
 */
using UnityEngine;

public enum DragonAction {
	Default, Attaque, Defense, Magie
}
