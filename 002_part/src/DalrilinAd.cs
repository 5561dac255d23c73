/*
 * Sets up AdMob, Chartboost, TapForTap and Tapjoy once at startup, and offers static calls through
 * the singleton instance to show interstitials, an anchored AdMob banner and a sliding AdMob
 * popup. Interstitials use a cached Chartboost ad first. Otherwise a growing time gap and a ratio
 * counter choose between AdMob and TapForTap. The popup and the interstitials share one persisted
 * last-shown timestamp in DalrilinPrefs, so each one delays the other. Network callbacks, hooked
 * in OnEnable and through the TapForTap listener, pause game time and audio or dim the main camera
 * while full-screen ads are up.
 */
using UnityEngine;
using Chartboost;

public class DalrilinAd : DalrilinSingleton<DalrilinAd>, ITapForTapInterstitial {
	
    public AdMobBanner adMobBanner;

    public AdMobBanner adMobPopup;

    public DalrilinScreen.Side adMobPopupAppearFrom;

    public Vector2 adMobPopupPosition;

    public string adMobAndroidInterstitialAdUnitId = string.Empty;

    public string adMobIosInterstitialAdUnitId = string.Empty;

    /// <summary>
    /// Number of eligible popup calls skipped before one is shown. With 1, every second call shows
    /// the popup, and 0 or less shows it on every call.
    /// </summary>
    public int adMobPopupSkip = 1;

    /// <summary>
    /// Minimum number of seconds since the shared last-shown stamp before a popup may show.
    /// </summary>
    public int adMobPopupInterval = 30;

    public bool adMobInterstitialTestMode = true;

    /// <summary>
    /// Together with tapForTapInterstitialRatio, this sets how many AdMob interstitials are shown
    /// for each TapForTap one. With 3 and 1, the pattern is three AdMob ads, then one TapForTap ad.
    /// </summary>
    public int adMobInterstitialRatio = 3;

    public string chartboostAndroidAppId = string.Empty;

    public string chartboostAndroidAppSignature = string.Empty;

    public string chartboostIosAppId = string.Empty;

    public string chartboostIosAppSignature = string.Empty;

    public string tapJoyAndroidAppId = string.Empty;

    public string tapJoyAndroidSecretKey = string.Empty;

    public string tapJoyIosAppId = string.Empty;

    public string tapJoyIosSecretKey = string.Empty;
    public string tapForTapApiKey = string.Empty;

    public int tapForTapInterstitialRatio = 1;

    /// <summary>
    /// Current minimum gap between fallback interstitials. It grows after each one and resets to 30
    /// after an hour without ads. It is not persisted, so a restart also brings it back to 30.
    /// </summary>
    int interstitialInterval = 30; // in seconds
    int popupCount = 1;
    /// <summary>
    /// Ratio counter: each AdMob pick adds tapForTapInterstitialRatio, and each TapForTap pick
    /// subtracts adMobInterstitialRatio.
    /// </summary>
    int interstitialRatioCount = 0;

    /// <summary>
    /// Time scale that UnpauseUnity restores after a full-screen ad.
    /// </summary>
    float prevTimeScale;

    /// <summary>
    /// Persisted under its prefs key and true until it is set otherwise.
    /// </summary>
    public static bool Enabled {
        get { return DalrilinPrefs.Bool["DalrilinAd:Enabled", true]; }
        set { DalrilinPrefs.Bool["DalrilinAd:Enabled"] = value; }
    }

    void Awake () {
		// The Chartboost manager is parented under this object, so it shares this object's
		// lifetime.
		new GameObject("ChartBoostManager").AddComponent<CBManager>().transform.parent = transform;
        // The popup starts off screen on its appear side, so the first ShowPopup can slide it in.
        adMobPopup.transform.position = DalrilinScreen.ScreenSideToOffscreenWorldPoint(adMobPopupAppearFrom);
		AdMobInterstitial.Initialize(adMobAndroidInterstitialAdUnitId, adMobInterstitialTestMode);

        CBBinding.init(chartboostAndroidAppId, chartboostAndroidAppSignature);
        // Caches a Chartboost interstitial at startup, so the first ShowInterstitial call can find
        // one ready.
        CBBinding.cacheInterstitial(null);
        TapForTap.initialize(tapForTapApiKey);
        TapForTap.PrepareInterstitial();
        // TapForTap calls OnShow and OnDismiss on this instance.
        TapForTap.setInterstitiallListener(this);
        TapjoyPlugin.RequestTapjoyConnect(tapJoyAndroidAppId, tapJoyAndroidSecretKey);
	}
	
