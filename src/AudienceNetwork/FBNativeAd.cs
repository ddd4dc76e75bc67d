/*
 * Declares native ad callback delegates, in plain and error-string forms, each with an internal
 * id-carrying variant.
 */
using UnityEngine;
using AOT;

namespace AudienceNetwork
{
    internal delegate void FBNativeAdBridgeExternalCallback (int uniqueId);
    public delegate void FBNativeAdBridgeCallback ();
    internal delegate void FBNativeAdBridgeErrorExternalCallback (int uniqueId, string error);
    public delegate void FBNativeAdBridgeErrorCallback (string error);
}
