using UnityEngine;

/// <summary>
/// Button floater showing an interaction icon under its "IconHolder" child. The icon is a prefab
/// from Prefabs/UI/Objects/Icons/Interaction; its InteractionStates (if any) switches its look,
/// and its Animation (if any) plays while the button is shown.
/// </summary>
public class AnimatedButtonFloater : ButtonFloater
{
	#region Variables

	private InteractionStates interactionState;
	private Animation iconAnimation;

	#endregion

	#region Properties

	public InteractionStates InteractionState
	{
		get { return interactionState; }
	}

	#endregion

	#region FloaterObject

	public override void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition)
	{
		base.Initialize(_id, _type, _entity, _worldPosition);

		cachedTransforms.Add("IconHolder", CachedTransform.FindChild("IconHolder"));
	}

	public override void Enable()
	{
		base.Enable();

		if (iconAnimation != null)
		{
			iconAnimation.Play();
		}
	}

	public override void Disable()
	{
		base.Disable();

		// A hidden button starts in its normal look when it is shown again.
		if (interactionState != null)
		{
			interactionState.ResetState();
		}
	}

	#endregion

	#region AnimatedButtonFloater

	/// <summary>
	/// Puts a copy of the icon prefab under the icon holder, with its local transform reset.
	/// </summary>
	public void AddInteractionObject(Object interactionObject)
	{
		Transform newObject = ((GameObject)Instantiate(interactionObject)).transform;
		newObject.name = interactionObject.name;

		newObject.parent = cachedTransforms["IconHolder"];
		newObject.ResetLocal();

		interactionState = newObject.GetComponent<InteractionStates>();
		if (interactionState != null)
		{
			interactionState.InitializeBase();
		}

		iconAnimation = newObject.GetComponent<Animation>();
	}

	#endregion
}
