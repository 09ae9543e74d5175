// Stand-in for Google Mobile Ads (plain replacement of the ad service's Unity plugin types).
namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize(0, 0) { mIsSmart = true };

        int mWidth, mHeight;
        bool mIsSmart;

        public AdSize(int width, int height) { mWidth = width; mHeight = height; }

        public override string ToString() { return mIsSmart ? "SmartBanner" : mWidth + "x" + mHeight; }
    }
}
