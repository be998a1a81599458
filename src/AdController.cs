/*
 * Shows Unity ads. Start initializes the Monetization and Advertisement services and keeps the
 * object alive across scene loads. The public Show methods start coroutines that poll for a
 * placement to be ready before showing a video, a rewarded video or a banner. A rewarded video
 * watched to the end calls RewardScore(20) on the GameControl of the object tagged GameController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.Advertisements;


public class AdController : MonoBehaviour
{
	/// <summary>
	/// The same game id initializes both services, and the false argument leaves test mode off.
	/// </summary>
	private const string gameId = "YOUR_UNITY_GAME_ID";
	public string rewardPlacementId = "rewardedVideo";
	public string placementId = "video";
	public string bannerPlacementId = "banner";

    // Start is called before the first frame update
    void Start()
    {
		if (Monetization.isSupported)
			{
				Monetization.Initialize(gameId, false);
				Advertisement.Initialize(gameId, false);
			}
			else 
			{
				Debug.Log("no monetization");
			}
		// This runs whether or not monetization is supported, so the object and its coroutines
		// survive scene changes.
		DontDestroyOnLoad(gameObject);
    }

	/// <summary>
	/// Repeats Start's initialization without calling DontDestroyOnLoad again.
	/// </summary>
	public void ReInitAds()
	{
			if (Monetization.isSupported)
				{
					Monetization.Initialize(gameId, false);
					Advertisement.Initialize(gameId, false);
				}
				else 
				{
					Debug.Log("no monetization");
				}
	}

	public void ShowRewardedAd()
	{
		StartCoroutine(WaitForRewardedAd());
	}
	
	public void ShowAd()
	{
		StartCoroutine(ShowAdWhenReady());
	}

	IEnumerator ShowAdWhenReady()
	{
		float time = 0.0f;
		// Polls every 0.15 s. After 14 waits time is 2.1, which is past 2, so the loop gives up
		// after about 2.1 seconds.
		while (!Monetization.IsReady(placementId))
			{
				yield return new WaitForSeconds(0.15f);
				time += 0.15f;
				if (time > 2f)
					break;
			}

		// Tells a timeout apart from readiness, because a ready placement always leaves time at
		// 1.95 or less. On timeout the ad is skipped and nothing is logged.
		if (time > 2.0f)
			yield break;
		
		// The as cast yields null for any other content type, and then nothing is shown.
		ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;
		
		if (ad != null)
		{
			ad.Show(AdPlayed);
		}
	}	
	
	IEnumerator WaitForRewardedAd()
	{
		float time = 0.0f;
		while (!Monetization.IsReady(rewardPlacementId))
			{
				yield return new WaitForSeconds(0.15f);
				time += 0.15f;
				if (time > 2f)
					break;
			}

		if (time > 2.0f)
			yield break;
		
		ShowAdPlacementContent ad = Monetization.GetPlacementContent(rewardPlacementId) as ShowAdPlacementContent;
		
		if (ad != null)
		{
			ad.Show(AdFinished);
		}
	}
	
	/// <summary>
	/// Only a Finished result pays out. A skipped or failed ad is just logged.
	/// </summary>
	void AdFinished(UnityEngine.Monetization.ShowResult result)
	{
		if (result == UnityEngine.Monetization.ShowResult.Finished)
			{
				GameObject game = GameObject.FindGameObjectWithTag("GameController");
				
				if (game != null)
					game.GetComponent<GameControl>().RewardScore(20);
			}
		else	
			Debug.Log("ad was not finished");
	}
	
	void AdPlayed(UnityEngine.Monetization.ShowResult result)
	{
		Debug.Log("ad played");
	}
	
	public void ShowBanner()
	{
		StartCoroutine(ShowBannerWhenReady());
	}	
	
	/// <summary>
	/// Unlike the video coroutines, this one has no time limit and keeps checking every 0.5 s until
	/// the banner is ready.
	/// </summary>
	IEnumerator ShowBannerWhenReady()
	{
		while (!Advertisement.IsReady(bannerPlacementId))
		{
			yield return new WaitForSeconds(0.5f);
		}
		Advertisement.Banner.Show(bannerPlacementId);
	}
	
	public void HideBanner()
	{
		Advertisement.Banner.Hide(false);
	}


	public bool RewardReady()
	{
		return Monetization.IsReady(rewardPlacementId);
	}
}
