// Stand-in for the FingerGestures input plug-in: the FingerGestures class, as far as scripts read it (its SwipeDirection enum).
public static class FingerGestures
{
	/// <summary>
	/// The main direction of a swipe.
	/// </summary>
	public enum SwipeDirection
	{
		Right,
		Left,
		Up,
		Down
	}
}
