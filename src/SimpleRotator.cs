/*
 * Rocks the object about its z axis at 14 degrees per second, turning back once it passes about 20
 * degrees either side of zero.
 */
using UnityEngine;

public class SimpleRotator : MonoBehaviour
{
    bool clockwise = false;

    // Update is called once per frame
    void Update()
    {
        if (!clockwise) {

            // eulerAngles.z is reported in 0 to 360, so a value such as 21 means the positive
            // swing has gone past 20.
            if (transform.eulerAngles.z > 20 && transform.eulerAngles.z < 300)
            {
                clockwise = true;
            }
            
            transform.Rotate(Vector3.forward * Time.deltaTime * 14f);
            
        } else {
            // Going back, the angle wraps from 0 to 359. It flips once it drops below 340, for
            // example at 339.
            if (transform.eulerAngles.z < -20 || (transform.eulerAngles.z < 340 && transform.eulerAngles.z > 30))
            {
                clockwise = false;
            }
            
            transform.Rotate(-Vector3.forward * Time.deltaTime * 14f);
        }

        
        
    }
}
