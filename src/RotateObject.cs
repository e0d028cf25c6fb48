/*
 * Spins the object each frame at rotX, rotY and rotZ times 25.5 degrees per second; for example,
 * rotY 10 gives 255 degrees per second.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
	[Range (-360, 360)]
	public float rotX;
	[Range (-360, 360)]
	public float rotY;
	[Range (-360, 360)]
	public float rotZ;
	

	// Update is called once per frame
	void Update ()
	{
		transform.Rotate (rotX * 25.5f * Time.deltaTime , rotY * 25.5f * Time.deltaTime, rotZ * 25.5f * Time.deltaTime);
	}

}
