/*
 * Once the base floater is initialized, sets the banner's Title label to the entity structure's
 * localized display name.
 */
using UnityEngine;

public class NameBannerFloater : FloaterObject {
	public override void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition) {
		base.Initialize(_id, _type, _entity, _worldPosition);
		
		CachedTransform.FindChild("BannerHolder/Title").GetComponent<UILabel>().text = this.entity.Structure.LocalizedDisplayName;
	}
}
