/*
 * Ad kinds, one mediator each; calls send their names as strings.
 */
namespace Velralix.Monetize
{
    public enum AdType
    {
        Banner,
        Interstitial,
        Incentivized,
        Video
    }
}
