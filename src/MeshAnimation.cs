/*
 * Plays a flip-book by showing one child object at a time, skipping children named "shadow". Awake
 * collects the frames and gives each instance a random starting time so copies don't animate in
 * step; Update advances a frame once the elapsed time passes frameLength divided by the frame
 * count. Children's starting active states are left as set in the scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshAnimation : MonoBehaviour
{
	[SerializeField] private float frameLength = 0.5f;

	private int currentFrame;
	private float animationTime;
	private List<Transform> children = new List<Transform>();

	void Awake()
	{
		children = new List<Transform>();

		Transform myTransform = transform;
		for (int i = 0; i < myTransform.childCount; i++)
		{
			if (myTransform.GetChild(i).name != "shadow")
			{
				children.Add(myTransform.GetChild(i));
			}
		}

		// Random head start of up to 0.45 s so several instances don't switch frames together.
		animationTime = UnityEngine.Random.Range(0, 0.45f);
	}

	public void Update()
	{
		if (children.IsFilled())
		{
			Animate(this.frameLength);
		}
	}

	public void UpdateFrame()
	{
		children[currentFrame].gameObject.SetActive(false);

		currentFrame++;
		if (currentFrame > children.Count - 1)
		{
			currentFrame = 0;
		}

		children[currentFrame].gameObject.SetActive(true);
	}

	public void Animate(float length)
	{
		animationTime += Time.deltaTime;

		// Per-frame interval is the full cycle split evenly, e.g. 0.5 s over 5 children is 0.1 s.
		if (animationTime > length / children.Count)
		{
			UpdateFrame();
			// Restarting from a small random value instead of zero keeps instances drifting apart.
			animationTime = UnityEngine.Random.Range(0, 0.05f);
		}
	}
}
