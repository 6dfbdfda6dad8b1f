/*
 * Converts screen height into canvas units using the ratio of screen width to reference width.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenSize
{
	public static float GetHeight(CanvasScaler canvasScaler)
	{
		float canvasScalerWidth = canvasScaler.referenceResolution.x;

		// For example, a 1080x1920 screen with reference width 720 gives a ratio of 1.5 and a
		// height of 1280.
		float match = Screen.width / canvasScalerWidth;
		return Screen.height / match;
	}
}
