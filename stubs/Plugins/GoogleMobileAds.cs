// Stand-in for the Google Mobile Ads plugin's AdSize and AdRequest, which the game's
// GoogleMobileAds.Common client interface names; nothing in the scripts builds either.
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
	}

	public class AdRequest
	{
	}
}
