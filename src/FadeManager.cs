/*
 * Fades the whole screen to a texture drawn in OnGUI, loads a scene while it is covered, then
 * fades back, and DontDestroyOnLoad keeps this one instance across loads. LoadLevel starts the
 * TransScene coroutine, which sets fadeAlpha each frame; OnGUI reads it only while isFading is
 * true.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;



public class FadeManager : SingletonMonoBehaviour<FadeManager>
{
	Texture2D colorTexture;
	float fadeAlpha;
	bool isFading;
	
	
	public void Awake()
	{
		// A duplicate compares unequal to Instance and removes only this component, so the first
		// one found is kept.
		if(this != Instance)
		{
			Destroy (this);
			return;
		}
		DontDestroyOnLoad (this.gameObject);
		
		colorTexture = new Texture2D(32, 32, TextureFormat.ARGB32, false);
		colorTexture.SetPixel(0, 0, Color.white);
		colorTexture.Apply();
	}
	
	
	
	public void OnGUI()
	{
		if (!isFading) {
			return;
		}
		GUI.color = new Color(1, 1, 1, fadeAlpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), colorTexture);
	}
	
	
	
	public void LoadLevel(string scene, float interval)
	{
		// A call made while a fade runs is ignored, so only one coroutine writes fadeAlpha.
		if (isFading) return;
		StartCoroutine(TransScene(scene, interval));
	}
	
	private IEnumerator TransScene(string scene, float interval)
	{
		isFading = true;
		
		
		// だんだん暗く
		float time = 0;
		while (time <= interval)
		{
			fadeAlpha = Mathf.Lerp(0f, 1f, time / interval);
			time += Time.deltaTime;
			yield return 0;
		}
		
		Application.LoadLevel (scene);
		
		// だんだん明るく
		time = 0;
		while (time <= interval)
		{
			fadeAlpha = Mathf.Lerp(1f, 0f, time / interval);
			time += Time.deltaTime;
			yield return 0;
		}
		
		isFading = false;
	}
}
