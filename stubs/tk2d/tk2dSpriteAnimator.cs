// Stand-in for the 2D Toolkit sprite animator component: clip and playing as plain state; any clip name is valid and no frames are drawn, so SetFrame changes nothing.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	/// <summary>The clip Play() plays: the inspector's default clip, or the last one named.</summary>
	public string clipName = "";
	public bool playing;

	public void Play()
	{
		playing = true;
	}

	public void Play(string name)
	{
		clipName = name;
		Play();
	}

	public void SetFrame(int currFrame)
	{
	}
}
