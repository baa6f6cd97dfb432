using UnityEngine;

/// <summary>
/// Holds no state, and its Start and Update are empty.
/// </summary>
public class ED_Business : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
