// Stand-in for the CameraFade script: no renderer; each fade is recorded and printed as a "log: CameraFade" line.
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Screen fades. Nothing is drawn: the last fade asked for is kept and printed.
/// </summary>
public static class CameraFade
{
	/// <summary>
	/// The colour of the last fade.
	/// </summary>
	public static Color FadeColor { get; private set; }

	/// <summary>
	/// True when the last fade was a fade-in (from the colour to the scene), false for a fade-out
	/// (from the scene to the colour).
	/// </summary>
	public static bool IsFadeIn { get; private set; }

	/// <summary>
	/// The duration of the last fade, in seconds.
	/// </summary>
	public static float FadeDuration { get; private set; }

	public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration)
	{
		FadeColor = newScreenOverlayColor;
		IsFadeIn = isFadeIn;
		FadeDuration = fadeDuration;
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "log: CameraFade fade {0} RGBA({1}, {2}, {3}, {4}) {5}s",
			isFadeIn ? "in from" : "out to", newScreenOverlayColor.r, newScreenOverlayColor.g, newScreenOverlayColor.b, newScreenOverlayColor.a, fadeDuration));
	}
}
