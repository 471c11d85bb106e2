/*
 * Binds one settings toggle button to the vibration, music or sound flag in PlayerGlobalSettings.
 * IsOn reads and writes the flag chosen by type, SetSprite shows the on or off sprite from it, and
 * AddListener wires the click.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable]
public class SettingButton {
	public SettingType type;
	public Button button;
	public Image image;
	public Sprite onSprite;
	public Sprite offSprite;


	internal bool IsOn {
		get {
			// A type other than vibro, music or sound always reads as off.
			return type switch {
				SettingType.vibro => PlayerGlobalSettings.Instance.Vibro,
				SettingType.music => PlayerGlobalSettings.Instance.Music,
				SettingType.sound => PlayerGlobalSettings.Instance.Sound,
				_                 => false
			};
		}
		set {
			switch (type) {
				case SettingType.vibro:
					PlayerGlobalSettings.Instance.Vibro = value;
					break;
				case SettingType.music:
					PlayerGlobalSettings.Instance.Music = value;
					break;
				case SettingType.sound:
					PlayerGlobalSettings.Instance.Sound = value;
					break;
			}

			// Settings are saved on every write, even when the type matches none of the cases.
			PlayerGlobalSettings.Instance.SaveToDefaultPath();
		}
	}


	internal void SetSprite() {
		if (IsOn) image.sprite = onSprite;
		else image.sprite      = offSprite;
	}

	internal void AddListener(UnityAction callback) {
		// Old handlers are removed first, so calling this again replaces the callback instead of
		// stacking a second one.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(callback);
	}
}
