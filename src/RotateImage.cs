/*
 * Spins the Image on the same object every frame; RotX, RotY and RotZ are in degrees per second
 * because each is scaled by Time.deltaTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotateImage : MonoBehaviour
{
    public Image imgUI;
    public float RotX;
    public float RotY;
    public float RotZ;

    void Start()
    {
        imgUI = this.gameObject.GetComponent<Image>();
    }

    void Update()
    {
        imgUI.rectTransform.Rotate(RotX * Time.deltaTime, RotY * Time.deltaTime, RotZ * Time.deltaTime);
    }
}
