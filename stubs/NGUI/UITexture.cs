// Stand-in for NGUI's UITexture (NGUI UI library): the texture shown, as data; nothing is drawn.
using UnityEngine;

public class UITexture : UIWidget {
	public Texture mainTexture;
}
