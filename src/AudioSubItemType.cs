/*
 * Two-value enumeration that separates Clip, the zero value, from Item.
 */
using UnityEngine;

public enum AudioSubItemType{
    Clip,
    Item
}
