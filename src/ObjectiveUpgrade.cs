/*
 * Matches the structure to upgrade by entity ID. Activate looks up the structure with this ID and
 * keeps a copy of its current-stage preview as requiredGameObject, placed under the preview's own
 * parent; Deactivate destroys that copy. The required object is the structure ID, with objectType
 * set to Structure.
 */
using UnityEngine;

[System.Serializable]
public class ObjectiveUpgrade : Objective
{
    public override bool IsMatch(Entity entity)
    {
        return entity.ID == id;
    }

    public override void Activate(bool fromData = false)
    {
        Transform structurePreview = Manager<GameManager>.Instance.StructureSystem.Objects.Find(o => o.ID == id).CurrentStage.StructurePreview;

        if(structurePreview != null)
        {
            // Uses a copy of the structure's preview, hidden until it is needed.
            requiredGameObject = Object.Instantiate(structurePreview, structurePreview.parent);
            requiredGameObject.gameObject.SetActive(false);
        }

        base.Activate(fromData);
    }

    public override void Deactivate()
    {
        // Destroys the copy of the structure's preview.
        if(requiredGameObject != null)
            Object.DestroyImmediate(requiredGameObject.gameObject);

        base.Deactivate();
    }

    public override string GetRequiredObjectID()
    {
        objectType = Entity.Types.Structure;
        return id;
    }
}
