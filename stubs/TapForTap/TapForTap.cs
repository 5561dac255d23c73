// Stand-in for the TapForTap plug-in's front (TapForTap) and its interfaces: each call goes to the
// implementation the first commit's TapForTapFactory picks for the platform.
public interface ITapForTapInterstitial
{
	void OnShow();
	void OnDismiss();
}

public interface ITapForTap
{
	void initialize(string apiKey);
	void PrepareInterstitial();
	void setInterstitiallListener(ITapForTapInterstitial listener);
	void ShowInterstitial();
}

public static class TapForTap
{
	private static ITapForTap implementation;

	static ITapForTap Implementation
	{
		get
		{
			if (implementation == null)
			{
				implementation = TapForTapFactory.createTapForTap();
			}
			return implementation;
		}
	}

	public static void initialize(string apiKey)
	{
		Implementation.initialize(apiKey);
	}

	public static void PrepareInterstitial()
	{
		Implementation.PrepareInterstitial();
	}

	public static void setInterstitiallListener(ITapForTapInterstitial listener)
	{
		Implementation.setInterstitiallListener(listener);
	}

	public static void ShowInterstitial()
	{
		Implementation.ShowInterstitial();
	}
}
