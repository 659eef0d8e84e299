using UnityEngine;

/// <summary>
/// One tile of farm land: ploughed or not, and the crop growing on it.
/// </summary>
public class FarmData
{
    private bool ploughed;
    private Plant crop;

    public bool Ploughed
    {
        get { return ploughed; }
        set { ploughed = value; }
    }

    public Plant Crop
    {
        get { return crop; }
        set { crop = value; }
    }

    /// <summary>
    /// Free for a new seed: ploughed and without a crop.
    /// </summary>
    public bool IsFarmable
    {
        get { return ploughed && crop == null; }
    }

    /// <summary>
    /// A tile a crop stands on counts as ploughed; the crop itself is let go.
    /// </summary>
    public void Reset()
    {
        ploughed = true;
        crop = null;
    }

    /// <summary>
    /// Plants the crop on tile x, z of the outdoor world.
    /// </summary>
    public void CreateCrop(string plantID, int x, int z)
    {
        Reset();
        crop = Manager<GameManager>.Instance.PlantSystem.CreateObject(plantID, x, z, 0);
    }
}
