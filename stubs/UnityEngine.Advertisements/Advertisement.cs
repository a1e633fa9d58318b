// Stand-in for Unity Ads' classic API (UnityEngine.Advertisements, not on this machine): no network.
// Initialize finishes on a later frame; from then on every placement is ready (the SDK fills itself)
// unless StandIn.AdNetworks.Fill is false. Show plays an ad that ends at once and reports Finished
// on the next frame (Failed when none is ready); the next ad is ready a frame after that.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool initializing;
        private static bool refilling;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            if (initializing || isInitialized)
            {
                return;
            }
            initializing = true;
            Engine.Post(() =>
            {
                initializing = false;
                isInitialized = true;
            });
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized && !refilling && StandIn.AdNetworks.Fill;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Action<ShowResult> callback = showOptions == null ? null : showOptions.resultCallback;
            if (!IsReady(placementId))
            {
                Engine.Post(() => callback?.Invoke(ShowResult.Failed));
                return;
            }
            Console.WriteLine("[ad] Unity Ads video shown");
            refilling = true;
            Engine.Post(() =>
            {
                callback?.Invoke(ShowResult.Finished);
                Engine.Post(() => refilling = false);
            });
        }

        // Not an SDK member: tests start a new world with the SDK not yet initialized.
        internal static void ResetForTest()
        {
            initializing = false;
            refilling = false;
            isInitialized = false;
        }
    }
}
