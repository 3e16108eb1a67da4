/*
 * Three-value enumeration: Default is zero, then Weapon and Armor.
 */
using UnityEngine;

public enum TypeItem {
	Default, Weapon, Armor
}
