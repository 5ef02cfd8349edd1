/*
 * Three serializable data holders describe ad settings: a named composition entry with one URL, an
 * advert entry with separate banner, interstitial and video settings, and a basic single-URL
 * entry. They carry only public fields and string constants and define no methods.
 */
namespace IxteZa
{
    [System.Serializable]
    public class AdCompositionItem
    {
        public string Name;
        public long Index;
        public string Url;
        public bool Enable;
        public bool Selected;

        /// <summary>
        /// Item names for the composition itself and for each network's video or interstitial
        /// entry.
        /// </summary>
        public const string AdCompositionName = "AdComposition";
        public const string AdmobItemName = "Admob";
        public const string IronSourceVideoItemName = "IronSourceVideo";
        public const string IronSourceInterstitialItemName = "IronSourceInterstitial";
        public const string MopubVideoItemName = "MopubVideo";
        public const string MopubInterstitialItemName = "MopubInterstitial";
        public const string ApplovinVideoItemName = "ApplovinMaxVideo";
        public const string ApplovinInterstitialItemName = "ApplovinMaxInterstitial";

        /// <summary>
        /// Each key string equals the name of one field above, so renaming a field means updating
        /// its key.
        /// </summary>
        public const string kName = "Name";
        public const string kIndex = "Index";
        public const string kUrl = "Url";
        public const string kEnable = "Enable";
        public const string kSelected = "Selected";
    }

    [System.Serializable]
    public class AdvertItem
    {
        public string Name;
        public long AdIndex;
        public string BannerUrl;
        public string IntersUrl;
        public string VideoUrl;
        public bool EnableBanner;
        public bool EnableInters;
        public bool EnableVideo;
        /// <summary>
        /// Each Selected flag pairs with the Enable flag of the same format.
        /// </summary>
        public bool EnableBannerSelected;
        public bool EnableIntersSelected;
        public bool EnableVideoSelected;
    }

    [System.Serializable]
    public class BasicItem
    {
        public string Name;
        public long Index;
        public string Url;
        public bool Enable;
        public bool EnableSelected;
    }
}
