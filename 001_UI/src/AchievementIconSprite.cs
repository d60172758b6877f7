/*
 * Pairs a locked sprite with an unlocked one; when the locked sprite is missing, the unlocked one
 * is used.
 */
using UnityEngine;

[System.Serializable]
public class AchievementIconSprite {

	public Sprite Locked;
	public Sprite UnlockedOrDefault;

	public Sprite GetSpriteLocked() {
		if (Locked != null) {
			return Locked;
		}

		return GetSpriteUnlocked ();
	}

	public Sprite GetSpriteUnlocked() {
		return UnlockedOrDefault;
	}

}
