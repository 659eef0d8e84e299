using UnityEngine;

/// <summary>
/// A museum exhibit of one collectable: its objects show once the collectable is donated.
/// </summary>
public class Collectable : MonoBehaviour
{
    [SerializeField]
    private string id = string.Empty;

    public string ID
    {
        get { return id; }
    }

    public void Toggle(bool donated)
    {
        foreach (Transform child in transform)
            child.gameObject.SetActive(donated);
    }
}
