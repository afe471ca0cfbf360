/*
 * Holds a mute flag and BGM, voice and SE volumes. Init restores 1.0 and unmutes.
 */
using UnityEngine;

[System.Serializable]
/// <summary>
///  音量パラメータ管理
/// </summary>
public class SoundVolume
{
    public bool Mute;
    public float BGM = 1.0f;
    public float Voice = 1.0f;
    public float SE = 1.0f;

    public void Init()
    {
        BGM = 1.0f;
        Voice = 1.0f;
        SE = 1.0f;
        Mute = false;
    }
}
