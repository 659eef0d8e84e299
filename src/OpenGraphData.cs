using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using I2.Loc;

/// <summary>
/// Holds one shareable social-feed entry; InternalName is the key used to match it against entries
/// and game entities.
/// </summary>
[System.Serializable]
public class OpenGraphData
{
    [SerializeField] private string nodeId;             // "Id" serialized.
    [SerializeField] private string title;              // "Title" stringkey serialized.
    [SerializeField] private string internalName;       // "InternalName" string serialized.
    [SerializeField] private OpenGraph.GraphObject type;       // "OpenGraph.GraphObject" enum serialized.
    [SerializeField] private string description;        // "Description" stringkey serialized.
    [SerializeField] private string imageUrl;           // "ImageUrl" url string serialized.

    public OpenGraphData() { }

    public OpenGraphData (OpenGraph.GraphObject type, string title, string internalName, string description, string imageUrl, string nodeId)
    {
        // Symbols are stripped before comparison so that ValidateUpdate, which strips the entity's
        // description the same way, compares like with like.
        description = NGUIText.StripSymbols(description);

		// Only bare names are prefixed, so a URL that already contains the base is stored
		// unchanged and passing a stored URL back in never doubles the prefix.
		if (imageUrl != null && !imageUrl.Contains("https://images.example/CP/OG"))
		{
			imageUrl = string.Format("{0}/{1}/{2}", "https://images.example/CP/OG", type.ToString(), imageUrl);
		}

        if (type == OpenGraph.GraphObject.Uncategorized)
        { Debug.LogWarning(string.Format("Warning object {0} ({1}) with node {2} has NO category!", title, internalName, nodeId)); }

        this.type = type;
        this.title = title;
        this.internalName = internalName;
        this.description = description;
        this.imageUrl = imageUrl;

        // Deserialize JSON for returning NodeId
        var node = Json.Deserialize(nodeId);
            
        // Parse the AWS server node that returns the object node id
        var dict = node as Dictionary<string, object>;
        // If nodeId parses to a JSON object, only its "id" entry is kept, and nodeId stays null
        // when that key is missing; any other input, including a plain id string, is stored as
        // given.
        object nid;
               
        // Grab the ID from either a Dictionary object if we HAVEN'T got a object ID stored or a string if we DID HAVE a object id
        if (dict != null)
            { if (dict.TryGetValue("id", out nid)) { this.nodeId = (string)nid; } }
        else
            { this.nodeId = nodeId; }
    }

    public string NodeId { get { return nodeId; } set { nodeId = value; } }
    public string Title { get { return title; } set { title = value; } }
    public string InternalName { get { return internalName; } set { internalName = value; } }
    public string Description { get { return description; } set { description = value; } }
    public string ImageUrl { get { return imageUrl; } set { imageUrl = value; } }
    public OpenGraph.GraphObject Type { get { return type; } set { type = value; } }

    /// <summary>
    /// Matches on InternalName only; title, description and image are ignored.
    /// </summary>
    public bool IsFound(OpenGraphData ogData)
    {
        if (this.internalName == ogData.InternalName) return true;
        return false;
    }

