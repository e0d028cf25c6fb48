/*
 * Destroys its own GameObject on Awake, so it never persists into play.
 */
using UnityEngine;

public class EditorObj : MonoBehaviour
{
    void Awake() {
        Destroy (gameObject);
    }
}
