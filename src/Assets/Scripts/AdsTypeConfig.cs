using System;

namespace MyUtils
{
    /// <summary>Which ad network each platform uses (remote config "adsTypeConfig").</summary>
    [Serializable]
    public class AdsTypeConfig
    {
        public TypeAds typeAdsAndroid;
        public TypeAds typeAdsiOS;
    }
}
