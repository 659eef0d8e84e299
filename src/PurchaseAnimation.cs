using UnityEngine;
using System.Collections;

/// <summary>
/// Flies the item just bought from its catalogue badge to the inventory button: the item's icon
/// swells where the badge shows it, flies over and shrinks into the button.
/// </summary>
public class PurchaseAnimation : AnimationObject
{
	#region Inspector Variables

	[SerializeField]
	protected string targetPath = "Anchor_TopLeft/InventoryButton";

	[SerializeField]
	protected Vector3 startScale = Vector3.one;

	[SerializeField]
	protected Vector3 endScale = new Vector3(0.5f, 0.5f, 1.0f);

	[SerializeField]
	protected float wobbleLerpTime = 0.35f;

	[SerializeField]
	protected float wobbleFactor = 1.4f;

	[SerializeField]
	protected float moveLerpSpeed = 10.0f;

	#endregion

	#region Variables

	protected Item item = null;
	protected AnimatedMesh animatedMesh = null;
	protected Vector3 startPosition = Vector3.zero;

	#endregion

	#region AnimationObject Overrides

	/// <summary>
	/// The badge's object is seen through the tab's drag camera, so its place is taken from that
	/// camera's view onto the animation camera.
	/// </summary>
	public void StartAnimation(Item item, Transform objectHolder, Camera dragCamera)
	{
		this.item = item;

		Vector3 viewportPoint = dragCamera.WorldToViewportPoint(objectHolder.position);
		startPosition = Manager<MenuManager>.Instance.AnimationObjects.AnimationCamera.ViewportToWorldPoint(viewportPoint);
		startPosition.z = 0.0f;

		animatedMesh = Manager<MenuManager>.Instance.AnimationObjects.AnimatedObjects.GetAnimation(AnimatedObjects.AnimationTypes.AnimatedMesh, startPosition) as AnimatedMesh;
		animatedMesh.CachedTransform.position = startPosition;
		animatedMesh.CachedTransform.localScale = Vector3.zero;

		item.CreateItemAppearence();
		item.UpdateMesh(animatedMesh.CachedTransforms["Object"].GetComponent<MeshFilter>());
		item.UpdateMaterials(animatedMesh.CachedTransforms["Object"].GetComponent<Renderer>());
		animatedMesh.CachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData, false);
		animatedMesh.UpdateLabel(string.Empty);

		StartAnimation();
	}

	public override IEnumerator HandleAnimation()
	{
		StartCoroutine(animatedMesh.Wobble(startScale * wobbleFactor, startScale, wobbleLerpTime));

		while (animatedMesh.IsPlaying)
		{
			yield return new WaitForSeconds(Time.deltaTime);
		}

		Vector3 targetPosition = Manager<MenuManager>.Instance.InGameMenu.CachedTransform.FindChild(targetPath).position;

		// A constant speed across the screen: 5 units at a speed of 10 take half a second.
		float duration = Vector2.Distance((Vector2)animatedMesh.CachedTransform.position, (Vector2)targetPosition) / moveLerpSpeed;

		StartCoroutine(animatedMesh.Move(targetPosition, duration, LerpTypes.Hermite));
		StartCoroutine(animatedMesh.Scale(endScale, duration, LerpTypes.Linear));

		while (animatedMesh.IsPlaying)
		{
			yield return new WaitForSeconds(Time.deltaTime);
		}

		Manager<AudioManager>.Instance.Play("xp-item-purchase-burst");

		animatedMesh.Clear();

		HandleComplete();
	}

	public override void Clear()
	{
		base.Clear();

		if (animatedMesh != null && animatedMesh.IsOccupied)
		{
			animatedMesh.Clear();
		}
	}

	#endregion
}
