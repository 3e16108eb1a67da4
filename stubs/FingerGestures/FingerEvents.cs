// Stand-in for the FingerGestures input plug-in: the finger events it sends as messages (OnFingerDown, OnFingerUp, OnFingerHover).
using UnityEngine;

/// <summary>
/// What every finger event carries: the object under the finger (null when none) and the screen
/// position. The host fills these and sends the event as a message.
/// </summary>
public class FingerEvent
{
	public GameObject Selection;
	public Vector2 Position;
}

public class FingerDownEvent : FingerEvent
{
}

public class FingerUpEvent : FingerEvent
{
}

public enum FingerHoverPhase
{
	Enter,
	Exit
}

public class FingerHoverEvent : FingerEvent
{
	public FingerHoverPhase Phase;
}
