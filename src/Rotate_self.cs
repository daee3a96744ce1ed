/*
 * Spins the object about the Y axis at 40 degrees per second, wrapping past 360.
 */
using UnityEngine;

public class Rotate_self : MonoBehaviour
{
    float counter;
    void Start()
    {
        
    }

    void Update()
    {
        counter += Time.deltaTime * 40;
        if (counter > 360)
        {
            counter = 0;
        }
        transform.rotation = Quaternion.Euler(0, counter, 0);
    }
}
