using UnityEngine;

public class RotateSky : MonoBehaviour
{

	public float RotationSpeed = 1.2f;

	// Update is called once per frame
	void Update ()
	{
		// Driven by absolute time, so rotation is a fixed function of play time rather than
		// accumulated.
		RenderSettings.skybox.SetFloat ("_Rotation", Time.time * RotationSpeed);
	}

}
