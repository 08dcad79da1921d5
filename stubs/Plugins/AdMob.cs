// Stand-in for the AdMob ad plugin: no ad service here, a request is only logged.
using UnityEngine;

public class AdmobAd
{
	static readonly AdmobAd instance = new AdmobAd();

	public static AdmobAd Instance() { return instance; }

	public void LoadInterstitialAd(bool hidden)
	{
		Debug.Log("AdmobAd.LoadInterstitialAd " + hidden);
	}
}
