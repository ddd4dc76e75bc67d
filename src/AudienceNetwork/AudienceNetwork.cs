using System;

namespace AudienceNetwork
{
    /// <summary>
    /// Position of an ad view on the screen.
    /// </summary>
    public enum AdPosition
    {
        CUSTOM,
        TOP,
        BOTTOM,
    }

    /// <summary>
    /// Size of an ad view.
    /// </summary>
    public enum AdSize
    {
        BANNER_HEIGHT_50,
        BANNER_HEIGHT_90,
        RECTANGLE_HEIGHT_250,
    }

    /// <summary>
    /// Internal interface to bridge the AdSettings class.
    /// </summary>
    internal interface IAdSettingsBridge
    {
        void addTestDevice(string deviceID);
        void setUrlPrefix(string urlPrefix);
        void setIsChildDirected(bool childDirected);
        string getBidderToken();
    }

    /// <summary>
    /// Enum for Native Ad type
    /// </summary>
    internal enum NativeAdType
    {
        NativeAd,
        NativeBannerAd,
    }
}
