using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class for managing control via UI.Image
/// </summary>
[AddComponentMenu("Infinity Code/Online Maps/Controls/UI Image")]
public class OnlineMapsUIImageControl : OnlineMapsControlBaseUI<Image>
{
    /// <summary>
    /// Gets the instance. Shortcut to OnlineMapsUIImage.instance.
    /// </summary>
    public new static OnlineMapsUIImageControl instance
    {
        get
        {
            return OnlineMapsControlBase.instance as OnlineMapsUIImageControl;
        }
    }

    public override void SetTexture(Texture2D texture)
    {
        base.SetTexture(texture);
        // Pivot Vector2.zero puts the sprite's origin at its bottom-left; the rect covers the
        // whole texture.
        image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
    }
}
