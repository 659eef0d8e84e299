using UnityEngine;

/// <summary>
/// World map marker of an NPC or of the player: the NPC's name (child "Name"), a quest mark
/// (child "Quest") when the NPC gives an active quest, and the player mark (child "Player").
/// Tapping a marker focuses the map on where that character really is.
/// </summary>
public class WorldMapButtonFloater : ButtonFloater
{
	private NPC npc;
	private UILabel nameLabel;

	public override void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition)
	{
		base.Initialize(_id, _type, _entity, _worldPosition);

		cachedTransforms.Add("Name", CachedTransform.FindChild("Name"));
		cachedTransforms.Add("Quest", CachedTransform.FindChild("Quest"));
		cachedTransforms.Add("Player", CachedTransform.FindChild("Player"));

		nameLabel = cachedTransforms["Name"].GetComponent<UILabel>();
	}

	public void SetNPC(NPC _npc)
	{
		npc = _npc;

		cachedTransforms["Player"].gameObject.SetActive(false);
		cachedTransforms["Name"].gameObject.SetActive(true);

		UpdateNPC();
	}

	/// <summary>
	/// Refreshes the name (the language may have changed) and the quest mark.
	/// </summary>
	public void UpdateNPC()
	{
		nameLabel.text = npc.LocalizedDisplayName;
		cachedTransforms["Quest"].gameObject.SetActive(Manager<QuestManager>.Instance.ActiveQuestTrees.Find(t => t.QuestGiver == npc.npcType) != null);
	}

	public void SetPlayer()
	{
		npc = null;

		cachedTransforms["Name"].gameObject.SetActive(false);
		cachedTransforms["Player"].gameObject.SetActive(true);

		UpdatePlayer();
	}

	/// <summary>
	/// The player never gives quests, so the player mark shows no quest mark.
	/// </summary>
	public void UpdatePlayer()
	{
		cachedTransforms["Quest"].gameObject.SetActive(false);
	}

	/// <summary>
	/// An NPC away from home is marked at the portal to its world; the tap shows that world.
	/// </summary>
	public override void Interact()
	{
		if (entity != null)
		{
			Manager<MenuManager>.Instance.WorldMapMenu.UpdateFocus(entity.CachedTransform.position, entity.World3D.World);
		}
	}
}
