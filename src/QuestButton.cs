/*
 * Quest indicator button. On first use it creates one quest-giver head per NPC, parented under
 * this button and hidden. UpdateQuest shows the head of the tree's quest giver, or hides
 * everything for a null tree. While enabled it sets the New, Complete and Updated markers from the
 * active quest, playing a sound with Complete and Updated. SelectQuest records the tree and quest
 * in QuestManager and opens the quest popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestButton : UIObject
{
	#region Variable(s)

	private QuestTree questTree;
	private Transform activeQuestHead;
	private Dictionary<NPC.NPCType, Transform> questHeads = new Dictionary<NPC.NPCType, Transform>();

	#endregion

	#region Properties

	public QuestTree QuestTree { get { return questTree; } }

	#endregion

	public override void InitializeBase()
	{
		// Cached Transforms
		base.InitializeBase();

		cachedTransforms.Add("New", CachedTransform.FindChild("New"));
		cachedTransforms.Add("Updated", CachedTransform.FindChild("Updated"));
		cachedTransforms.Add("Complete", CachedTransform.FindChild("Complete"));

		// Hide Indicators
		Hide();
	}

	#region Methods
	
	void InitializeQuestHeads()
	{
		foreach(NPC npc in Manager<GameManager>.Instance.NPCs.Values)
		{
			// Dictionary.Add throws on a duplicate key, so two NPCs with the same npcType would
			// fail here.
			questHeads.Add(npc.npcType, ((GameObject)GameObject.Instantiate(npc.QuestHeadPrefab)).transform);
			// The head's transform is captured before reparenting and reapplied afterwards,
			// because assigning Transform.parent keeps the world pose and so changes the local
			// values.
			OriginalTransform originalTransform = new OriginalTransform(questHeads[npc.npcType], true);
			questHeads[npc.npcType].parent = CachedTransform;
			originalTransform.RestoreLocal(questHeads[npc.npcType]);
			questHeads[npc.npcType].gameObject.SetActive(false);
		}
	}

	public void UpdateQuest(QuestTree _questTree)
	{
		if(questHeads.IsEmpty())
		{
			// Heads are created lazily on the first update. If there are no NPCs, this is retried
			// on every call.
			InitializeQuestHeads();
		}

		if(questTree != _questTree)
		{
			questTree = _questTree;

			if(questTree != null)
			{
				// Active Head Off
				if(activeQuestHead != null)
				{
					activeQuestHead.gameObject.SetActive(false);
				}

				// New Active Head
				activeQuestHead = questHeads[questTree.QuestGiver];
				activeQuestHead.gameObject.SetActive(true);

				//Show Head
				Enable();
			}
			else
			{
				//Turn Active Head Off
				if(activeQuestHead != null)
				{
					activeQuestHead.gameObject.SetActive(false);
					activeQuestHead = null;
				}

				// Hide Head
				Disable();
			}
		}

		// Markers are updated only while enabled, and are re-evaluated on every call even when the
		// tree is unchanged.
		if(Enabled)
		{
			if(questTree != null)
			{
				// Set New
				cachedTransforms["New"].gameObject.SetActive(questTree.ActiveQuest == null);

				// Set Complete
				if(questTree.ActiveQuest != null && questTree.ActiveQuest.ObjectiveComplete)
				{
					// Play Quest Complete Sound
					if(!cachedTransforms["Complete"].gameObject.activeSelf)
					{
						cachedTransforms["Complete"].gameObject.SetActive(true);
						Manager<AudioManager>.Instance.PlayDelayed("quest", "quest-complete");
					}
				}
				else
				{
					cachedTransforms["Complete"].gameObject.SetActive(false);
				}
				
				// Set Updated
				if(questTree.ActiveQuest != null && !questTree.ActiveQuest.ObjectiveComplete && questTree.ActiveQuest.ObjectiveUpdated)
				{
					// Play Quest Update Sound
					cachedTransforms["Updated"].gameObject.SetActive(true);
					Manager<AudioManager>.Instance.PlayDelayed("quest", "quest-update");
				}
				else
				{
					cachedTransforms["Updated"].gameObject.SetActive(false);
				}
			}
			else
			{
				Disable();
			}
		}
	}

	public void SelectQuest()
	{
		if(IsTouchOrMouseInteractionAllowed())
		{
			Manager<QuestManager>.Instance.LastRequestedTree = questTree;
			// Reads ActiveQuest from the current tree, so questTree is expected to be set when
			// this is called.
			Manager<QuestManager>.Instance.LastRequestedQuest = questTree.ActiveQuest;
			
			Manager<MenuManager>.Instance.Set<Popup>("QuestPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		}
	}

	#endregion
}
