// Stand-in for NGUI's UISprite (NGUI UI library): a sprite widget; its colour and size are data, nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget {
}
