/*
 * Creates single-color textures and draws rectangles with them through the immediate-mode GUI.
 */
using UnityEngine;

public static class RectExtensions 
{
	public static Texture2D CreateColorTexture(this Color color)
	{
		var texture = new Texture2D(1, 1);
		texture.SetPixel(0, 0, color);
		// Apply pushes the pixel change to the GPU.
		texture.Apply();
		return texture;
	}
	
	public static void DrawTexture(this Rect rect, Texture2D tex)
	{
		// This replaces the shared box style's background, so later boxes drawn with the same skin
		// use this texture too.
		GUI.skin.box.normal.background = tex;
		GUI.Box(rect, GUIContent.none);
	}
}
