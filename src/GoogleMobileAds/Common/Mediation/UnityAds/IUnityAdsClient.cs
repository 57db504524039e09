/*
 * Declares a client contract for passing a GDPR consent flag.
 */
namespace GoogleMobileAds.Common.Mediation.UnityAds
{
    public interface IUnityAdsClient
    {
        void SetGDPRConsentMetaData(bool consent);
    }
}
