/*
 * Describes one edge where two ground types meet: the transition shape, its rotation, the ground
 * on this side and the ground on the other side. Whether the edge can be shoveled is worked out
 * once, in the constructor, and the text form names the parts through the world system.
 */
using UnityEngine;

public class GroundTransition
{
    public WorldData.TransitionType Type;
    public WorldData.TransitionRotation Rotation;
    public WorldData.GroundType MyGroundType;
    public WorldData.GroundType OtherGroundType;
    public bool IsShovable = true;

    public GroundTransition (WorldData.TransitionType _type, WorldData.TransitionRotation _rotation, WorldData.GroundType _myGroundType, WorldData.GroundType _otherGroundType)
    {
        Type = _type;
        Rotation = _rotation;
        MyGroundType = _myGroundType;
        OtherGroundType = _otherGroundType;
        // The edge can be shoveled only if neither side is STONE. This replaces the field's
        // default of true.
        IsShovable = _myGroundType != WorldData.GroundType.STONE && _otherGroundType != WorldData.GroundType.STONE;
    }

    public override string ToString()
    {
        // Builds the name in a fixed order, with underscores between parts: this side's ground,
        // the other ground, the transition type, then the rotation.
        return Manager<GameManager>.Instance.WorldSystem.GetGroundTypeName(MyGroundType) + "_" + Manager<GameManager>.Instance.WorldSystem.GetGroundTypeName(OtherGroundType) + "_" + Manager<GameManager>.Instance.WorldSystem.GetTransitionTypeName(Type) + "_" + Manager<GameManager>.Instance.WorldSystem.GetTransitionRotationName(Rotation);
    }
}
