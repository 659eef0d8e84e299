/*
 * Plough objectives require the rake item, with objectType set to Item.
 */
using UnityEngine;

[System.Serializable]
public class ObjectivePlough : Objective
{
    public override string GetRequiredObjectID()
    {
        objectType = Entity.Types.Item;
        return "RAKE";
    }
}
