// Stand-in for the AdMob plug-in: no ads are fetched; the banner is a flag that can be read.
using System;

public static class AdMobPlugin {

    public static bool bannerShown;

    public static void ShowBannerView() {
        setBanner(true);
    }

    public static void HideBannerView() {
        setBanner(false);
    }

    private static void setBanner(bool shown) {
        if (shown != bannerShown) {
            Console.WriteLine("AdMob: banner " + (shown ? "shown" : "hidden"));
        }
        bannerShown = shown;
    }
}
