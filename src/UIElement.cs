/*
 * Passes this object and its ShakeVelocity to CharacterUI.UIShake, using the CharacterUI found on
 * the object named "EventSystem".
 */
using UnityEngine;
public class UIElement : MonoBehaviour
{
	private CharacterUI UI;
	public float ShakeVelocity;

	private void Start()
	{
		UI = GameObject.Find("EventSystem").GetComponent<CharacterUI>();
	}

	private void ShakeEffect()
	{
		UI.UIShake(ShakeVelocity, gameObject);
	}
}