	void OnEnable () {
		adMobPopup.OnAdCloseButtonClicked += OnAdMobCloseButton;
		
        // Handlers are added here and removed in OnDisable, so a disabled or destroyed instance
        // stops receiving the static network events.
        CBManager.didShowInterstitialEvent += OnChartBoostShowedInterstitial;
        CBManager.didDismissInterstitialEvent += OnChartBoostDismissedInterstitial;

        TapjoyPlugin.viewOpened += OnTapJoyViewOpened;
        TapjoyPlugin.viewClosed += OnTapJoyViewClosed;
	}

	void OnDisable () {
		adMobPopup.OnAdCloseButtonClicked -= OnAdMobCloseButton;

        CBManager.didShowInterstitialEvent -= OnChartBoostShowedInterstitial;
        CBManager.didDismissInterstitialEvent -= OnChartBoostDismissedInterstitial;

        TapjoyPlugin.viewOpened -= OnTapJoyViewOpened;
        TapjoyPlugin.viewClosed -= OnTapJoyViewClosed;
	}

    public static void ShowInterstitial () {
        int currentTime = DateTimeExt.ToUnixTime(System.DateTime.Now);
        if (Debug.isDebugBuild) {
            Debug.Log("DalrilinAd: Trying to show Chartboost interstitial...");
        }

        // Has Chartboost cached interstitial?
        if (CBBinding.hasCachedInterstitial(null)) {
            // A cached Chartboost ad is shown with no interval check and without growing the
            // interval, but it still stamps the time that the fallback and the popup compare
            // against.
            CBBinding.showInterstitial(null);
            DalrilinPrefs.Int["DalrilinAd:LastTime"] = currentTime;
            return;
        }

        // Try caching Chartboost interstitial
        CBBinding.cacheInterstitial(null);
        
        // Is last displayed less than interstitial ad interval? (in seconds)
        int interval = currentTime - DalrilinPrefs.Int["DalrilinAd:LastTime", 0];
        // If more than an hour has passed since the last ad, the gap resets to 30 seconds before
        // the comparison below.
        if (interval > 60 * 60) {
            Instance.interstitialInterval = 30;
        }
        // When it is too soon, both the stamp and the interval stay unchanged.
        if (interval < Instance.interstitialInterval) {
            if (Debug.isDebugBuild) {
                Debug.Log("DalrilinAd: Too soon for interstitial.");
            }
            return;
        }
        DalrilinPrefs.Int["DalrilinAd:LastTime"] = currentTime;

        // Grow interstitial interval by a factor of sqrt(2), while below 10 minutes
        if (Instance.interstitialInterval < 60 * 10) {
            // Worked growth: 30, 42, 59, 83, 117 and so on, until the value reaches 600 or more,
            // after which it stops growing.
            Instance.interstitialInterval = Mathf.RoundToInt(Instance.interstitialInterval * Mathf.Sqrt(2f));
        }

        // Trace with ratios 3 and 1: counter values 0, 1 and 2 pick AdMob and leave the counter at
        // 3. Then 3 picks TapForTap and drops the counter back to 0.
        if (Instance.interstitialRatioCount < Instance.adMobInterstitialRatio) {
            if (Debug.isDebugBuild) {
                Debug.Log("DalrilinAd: Trying to show AdMob interstitial...");
            }
            Instance.interstitialRatioCount += Instance.tapForTapInterstitialRatio;
            AdMobInterstitial.Show();
        } else {
            if (Debug.isDebugBuild) {
                Debug.Log("DalrilinAd: Trying to show TapForTap interstitial...");
            }
            Instance.interstitialRatioCount -= Instance.adMobInterstitialRatio;
            TapForTap.ShowInterstitial();
        }
    }

    public static void ShowBanner (AdMobBanner.Anchor anchor) {
        Instance.adMobBanner.enabled = true;
        Instance.adMobBanner.SetAnchor(anchor);
    }

    public static void HideBanner () {
        Instance.adMobBanner.enabled = false;
    }

