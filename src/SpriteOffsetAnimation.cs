/*
 * Animates a sprite by cycling the renderer material's texture offset through frameOffsets,
 * wrapping to the first entry after the last. Awake applies the first offset and a random head
 * start; Update advances once the elapsed time passes frameLength divided by the number of
 * offsets, e.g. 0.5 s over 4 offsets is 0.125 s.
 */
using UnityEngine;

public class SpriteOffsetAnimation : MonoBehaviour
{
	public Vector2[] frameOffsets;

	[SerializeField] private float frameLength = 0.5f;

	private int frameOffsetIndex;
	private float animationTime = -1f;

	public void Awake()
	{
		GetComponent<Renderer>().material.mainTextureOffset = frameOffsets[frameOffsetIndex];
		animationTime = UnityEngine.Random.Range(0, 0.45f);
	}

	public void Update()
	{
		if (frameOffsets.Length > 0)
		{
			Animate(this.frameLength);
		}
	}

	public void NextFrame()
	{
		frameOffsetIndex++;
		if (frameOffsetIndex > frameOffsets.Length - 1)
		{
			frameOffsetIndex = 0;
		}

		GetComponent<Renderer>().material.mainTextureOffset = frameOffsets[frameOffsetIndex];
	}

	public void Animate(float length)
	{
		animationTime += Time.deltaTime;

		if (animationTime > length / frameOffsets.Length)
		{
			NextFrame();
			// A small random restart keeps several instances from switching frames in unison.
			animationTime = UnityEngine.Random.Range(0, 0.05f);
		}
	}
}
