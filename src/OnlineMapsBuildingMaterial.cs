using UnityEngine;

/// <summary>
/// Building material
/// </summary>
[System.Serializable]
public class OnlineMapsBuildingMaterial
{
    /// <summary> Wall material </summary>
    public Material wall;

    /// <summary> Roof material </summary>
    public Material roof;

    /// <summary> UV scale </summary>
    public Vector2 scale = Vector2.one;
}
