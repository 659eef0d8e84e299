/*
 * Serializable structure base; its virtual Initialize and Clear do nothing unless a subclass
 * overrides them.
 */
using System;

[Serializable]
public class StructureBaseData
{
    public StructureBaseData()
    {
    }

    //base methods
    public virtual void Initialize()
    {
    }
    public virtual void Clear()
    {
    }
}
