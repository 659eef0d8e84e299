/*
 * Serializable position, Euler rotation and scale, with a copy constructor and a reset; the copy
 * constructor copies three Vector3 structs, so the copy changes independently of its source.
 */
using UnityEngine;

[System.Serializable]
public class TransformData {
    [SerializeField] Vector3 position = Vector3.zero;
    [SerializeField] Vector3 eulerAngles = Vector3.zero;
    [SerializeField] Vector3 scale = Vector3.one;

    public TransformData() { }

    public TransformData(TransformData originalData) {
        Position = originalData.Position;
        EulerAngles = originalData.EulerAngles;
        Scale = originalData.Scale;
    }

    public Vector3 Position {
        get {
            return position;
        }

        set {
            position = value;
        }
    }

    public Vector3 EulerAngles {
        get {
            return eulerAngles;
        }

        set {
            eulerAngles = value;
        }
    }

    public Vector3 Scale {
        get {
            return scale;
        }

        set {
            scale = value;
        }
    }

    public void Clear() {
        position = Vector3.zero;
        eulerAngles = Vector3.zero;
        // Scale is reset to zero as well, not to its field default of one.
        scale = Vector3.zero;
    }
}
