/*
 * Plays music and sound effects by index into the BGM and SE clip arrays, on two separate audio
 * sources. Each play call reads mute and level from volume at that moment. An index out of range
 * returns without touching either source.
 */
using UnityEngine;

/// <summary>
/// BGMとSEの再生管理
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	public enum SEID
	{
		SE0000, SE0001, SE0002, SE0003, SE0004, SE0005, SE0006, SE0007, SE0008, SE0009, SE0010,
		SE0011, SE0012, SE0013, SE0014, SE0015, SE0016, SE0017, SE0018, SE0019, SE0020, SE0021,
	}

	public enum BGMID { B000, B001, B002, B003, B004, B005 }

	public enum SEList
	{
		SE_POPUP_YESNO = 3,		// ポップアップ
		SE_TOUCH_TOP = 12,		// ボタン押下
	}

	public SoundVolume volume = new SoundVolume();

	public AudioClip[] BGM;			// BGMのクリップ(BGMID順)
	public AudioClip[] SE;			// SEのクリップ(SEID順)

	public AudioSource BGMsource;
	public AudioSource SEsource;

	// BGM再生(ループ)
	public void PlayBGM(int index)
	{
		if (index < 0 || index >= BGM.Length)
		{
			return;
		}
		BGMsource.clip = BGM[index];
		BGMsource.loop = true;
		BGMsource.mute = volume.Mute;
		BGMsource.volume = volume.BGM;
		BGMsource.Play();
	}

	public void StopBGM()
	{
		BGMsource.Stop();
		// With the clip cleared, a Play on this source has nothing to play until PlayBGM sets a
		// new one.
		BGMsource.clip = null;
	}

	// SE再生(一回)
	public void PlaySE(int index)
	{
		if (index < 0 || index >= SE.Length)
		{
			return;
		}
		SEsource.mute = volume.Mute;
		// PlayOneShot lets effects overlap on one source, and volume.SE scales each shot, so a
		// level of 0 silences new effects.
		SEsource.PlayOneShot(SE[index], volume.SE);
	}

	public void StopSE()
	{
		SEsource.Stop();
	}
}
