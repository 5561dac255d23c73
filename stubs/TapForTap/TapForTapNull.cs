// Stand-in for the TapForTap plug-in's implementation for platforms it does not support: does nothing.
public class TapForTapNull : ITapForTap
{
	public void initialize(string apiKey)
	{
	}

	public void PrepareInterstitial()
	{
	}

	public void setInterstitiallListener(ITapForTapInterstitial listener)
	{
	}

	public void ShowInterstitial()
	{
	}
}
