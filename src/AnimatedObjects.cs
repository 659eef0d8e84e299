using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools the small animated pieces the interface animations move around (the flying XP icon). A
/// piece of a type is made from the prefab Prefabs/UI/Animations/&lt;type&gt; when no free one is
/// left.
/// </summary>
public class AnimatedObjects : UIObject
{
	#region Enumerations

	public enum AnimationTypes
	{
		AnimatedMesh
	}

	#endregion

	#region Variables

	private List<AnimatedObject> objects = new List<AnimatedObject>();

	#endregion

	#region Public Methods

	/// <summary>
	/// A free piece of the type, initialized (and so occupied) at the world position.
	/// </summary>
	public AnimatedObject GetAnimation(AnimationTypes type, Vector3 startPosition)
	{
		AnimatedObject animatedObject = objects.Find(o => o.Type == type && o.IsFree);

		if(animatedObject == null) {
			GameObject instance = (GameObject)Instantiate(Resources.Load(string.Format("Prefabs/UI/Animations/{0}", type)));
			instance.name = type.ToString();
			instance.transform.SetParent(CachedTransform, false);

			animatedObject = instance.GetComponent<AnimatedObject>();
			animatedObject.InitializeBase();
			objects.Add(animatedObject);
		}

		animatedObject.Initialize(type, startPosition);

		return animatedObject;
	}

	#endregion
}
