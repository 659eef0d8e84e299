/*
 * Camera utilities. A viewport test reports whether a world point lies off screen, and a capture
 * renders the camera into a new RGB texture sized from the screen divided by a scale factor. The
 * capture temporarily redirects the camera target and the active render texture, then resets both
 * to null afterwards.
 */
using UnityEngine;

public static class CameraExtensions {
	public static bool isWorldPointOutsideScreen(this Camera camera, Vector3 position) {
		Vector3 onScreenPosition = camera.WorldToViewportPoint(position);
		// Left and bottom viewport borders allow a margin outside the screen
		const float MARGIN = 0.1f;
		return onScreenPosition.x < -MARGIN || 
			onScreenPosition.x > 1 || 
			onScreenPosition.y < -MARGIN || 
			onScreenPosition.y > 1;
	}
    public static Texture2D GetCameraImage(this Camera camera, int screenshotResolutionScale, int min) {
		float screenToCameraRatio = (float)Screen.width / Screen.height;
		int width = Mathf.Max(min, Mathf.CeilToInt(Screen.width / (float)screenshotResolutionScale));
		// Height is the scaled screen height, raised to min and then divided by the screen aspect.
		// Example: 1920x1080 at scale 2 gives width 960 and height ceil(540 / 1.777...) = 304.
		int height = Mathf.CeilToInt(Mathf.Max(min, Mathf.CeilToInt(Screen.height / (float)screenshotResolutionScale)) / screenToCameraRatio);
		
		Texture2D image = new Texture2D(width, height, TextureFormat.RGB24, false);
		image.filterMode = FilterMode.Bilinear;
		image.wrapMode = TextureWrapMode.Clamp;
		
		RenderTexture cameraRenderTexture = new RenderTexture(width, height, 24);
		
		camera.targetTexture = cameraRenderTexture;
		camera.Render();
		
		// ReadPixels copies from the active render texture, so this must be set after Render and
		// before the read; Apply then uploads the pixels.
		RenderTexture.active = cameraRenderTexture;
		image.ReadPixels(new Rect(0, 0, width, height), 0,0);
		image.Apply();
		
		// Target and active texture are cleared before release so neither still refers to the
		// destroyed texture.
		camera.targetTexture = null;
		RenderTexture.active = null;
		cameraRenderTexture.Release();
		Object.Destroy(cameraRenderTexture);
		
		return image;
	}
}
