using System;
using UnityEngine;
using UnityEngine.Advertisements;

// Rewarded video ads, through Unity Ads.
public class AdsManager : MonoBehaviour
{

	public static AdsManager Instance { get; private set; }

	[SerializeField]
	private string gameId;

	[SerializeField]
	private string rewardedPlacementId = "rewardedVideo";

	[SerializeField]
	private string testPlacementId = "video";

	[SerializeField]
	private bool testMode;

	public AdsManager()
	{
		Instance = this;
	}

	public static AdsManager GetInstance() { return Instance; }

	private void Start()
	{
		// Initialize runs at most once, and only where ads are supported. Elsewhere
		// IsRewardedVideoReady stays false, so ShowRewardedVideo always cancels.
		if (Advertisement.isSupported && !Advertisement.isInitialized) Advertisement.Initialize(gameId, testMode);
	}

	// Whether a rewarded ad is ready to show
	public bool IsRewardedVideoReady() { return Advertisement.isInitialized && Advertisement.IsReady(rewardedPlacementId); }

	// Shows a rewarded ad: onCompleted once watched to the end, else onCancelled (skipped, failed, none ready)
	public void ShowRewardedVideo(Action onCompleted, Action onCancelled)
	{
		if (!IsRewardedVideoReady())
		{
			if (onCancelled != null) onCancelled();
			return;
		}
		Advertisement.Show(rewardedPlacementId, new ShowOptions
		{
			resultCallback = result =>
			{
				// Skipped and Failed both count as cancelled. Only Finished grants the reward.
				Action callback = result == ShowResult.Finished ? onCompleted : onCancelled;
				if (callback != null) callback();
			}
		});
	}

	public void ShowTestAd()
	{
		// This skips the readiness check, and the result is only logged.
		Advertisement.Show(testPlacementId, new ShowOptions { resultCallback = result => Debug.LogFormat("Test ad: {0}", result) });
	}
}
