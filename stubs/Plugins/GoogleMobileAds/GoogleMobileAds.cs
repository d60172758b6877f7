// Stands in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api, the RewardBasedVideoAd generation): no ad is
// ever served here, so every load fails through OnAdFailedToLoad ("No fill") and nothing is shown.
// Compiled into Assembly-CSharp (see 001_UI/Assembly-CSharp.csproj), as the plugin's sources are in Unity, because
// it uses the plugin's AdFailedToLoadEventArgs that the game's tree holds (001_UI/src/GoogleMobileAds/Api).
using System;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId)
		{
		}
	}

	public class AdRequest
	{
		private AdRequest()
		{
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition
	{
		Bottom
	}

	public class Reward : EventArgs
	{
	}

	public class RewardBasedVideoAd
	{
		private static readonly RewardBasedVideoAd s_instance = new RewardBasedVideoAd();

		public static RewardBasedVideoAd Instance
		{
			get { return s_instance; }
		}

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<Reward> OnAdRewarded;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
		}

		public bool IsLoaded()
		{
			return false;
		}

		/// <summary>Nothing is loaded, so nothing opens.</summary>
		public void Show()
		{
		}
	}

	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public BannerView(string adUnitId, AdSize adSize, int x, int y)
		{
		}

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		public void LoadAd(AdRequest request)
		{
			OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
		}

		public void Show()
		{
		}

		public void Hide()
		{
		}

		public void Destroy()
		{
		}
	}
}
