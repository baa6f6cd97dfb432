using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Automatically sets the text of the attached TextMesh GameObject to the defined value after looking it up in Language.cs
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class LocalizedTextMesh : MonoBehaviour
{
    public string keyValue;

    public void Awake()
    {
        LocalizeTextMesh(keyValue);
    }

    /// <summary>
    /// A null key logs an error and leaves the text unchanged; an empty key is still looked up.
    /// </summary>
    public void LocalizeTextMesh(string keyValue)
    {
        if (keyValue == null)
        {
            Debug.LogError("Please set the KeyValue that should be used for this TextMesh (" + name + ")");
            return;
        }

        TextMesh myTextMesh = base.gameObject.GetComponent<TextMesh>();

        myTextMesh.text = Language.Get(keyValue);

    }

}
