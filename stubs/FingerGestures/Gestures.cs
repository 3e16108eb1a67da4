// Stand-in for the FingerGestures input plug-in: the gestures its recognisers send as messages (OnTap, OnLongPress, OnSwipe, OnDrag).
using UnityEngine;

/// <summary>
/// What every gesture carries: the object under the finger (null when none) and the screen
/// position. The host fills these and sends the gesture as a message.
/// </summary>
public class Gesture
{
	public GameObject Selection;
	public Vector2 Position;
}

public class TapGesture : Gesture
{
}

public class LongPressGesture : Gesture
{
}

public class SwipeGesture : Gesture
{
	public FingerGestures.SwipeDirection Direction;
	public float Velocity;
}

public class DragGesture : Gesture
{
}
