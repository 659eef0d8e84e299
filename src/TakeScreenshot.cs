/*
 * Saves screenshots named by frame number, either when the 0 key is released or on every frame
 * when single-shot mode is off.
 */
using System.IO;
using UnityEngine;

public class TakeScreenshot : MonoBehaviour
{
	public int screenshotResolutionScale = 1;
	public bool singleScreenshot = true;

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Alpha0))
		{
			CaptureScreen();
		}

		if (!singleScreenshot)
		{
			CaptureScreen();
		}
	}

	private void CaptureScreen()
	{
		string screenshotName = string.Format("screenshot_{0}.png", Time.frameCount);
		// The name is checked as a relative path, and an existing file with that frame number is
		// not overwritten.
		if (!File.Exists(screenshotName))
		{
			Application.CaptureScreenshot(screenshotName, screenshotResolutionScale);
		}
	}
}
