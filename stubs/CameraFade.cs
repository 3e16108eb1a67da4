// Stand-in for the CameraFade script: no renderer; each fade is printed as a "log: CameraFade" line.
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Screen fades. Nothing is drawn: each fade asked for is printed.
/// </summary>
public static class CameraFade
{
	public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration)
	{
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "log: CameraFade fade {0} RGBA({1}, {2}, {3}, {4}) {5}s",
			isFadeIn ? "in from" : "out to", newScreenOverlayColor.r, newScreenOverlayColor.g, newScreenOverlayColor.b, newScreenOverlayColor.a, fadeDuration));
	}
}
