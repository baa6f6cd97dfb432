/*
 * Draws a map marker as a sprite on its own GameObject. Create adds a SpriteRenderer and this
 * component, builds the sprite from the marker's texture or the map's default texture, and
 * subscribes to the marker's OnInitComplete so the sprite is rebuilt when that event fires.
 * Dispose destroys the object and removes the subscription. Each frame the object turns toward the
 * active camera of the 3D control and then has its rotation about the vertical axis set to zero.
 */
using UnityEngine;

/// <summary>
/// Plugin instance that draws a marker from a billboard with ignoring the rotation of the map.
/// </summary>
[AddComponentMenu("")]
public class OnlineMapsMarkerBillboard : OnlineMapsMarkerInstanceBase
{
    [SerializeField]
    private OnlineMapsMarker _marker;
    public bool used;

    public override OnlineMapsMarkerBase marker
    {
        get
        {
            return _marker;
        }
        set
        {
            // The cast uses as, so a marker that is not an OnlineMapsMarker is stored as null.
            _marker = value as OnlineMapsMarker;
        }
    }

    /// <summary>
    /// Creates a new instance for the marker.
    /// </summary>
    /// <param name="marker">Marker</param>
    /// <returns>Manager-instance for drawing a marker</returns>
    public static OnlineMapsMarkerBillboard Create(OnlineMapsMarker marker)
    {
        GameObject markerGameObject = new GameObject("Marker");
        SpriteRenderer spriteRenderer = markerGameObject.AddComponent<SpriteRenderer>();
        OnlineMapsMarkerBillboard instance = markerGameObject.AddComponent<OnlineMapsMarkerBillboard>();

        instance.marker = marker;

        marker.OnInitComplete += instance.OnInitComplete;

        Texture2D tex = marker.texture;

        if (marker.texture == null) tex = OnlineMaps.instance.defaultMarkerTexture;
        if (tex != null)
        {
            // The pivot at bottom centre makes the sprite stand on the marker's point, and flipX
            // mirrors it horizontally.
            spriteRenderer.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0));
            spriteRenderer.flipX = true;
        }

        return instance;
    }

    public void Dispose()
    {
        if (gameObject != null) OnlineMapsUtils.DestroyImmediate(gameObject);

        // The handler is removed while the marker is still assigned, because marker is cleared on
        // the next line.
        if (marker != null) marker.OnInitComplete -= OnInitComplete;

        marker = null;
    }

    private void OnInitComplete(OnlineMapsMarkerBase markerBase)
    {
        OnlineMapsMarker _marker = markerBase as OnlineMapsMarker;
        Texture2D tex = _marker.texture;
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

        if (_marker.texture == null) tex = OnlineMaps.instance.defaultMarkerTexture;
        if (tex != null)
        {
            // Uses the same pivot and flip as Create, so a rebuilt sprite sits exactly where the
            // first one did.
            spriteRenderer.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0));
            spriteRenderer.flipX = true;
        }
    }

    private void Start()
    {
        // Update is run once here so the billboard is oriented correctly before its first rendered
        // frame.
        gameObject.AddComponent<BoxCollider>();
        Update();
    }

    private void Update()
    {
        transform.LookAt(OnlineMapsControlBase3D.instance.activeCamera.transform.position);
        Vector3 euler = transform.rotation.eulerAngles;
        // Clearing the Y angle keeps only the tilt toward the camera, so the billboard never turns
        // about the vertical axis.
        euler.y = 0;
        transform.rotation = Quaternion.Euler(euler);
    }
}
