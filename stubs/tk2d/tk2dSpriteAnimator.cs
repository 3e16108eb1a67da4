// Stand-in for the 2D Toolkit sprite animator component: clip, frame and playing as plain state; any clip name is valid and no frame advances.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	/// <summary>The clip Play() plays: the inspector's default clip, or the last one named.</summary>
	public string clipName = "";
	public int frame;
	public bool playing;

	public void Play()
	{
		frame = 0;
		playing = true;
	}

	public void Play(string name)
	{
		clipName = name;
		Play();
	}

	public void SetFrame(int currFrame)
	{
		frame = currFrame;
	}
}
