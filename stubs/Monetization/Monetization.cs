// Stand-in for the Unity Ads service (UnityEngine.Monetization): ads that print and finish a frame later.
using System;

namespace UnityEngine.Monetization {
    public enum ShowResult { Failed, Skipped, Finished }

    public delegate void ShowAdFinishCallback(ShowResult finishState);

    public class PlacementContent {
        public string placementId;
    }

    public class ShowAdPlacementContent : PlacementContent {
        // Answers at the end of the frame after the one it was asked in, never inside Show.
        public void Show(ShowAdFinishCallback callback) {
            Debug.Log("ad: " + placementId);
            int ends = 2;
            Action done = null;
            done = () => {
                if (--ends > 0) return;
                EngineHost.FrameEnded -= done;
                callback?.Invoke(ShowResult.Finished);
            };
            EngineHost.FrameEnded += done;
        }
    }

    public static class Monetization {
        static bool initialized;

        public static void Initialize(string gameId, bool testMode) { initialized = true; }
        public static bool IsReady(string placementId) { return initialized; }

        public static PlacementContent GetPlacementContent(string placementId) {
            return initialized ? new ShowAdPlacementContent { placementId = placementId } : null;
        }
    }
}