    /// <summary>
    /// The popup shares the "DalrilinAd:LastTime" stamp with interstitials, so a recent
    /// interstitial also delays it. Calls made while it is showing or offline do not advance the
    /// skip counter.
    /// </summary>
    public static void ShowPopup () {
        if (IsPopupActive) return;

        // No internet?
        if (Application.internetReachability == NetworkReachability.NotReachable) return;

        // Is last displayed less than popup ad interval? (in seconds)
        int currentTime = DateTimeExt.ToUnixTime(System.DateTime.Now);
        int interval = currentTime - DalrilinPrefs.Int["DalrilinAd:LastTime", 0];
        // Calls rejected here also leave popupCount unchanged.
        if (interval < Instance.adMobPopupInterval) {
            if (Debug.isDebugBuild) {
                Debug.Log("DalrilinAd: Too soon for AdMob popup.");
            }
            return;
        }
        
        // Should we see this ad?
        if (Instance.adMobPopupSkip > 0) {
            // Trace with skip 1: popupCount 1 gives 1 % 2 = 1, so the call skips and the count
            // becomes 2. The next call gives 0, so it shows and the count resets to 1.
            if (Instance.popupCount % (Instance.adMobPopupSkip + 1) != 0) {
                if (Debug.isDebugBuild) {
                    Debug.Log("DalrilinAd: Skipping AdMob popup.");
                }
                Instance.popupCount++;
                return;
            } else {
                Instance.popupCount = 1;
            }
        }
		
		// IsPopupActive reads this enabled flag, so from here on further ShowPopup calls return
		// early.
		Instance.adMobPopup.enabled = true;
        // With Center the popup appears in place, with no slide.
        if (Instance.adMobPopupAppearFrom == DalrilinScreen.Side.Center) {
            Instance.adMobPopup.transform.localPosition = Instance.adMobPopupPosition;
        } else {
            // Slides the popup from the off-screen point on the chosen side to adMobPopupPosition
            // over 0.5 seconds, decelerating.
            DalrilinLerp.Move(Instance.adMobPopup.transform, DalrilinScreen.ScreenSideToOffscreenWorldPoint(Instance.adMobPopupAppearFrom), Instance.adMobPopupPosition, DalrilinLerp.Type.Deceleration, 0.5f, false, true);
        }
    }

    public static void HidePopup () {
        if (!IsPopupActive) return;
        
		if (Instance.adMobPopupAppearFrom == DalrilinScreen.Side.Center) {
			Instance.adMobPopup.enabled = false;
		} else {
			// Stops this component's coroutines, including any earlier HideCoroutine, before
			// starting a new slide out.
			Instance.StopAllCoroutines();
			Instance.StartCoroutine(Instance.HideCoroutine());
		}
    }

    public static bool IsPopupActive {
        get { return Instance.adMobPopup.enabled; }
    }
	
	System.Collections.IEnumerator HideCoroutine () {
        // Slides the popup back off screen over 0.5 seconds, accelerating. The popup stays enabled
        // during the slide, so IsPopupActive stays true and ShowPopup is blocked until the popup
        // is fully hidden.
        yield return DalrilinLerp.Move(adMobPopup.transform, adMobPopupPosition, DalrilinScreen.ScreenSideToOffscreenWorldPoint(adMobPopupAppearFrom), DalrilinLerp.Type.Acceleration, 0.5f, false, true);
        yield return null;
        adMobPopup.enabled = false;
	}

    void PauseUnity () {
        // Only a nonzero scale is saved. A second pause while already paused keeps the earlier
        // scale instead of overwriting it with 0.
        if (Time.timeScale != 0f) {
            prevTimeScale = Time.timeScale;
        }
        Time.timeScale = 0f;
        AudioListener.pause = true;
    }

    void UnpauseUnity () {
        // Restores the scale saved by PauseUnity and resumes audio.
        Time.timeScale = prevTimeScale;
        AudioListener.pause = false;
    }

    // AdMob specific

    void OnAdMobCloseButton (string message) {
        // The popup's close button goes through HidePopup, so it slides out the same way as a hide
        // from code.
        HidePopup();
    }
	
	// Chartboost specific
	
	void OnChartBoostShowedInterstitial (string location) {
        // Chartboost ads dim the camera but do not pause time, unlike TapForTap and Tapjoy.
        DalrilinOverlay.DimImmediate(Camera.main.gameObject);
	}
	void OnChartBoostDismissedInterstitial (string location) {
        // Caches the next Chartboost interstitial right away, so a later ShowInterstitial can use
        // it.
        CBBinding.cacheInterstitial(null);
        DalrilinOverlay.Undim(Camera.main.gameObject);
	}

    // TapForTap specific

    public void OnShow () {
        // TapForTap interstitials pause game time and audio until OnDismiss.
        PauseUnity();
    }

    public void OnDismiss () {
        UnpauseUnity();
    }

    /// <summary>
    /// Required by the listener interface. Receive, tap and fail events cause no action.
    /// </summary>
    public void OnReceive () {
    }

    public void OnTap () {
    }

    public void OnFail (string error) {
    }

    // TapJoy specific

    public void OnTapJoyViewOpened (TapjoyViewType viewType) {
        // Tapjoy views both pause and dim, and OnTapJoyViewClosed undoes both.
        PauseUnity();
        DalrilinOverlay.DimImmediate(Camera.main.gameObject);
    }

    public void OnTapJoyViewClosed (TapjoyViewType viewType) {
        UnpauseUnity();
        DalrilinOverlay.Undim(Camera.main.gameObject);
    }

}
