using UnityEngine;

/// <summary>
/// Unity still calls these empty callbacks; Update runs every frame while enabled.
/// </summary>
public class TestScript : MonoBehaviour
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
