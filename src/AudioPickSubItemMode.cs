/*
 * Enumeration of eight modes, with Disabled as the zero value and Random next.
 */
using UnityEngine;

public enum AudioPickSubItemMode{
    Disabled,
    Random,
    RandomNotSameTwice,
    Sequence,
    SequenceWithRandomStart,
    AllSimultaneously,
    TwoSimultaneously,
    StartLoopSequenceWithFirst
}
