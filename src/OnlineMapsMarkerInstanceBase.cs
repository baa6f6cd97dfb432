using UnityEngine;

/// <summary>
/// Base class of Marker Instances.
/// </summary>
public abstract class OnlineMapsMarkerInstanceBase : MonoBehaviour
{
    /// <summary>
    /// Each instance keeps its marker through this property.
    /// </summary>
    public abstract OnlineMapsMarkerBase marker { get; set; }
}
