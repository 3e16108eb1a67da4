/*
 * Four-value enumeration: Default is zero, followed by Gold, Potion and Heart.
 */
using UnityEngine;

public enum RewardType {
	Default, Gold, Potion, Heart
}
