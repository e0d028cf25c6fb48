/*
 * Serializable holder for the full character bank plus locked and unlocked character lists; only
 * CharacterBank is initialized here.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterPrefs
{
    public List<CharacterInfo> CharacterBank = new List<CharacterInfo>();
    public List<CharacterInfo> lockedCharacters;
    public List<CharacterInfo> unlockedCharacters;
}
