/*
 * Seven-member enumeration, with Nothing as the zero value and Story last.
 */
using UnityEngine;

public enum Evenements{
	Nothing, Combat, Bonus, Malus, Choice, Enigme, Story
}
