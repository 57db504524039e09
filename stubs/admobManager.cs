// Stand-in for the ad network: rewarded videos, interstitials and the banner. Nothing is shown; an
// ad "loads" after loadSeconds when the network has one of its kind to give (hasVideoFill,
// hasInterstitialFill) and the device is online, and "showing" one raises
// admobEvent as an ad would: opened, then (for a video watched to the end) reword, then closed.
using UnityEngine;
using UnityEngine.Events;

public enum admob_type { video, interstitial }
public enum admob_state { opened, reword, closed }

public class admobManager : MonoBehaviour
{
    public static admobManager instance { get; private set; }

    public bool hasVideoFill = true;
    public bool hasInterstitialFill = true;
    public float loadSeconds = 1f;
    public float adSeconds = 2f;

    public UnityEvent<admob_type, admob_state> admobEvent = new UnityEvent<admob_type, admob_state>();
    public bool isBannerShown { get; private set; }

    bool videoLoaded, interstitialLoaded;

    void Awake()
    {
        instance = this;
    }

    public void loadVideo() { load(hasVideoFill, () => videoLoaded = true); }
    public bool isloadedVideo() { return videoLoaded; }
    public void showVideo()
    {
        if (!videoLoaded) return;
        videoLoaded = false;
        show(admob_type.video);
    }

    public void loadInterstitial() { load(hasInterstitialFill, () => interstitialLoaded = true); }
    public bool isLoadedIntersticial() { return interstitialLoaded; }
    public void showInterstitial()
    {
        if (!interstitialLoaded) return;
        interstitialLoaded = false;
        show(admob_type.interstitial);
    }

    public void bannerSetActive(bool isActive) { isBannerShown = isActive; }

    void load(bool hasFill, System.Action loaded)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable || !hasFill) return;
        PlayerLoop.Schedule(loadSeconds, () => loaded());
    }

    void show(admob_type type)
    {
        admobEvent.Invoke(type, admob_state.opened);
        PlayerLoop.Schedule(adSeconds, () =>
        {
            if (type == admob_type.video) admobEvent.Invoke(type, admob_state.reword);
            admobEvent.Invoke(type, admob_state.closed);
        });
    }
}
