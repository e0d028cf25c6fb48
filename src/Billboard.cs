/*
 * Each frame, while a main camera exists, turns the object to face along that camera's forward
 * direction, flattened so it stays upright.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{

    private void Update()
    {
        if (Camera.main)
        {
            Vector3 lookDirection = Camera.main.transform.forward;
            lookDirection.y = 0;
            transform.rotation = Quaternion.LookRotation(lookDirection);
        }
    }
}
