// Stand-in for the AdMob banner plug-in (AdMobManager): not its code. It shows no ad; it prints
// the banner's state with the tag [ad].
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
	public static AdMobManager instance;

	void Awake() { instance = this; }

	public void show() { Engine.Print("ad", "banner shown"); }

	public void hide() { Engine.Print("ad", "banner hidden"); }
}
