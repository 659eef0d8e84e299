using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools the interface animations (XP gains, purchases, progress). An animation of a type is
/// made from the prefab Prefabs/UI/Animations/&lt;type&gt; when no free one is left, and reused
/// once it completes.
/// </summary>
public class AnimationObjects : UIObject
{
	#region Enumerations

	public enum AnimationTypes
	{
		XP,
		XPAnimation,
		ResourceIndicatorAnimation,
		CatalogueAnimation,
		TodaysProgressAnimation
	}

	#endregion

	#region Inspector Variables

	[SerializeField]
	private Camera animationCamera = null;

	[SerializeField]
	private AnimatedObjects animatedObjects = null;

	#endregion

	#region Variables

	private List<AnimationObject> animations = new List<AnimationObject>();

	#endregion

	#region Properties

	/// <summary>
	/// The camera that draws the animations over the interface.
	/// </summary>
	public Camera AnimationCamera
	{
		get
		{
			return animationCamera;
		}
	}

	public AnimatedObjects AnimatedObjects
	{
		get
		{
			return animatedObjects;
		}
	}

	#endregion

	#region Public Methods

	public override void InitializeBase()
	{
		base.InitializeBase();

		animatedObjects.InitializeBase();
	}

	/// <summary>
	/// A free animation of the type, enabled and initialized; the caller starts it.
	/// </summary>
	public AnimationObject GetAnimation(AnimationTypes type)
	{
		AnimationObject animation = animations.Find(a => a.Type == type && a.IsFree);

		if(animation == null) {
			GameObject instance = (GameObject)Instantiate(Resources.Load(string.Format("Prefabs/UI/Animations/{0}", type)));
			instance.name = type.ToString();
			instance.transform.SetParent(CachedTransform, false);

			animation = instance.GetComponent<AnimationObject>();
			animation.InitializeBase();
			animations.Add(animation);
		}

		animation.Enable();
		animation.Initialize(type);

		return animation;
	}

	/// <summary>
	/// The running animations of the type, without the one asking.
	/// </summary>
	public List<AnimationObject> AnimationsActiveOfType(AnimationTypes type, AnimationObject exclude = null)
	{
		return animations.FindAll(a => a.Type == type && a.IsOccupied && a != exclude);
	}

	#endregion
}
