// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): forwards to the active platform.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
    public interface ILocalUser {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }

    // The platform before any is activated: no service behind it.
    class Local : ISocialPlatform, ILocalUser {
        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return false; } }
        /// <summary>
        /// Sign-in always fails in this stub, unlike Unity's own local platform, which reports
        /// success.
        /// </summary>
        public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
        public void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
        public void ShowLeaderboardUI() { Debug.Log("social: no service"); }
        public void ShowAchievementsUI() { Debug.Log("social: no service"); }
    }
}

namespace UnityEngine {
    public static class Social {
        public static ISocialPlatform Active { get; set; } = new Local();
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}
