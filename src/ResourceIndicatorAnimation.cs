/*
 * Borrows an animated mesh from the menu's pool, dresses it as the harvested item at a point above
 * the player, then moves it in two phases: a pop upward using Berp lerps, a pause, and a flight to
 * the inventory button. StartAnimation(Item) must run first, because HandleAnimation uses the
 * animatedMesh and playerPosition it sets. When the flight ends, the mesh is cleared and
 * HandleComplete is called. Clear also frees the mesh if it is still occupied.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Shows a harvested resource popping up above the player and flying into the inventory button,
/// where the resource is stored.
/// </summary>
public class ResourceIndicatorAnimation : AnimationObject
{
	#region Inspector Variables

	[SerializeField]
	protected string targetPath = "Anchor_TopLeft/InventoryButton";

	[SerializeField]
	protected Vector3 verticalOffset = new Vector3(0.0f, 1.0f, 0.0f);

	[SerializeField]
	protected Vector3 popOffset = new Vector3(0.0f, 1.0f, 0.0f);

	[SerializeField]
	protected Vector3 startScale = Vector3.one;

	[SerializeField]
	protected Vector3 endScale = new Vector3(0.5f, 0.5f, 1.0f);

	[SerializeField]
	protected float popLerpTime = 0.35f;

	[SerializeField]
	protected float waitTimeAfterPop = 0.3f;

	[SerializeField]
	protected float moveLerpSpeed = 10.0f;

	#endregion

	#region Variables

	protected AnimatedMesh animatedMesh = null;
	protected Vector3 playerPosition = Vector3.zero;

	#endregion

	#region AnimationObject Overrides

	public void StartAnimation(Item resource)
	{
		playerPosition = Manager<GameManager>.Instance.Player.CachedTransform.position + verticalOffset;

		animatedMesh = Manager<MenuManager>.Instance.AnimationObjects.AnimatedObjects.GetAnimation(AnimatedObjects.AnimationTypes.AnimatedMesh, playerPosition) as AnimatedMesh;

		resource.CreateItemAppearence();
		resource.UpdateMesh(animatedMesh.CachedTransforms["Object"].GetComponent<MeshFilter>());
		resource.UpdateMaterials(animatedMesh.CachedTransforms["Object"].GetComponent<Renderer>());
		animatedMesh.CachedTransforms["Object"].SetLocal(resource.CurrentStage.InventoryData.TransformData.TransformData, false);
		animatedMesh.UpdateLabel(string.Empty);

		StartAnimation();
	}

	public override IEnumerator HandleAnimation()
	{
		StartCoroutine(animatedMesh.Scale(startScale, popLerpTime, LerpTypes.Berp));
		StartCoroutine(animatedMesh.Move(animatedMesh.GetPosition(playerPosition + popOffset), popLerpTime, LerpTypes.Berp));

		// Polls once a frame until the mesh reports it has stopped playing, so the pause starts
		// only after the pop's move and scale are done.
		while (animatedMesh.IsPlaying)
		{
			yield return new WaitForSeconds(Time.deltaTime);
		}

		yield return new WaitForSeconds(waitTimeAfterPop);

		Vector3 targetPosition = Manager<MenuManager>.Instance.InGameMenu.CachedTransform.FindChild(targetPath).position;
		// Only x and y count toward the distance, so the flight keeps a constant speed on screen.
		// For example, 5 units at a moveLerpSpeed of 10 gives a 0.5 second flight.
		float duration = Vector2.Distance((Vector2)animatedMesh.CachedTransform.position, (Vector2)targetPosition) / moveLerpSpeed;

		StartCoroutine(animatedMesh.Move(targetPosition, duration, LerpTypes.Hermite));
		StartCoroutine(animatedMesh.Scale(endScale, duration, LerpTypes.Linear));

		while (animatedMesh.IsPlaying)
		{
			yield return new WaitForSeconds(Time.deltaTime);
		}

		animatedMesh.Clear();

		HandleComplete();
	}

	public override void Clear()
	{
		base.Clear();

		// The mesh is released only if it is still held, so clearing after the animation has
		// finished does not clear it a second time.
		if (animatedMesh != null && animatedMesh.IsOccupied)
		{
			animatedMesh.Clear();
		}
	}

	#endregion
}
