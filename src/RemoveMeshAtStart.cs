/*
 * Hides this object's MeshRenderer on Start while leaving the object active.
 */
using UnityEngine;

public class RemoveMeshAtStart : MonoBehaviour
{
    void Start()
    {
       GetComponent<MeshRenderer>().enabled = false;
    }
}
