using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A spinner shown while something loads; it spins and shows only while isEnabled is set.
/// </summary>
public class ED_LoadingSpinAnim : MonoBehaviour
{
    public float Speed = -360f;
    public bool isEnabled = true;

    void Update()
    {
        var image = GetComponent<Image>();
        if (image != null)
            image.enabled = isEnabled;
        if (isEnabled)
            transform.Rotate(new Vector3(0, 0, Speed * Time.deltaTime));
    }
}
