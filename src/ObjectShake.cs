using UnityEngine;
using System.Collections;

public class ObjectShake : MonoBehaviour
{
	public float shake_decay = 0.002f;
	public float shake_intensity = 0.3f;
	Vector3 originPosition;
	Quaternion originRotation;
	Vector3 shakeOffset;
	public bool isCamera;
	public bool AlwaysShake;

	private float temp_shake_intensity = 0;
	private float originalShakeIntensity;
	private bool originalAlwaysShake;

	

	void Awake()
	{
		originalShakeIntensity = shake_intensity;
		originalAlwaysShake = AlwaysShake;
	}

	void OnCollisionEnter (Collision collision)
	{
	}


	void Update()
	{

		if(temp_shake_intensity > 0)
		{
			if(!isCamera)
			{
				// Non-camera objects also jitter rotation by up to a fifth of the intensity per
				// component.
				transform.localPosition = originPosition + Random.insideUnitSphere * temp_shake_intensity;
				transform.rotation = new Quaternion(
					originRotation.x + Random.Range(-temp_shake_intensity, temp_shake_intensity)*.2f,
					originRotation.y + Random.Range(-temp_shake_intensity, temp_shake_intensity)*.2f,
					originRotation.z + Random.Range(-temp_shake_intensity, temp_shake_intensity)*.2f,
					originRotation.w + Random.Range(-temp_shake_intensity, temp_shake_intensity)*.2f);
			}

			shakeOffset = Random.insideUnitSphere * temp_shake_intensity;
			transform.localPosition = originPosition + shakeOffset;
			// Intensity falls by shake_decay per frame, so 0.3 with 0.002 settles after 150
			// frames.
			temp_shake_intensity -= shake_decay;
			// A finished shake puts the object back at its origin.
			if (temp_shake_intensity <= 0)
			{
				transform.localPosition = originPosition;
				shakeOffset = Vector3.zero;
				if (!isCamera)
				{
					transform.rotation = originRotation;
				}
			}
		}
			
		// Restarting every frame keeps the shake at full strength while this is set.
		if (AlwaysShake)
		{
			Shake (0f, shake_intensity);
		}
	}

	public void Shake(float time, float intensity){
		// Ignored while paused so the origin is not captured mid-freeze.
		if (Time.timeScale == 0)
			return;
		
		// The running shake's offset is taken off the origin, and its rotation kept, so offsets do
		// not add up.
		if(!isCamera && temp_shake_intensity <= 0)
		{
			originRotation = transform.rotation;
		}
		originPosition = transform.localPosition - shakeOffset;
		shake_intensity = intensity;
		temp_shake_intensity = shake_intensity;
		if (time > 0) {
			// A new timed shake replaces an earlier one that is still waiting.
			StopCoroutine ("EndShake");
			StartCoroutine ("EndShake", time);
		}
	}

	IEnumerator EndShake(float time)
	{
		// The timed shake keeps re-triggering through AlwaysShake until the wait ends, then the
		// inspector intensity and AlwaysShake are restored.
		AlwaysShake = true;
		yield return new WaitForSeconds(time);
		shake_intensity = originalShakeIntensity;
		AlwaysShake = originalAlwaysShake;
	}

}
