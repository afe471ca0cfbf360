/*
 * On a tap, flips the BGM or SE level in SoundManager's volume between 0 and 1; for BGM it also
 * sets the music source's volume to the new value at once.
 */
using UnityEngine;

/// <summary>
/// ポーズ画面のBGM・SEボタン(タップでオン・オフを切り替える)
/// </summary>
public class SoundSwitchBtn : MonoBehaviour {

	public bool isBGM;		// trueならBGMボタン、falseならSEボタン

	/**
	 * このゲームオブジェクトがクリックされた時
	 */
	void OnMouseDown()
	{
		SoundVolume volume = SoundManager.Instance.volume;

		if (this.isBGM) {
			// BGMのオン・オフ(再生中のBGMにもすぐ反映する)
			volume.BGM = (volume.BGM > 0.0f) ? 0.0f : 1.0f;
			SoundManager.Instance.BGMsource.volume = volume.BGM;
		} else {
			// SEのオン・オフ
			volume.SE = (volume.SE > 0.0f) ? 0.0f : 1.0f;
		}
	}

}
