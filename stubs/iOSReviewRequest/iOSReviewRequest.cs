// Stand-in for the native store-review request (iOSReviewRequest): the device would show its rating prompt; this logs.
using UnityEngine;

public static class iOSReviewRequest
{
    public static void Request() => Debug.Log("[device] review requested");
}
