using UnityEngine;

/// <summary>
/// Banner for Admob Prefab
/// </summary>
public class AdMobBanner : MonoBehaviour
{
	public enum Anchor
	{
		None,
		Top,
		Bottom
	}
	
	public enum Size
	{
		SmartBanner,
		MediumRectangle,
		Banner,
		FullBanner,
		Leaderboard,
		WideSkyscraper
	}
	
	public string androidAdUnitID;
	public string iosAdUnitID;
	public Size adSize = Size.SmartBanner;
	public bool closeButton = false;
	public bool customClose = false;
	public bool testMode = false;
	private Anchor anchor = Anchor.None;
	private Vector3 lastPosition;
	private AndroidJavaObject adMobBanner;
	
	/// <summary>
	/// Triggered when the close button is clicked on the advertisement.
	/// </summary>
	public event System.Action<string> OnAdCloseButtonClicked = delegate {};
	
	/// <summary>
	/// Triggered when an ad request successfully loaded an ad. This indicates that the ad asset has
	/// been successfully loaded and immediately available.
	/// </summary>
	public event System.Action<string> OnAdLoaded = delegate {};
	
	/// <summary>
	/// Triggered when an ad request error occurred.
	/// </summary>
	public event System.Action<string> OnAdFailedToLoad = delegate {};
	
	/// <summary>
	/// Triggered when an ad opens an overlay that covers the screen. This indicates that the user
	/// has clicked on the ad and will be redirected.
	/// </summary>
	public event System.Action<string> OnAdOpened = delegate {};
	
	/// <summary>
	/// Triggered when a full screen View is dismissed. The user should be returning to the
	/// application.
	/// </summary>
	public event System.Action<string> OnAdClosed = delegate {};
	
	/// <summary>
	/// Triggered when an ad action is about to enter a full screen View. This indicates that the user
	/// has clicked on an ad that will cause another application to open. For example, the Play Store.
	/// </summary>
	public event System.Action<string> OnAdLeftApplication = delegate {};
	
	void Awake ()
	{
#if UNITY_ANDROID
		if (string.IsNullOrEmpty(androidAdUnitID)) {
			if (Debug.isDebugBuild) {
				Debug.LogError(name + ": Missing Ad Unit ID.");
			}
			gameObject.SetActive(false);
			return;
		}

		adMobBanner = new AndroidJavaObject("com.google.unity.ads.Banner", name, androidAdUnitID, (int)adSize, closeButton, customClose);
#endif
	}
	
	void Start()
	{
#if UNITY_ANDROID
		adMobBanner.Call("request", testMode);
#endif
	}
	
	void OnEnable()
	{
#if UNITY_ANDROID
		adMobBanner.Call("show");
#endif
	}
	
	void OnDisable()
	{
#if UNITY_ANDROID
		adMobBanner.Call("hide");
#endif
	}

	void OnDestroy ()
	{
#if UNITY_ANDROID
		// Without an ad unit id Awake made no banner.
		if (adMobBanner != null)
			adMobBanner.Call("destroy");
#endif
	}
	
	void Update ()
	{
		if (lastPosition != transform.position && anchor == Anchor.None) {
			lastPosition = transform.position;
			SetPosition();
		}
	}
	
	/// <summary>
	/// Changes the Anchor for the Banner. If the Anchor is anything other
	/// then None, it will override this transforms position.
	/// </summary>
	/// <param name='anchor'>
	/// The new Anchor.
	/// </param>
	public void SetAnchor (Anchor anchor)
	{
		// Only make the call if the Anchor has changed.
		if (anchor != this.anchor && anchor != Anchor.None) {
			transform.position = Vector3.zero;
#if UNITY_ANDROID
			adMobBanner.Call("setAnchor", (int)anchor);
#endif
		}
		this.anchor = anchor;
	}
	
	/// <summary>
	/// Gets the width.
	/// </summary>
	/// <value>
	/// The width.
	/// </value>
	public int Width {
		get {
#if UNITY_ANDROID
			return adMobBanner.Call<int>("getWidth");
#else
			return 0;
#endif
		}
	}
	
	/// <summary>
	/// Gets the height.
	/// </summary>
	/// <value>
	/// The height.
	/// </value>
	public int Height {
		get {
#if UNITY_ANDROID
			return adMobBanner.Call<int>("getHeight");
#else
			return 0;
#endif
		}
	}
	
	/// <summary>
	/// Sets the position of the ad based on this transforms center
	/// </summary>
	void SetPosition ()
	{
#if UNITY_ANDROID
		Vector3 point = Camera.main.WorldToScreenPoint(transform.position);
		int x = (int)point.x;
		int y = (int)point.y;
		
		adMobBanner.Call("setPosition", x, y);
#endif
	}
	
	public void AdCloseButtonClicked (string message)
	{
		OnAdCloseButtonClicked(message);
	}
	
	public void AdLoaded (string message)
	{
		OnAdLoaded(message);
	}
	
	public void AdFailedToLoad (string error)
	{
		OnAdFailedToLoad(error);
	}
	
	public void AdOpened (string message)
	{
		OnAdOpened(message);
	}
	
	public void AdClosed (string message)
	{
		OnAdClosed(message);
	}
	
	public void AdLeftApplication (string message)
	{
		OnAdLeftApplication(message);
	}
}
