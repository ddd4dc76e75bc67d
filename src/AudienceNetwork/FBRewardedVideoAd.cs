/*
 * Declares rewarded video ad callback delegates; the internal pair takes an integer unique id, the
 * public pair does not.
 */
using UnityEngine;
using AOT;

namespace AudienceNetwork
{
    internal delegate void FBRewardedVideoAdBridgeExternalCallback (int uniqueId);
    public delegate void FBRewardedVideoAdBridgeCallback ();
    internal delegate void FBRewardedVideoAdBridgeErrorExternalCallback (int uniqueId, string error);
    public delegate void FBRewardedVideoAdBridgeErrorCallback (string error);
}
