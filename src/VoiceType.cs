/*
 * Asset holding a voice's Syllables clips, created from the editor asset menu.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "VoiceType_Untitled", menuName = "ScriptableObjects/Voice", order = 1)]
public class VoiceType : ScriptableObject
{
	[Header("Clips")]
	public AudioClip[] Syllables;
}