    /// <summary>
    /// Items match only when they are collectable fish, bugs or shells, or garbage; NPCs and
    /// structures match by ID, and any other entity never matches.
    /// </summary>
    public bool IsFound(Entity entity)
    {
        if (entity is Item)
        {
            OpenGraph.GraphObject objType = OpenGraph.GraphObject.Uncategorized;
            Item item = (Item)entity;

            // Tile is an Item, determine if the item is a fish, bug, shell, garbage, etc.
			if (item.Data.SelectedStage.InformationData.Category == ItemInformationData.Categories.Collectable)
			{
				// Collectable types not listed here leave the item uncategorized, so it is never
				// matched.
				switch(item.Data.SelectedStage.InformationData.CollectableData.CollectableType)
				{
					case ItemCollectableData.CollectableTypes.Fish:
						objType = OpenGraph.GraphObject.Fish;
						break;
					case ItemCollectableData.CollectableTypes.Bug:
						objType = OpenGraph.GraphObject.Bug;
						break;
					case ItemCollectableData.CollectableTypes.Shell:
						objType = OpenGraph.GraphObject.Shell;
						break;	
				}
			}
			else if (item.Data.SelectedStage.InformationData.Category == ItemInformationData.Categories.Garbage)
			{
				objType = OpenGraph.GraphObject.Garbage;
			}

            // Do not re-find/add uncategorized objects
            if (objType == OpenGraph.GraphObject.Uncategorized)
                return false;

            // Tile is a Fish, Bug, Shell, or Garbage.
            return (internalName == item.ID);
        }

        // Tile is an NPC entity
        if (entity is NPC)
        {
            var npcOG = entity as NPC;
            return (this.internalName == npcOG.ID);
        }

        // Tile is a structure (i.e. smeltery,  knitting machine).
        if (entity is Structure)
        {
            var additionalsOG = entity as Structure;
            return (this.internalName == additionalsOG.ID);
        }

        return false;
    }

    /// <summary>
    /// True when the stored entry still agrees with ogData; null and empty descriptions count as
    /// equal, but the image URL is compared exactly.
    /// </summary>
    public bool ValidateUpdate(OpenGraphData ogData)
    {
        if (this.internalName == ogData.InternalName && (this.description ?? "") == (ogData.Description ?? "") && this.imageUrl == ogData.ImageUrl)
            return true;

        return false;
    }

    /// <summary>
    /// Determines whether the specified entity has any data that needs to be updated.
    /// </summary>
    /// <returns><c>true</c> if the specified entity is updated; otherwise, <c>false</c>.</returns>
    /// <param name="entity">Entity.</param>
    public bool ValidateUpdate(Entity entity)
    {
        if (entity is Item)
        {
            OpenGraph.GraphObject objType = OpenGraph.GraphObject.Uncategorized;
            Item item = (Item)entity;

            // Tile is an Item, determine if the item is a fish, bug, shell, garbage, etc.
            if (item.Data.SelectedStage.InformationData.Category == ItemInformationData.Categories.Collectable)
            {
                switch(item.Data.SelectedStage.InformationData.CollectableData.CollectableType)
                {
                    case ItemCollectableData.CollectableTypes.Fish:
                        objType = OpenGraph.GraphObject.Fish;
                        break;
                    case ItemCollectableData.CollectableTypes.Bug:
                        objType = OpenGraph.GraphObject.Bug;
                        break;
                    case ItemCollectableData.CollectableTypes.Shell:
                        objType = OpenGraph.GraphObject.Shell;
                        break;  
                }
            }
            else if (item.Data.SelectedStage.InformationData.Category == ItemInformationData.Categories.Garbage)
            {
                objType = OpenGraph.GraphObject.Garbage;
            }

            // Do not re-find/add uncategorized objects
            if (objType == OpenGraph.GraphObject.Uncategorized)
                return false;

            // Returns whether this opengraph is updated or not for the given entity.
            return internalName == item.ID && title == item.LocalizedDisplayName && (description ?? "") == (NGUIText.StripSymbols(item.LocalizedDescription) ?? "");
        }

        // Tile is an NPC entity
        if (entity is NPC)
        {
            var npcOG = entity as NPC;
            // NPCs and structures are compared by ID and title only, because their description is
            // not checked.
            return this.internalName == npcOG.ID && title == npcOG.LocalizedDisplayName;
        }

        // Tile is a structure (i.e. smeltery,  knitting machine).
        if (entity is Structure)
        {
            var additionalsOG = entity as Structure;
            return this.internalName == additionalsOG.ID && title == additionalsOG.LocalizedDisplayName;
        }

        return false;
    }
}
