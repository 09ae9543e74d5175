using GoogleMobileAds.Api;

namespace Velralix.Monetize
{
    /// <summary>
    /// AdMob network, with the banner settings.
    /// </summary>
    public class AdMobAdapter : AdNetworkAdapter
    {
        public AdMobAdapter() : base("admob")
        {
        }

        public AdPosition BannerPosition { get; set; }
        public AdSize BannerSize { get; set; }
    }
}
