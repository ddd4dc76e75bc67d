/*
 * Declares interstitial ad callback delegates: internal forms add an integer unique id before any
 * error string.
 */
using UnityEngine;
using AOT;

namespace AudienceNetwork
{
    internal delegate void FBInterstitialAdBridgeExternalCallback (int uniqueId);
    public delegate void FBInterstitialAdBridgeCallback ();
    internal delegate void FBInterstitialAdBridgeErrorExternalCallback (int uniqueId, string error);
    public delegate void FBInterstitialAdBridgeErrorCallback (string error);
}
