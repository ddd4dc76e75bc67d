/*
 * Declares ad view callback delegates: internal variants take an integer unique id, public
 * variants omit it.
 */
using UnityEngine;
using AOT;

namespace AudienceNetwork
{
    internal delegate void FBAdViewBridgeExternalCallback (int uniqueId);
    public delegate void FBAdViewBridgeCallback ();
    internal delegate void FBAdViewBridgeErrorExternalCallback (int uniqueId, string error);
    public delegate void FBAdViewBridgeErrorCallback (string error);
}
