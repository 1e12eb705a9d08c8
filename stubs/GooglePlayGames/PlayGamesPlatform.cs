// Stand-in for Google Play Games (GooglePlayGames): a plain sign-in service keeping scores, achievements and events in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;

namespace GooglePlayGames.BasicApi {
    public class PlayGamesClientConfiguration {
        public class Builder {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames.BasicApi.Events {
    public interface IEventsClient {
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}

namespace GooglePlayGames {
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser, IEventsClient {
        // Static: they outlast a scene load, as the service's records do.
        static bool signedIn;
        static readonly Dictionary<string, long> scores = new Dictionary<string, long>(), events = new Dictionary<string, long>();
        static readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        static readonly Dictionary<string, int> steps = new Dictionary<string, int>();

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; private set; }
        public ILocalUser localUser { get { return this; } }
        public IEventsClient Events { get { return this; } }
        bool ILocalUser.authenticated { get { return signedIn; } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
            if (Instance == null) Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate() {
            InitializeInstance(null);
            Social.Active = Instance;
            return Instance;
        }

        static T Put<T>(Dictionary<string, T> d, string key, Func<T, T> change) {
            T v;
            d.TryGetValue(key, out v);
            return d[key] = change(v);
        }

        static string List<T>(Dictionary<string, T> d) {
            return string.Join(", ", d.Select(kv => kv.Key + " " + kv.Value));
        }

        // Keeps and prints only while signed in; answers whether it did.
        static void Keep(Func<string> what, Action<bool> callback) {
            Debug.Log("play games: " + (signedIn ? what() : "not signed in"));
            callback?.Invoke(signedIn);
        }

        void ILocalUser.Authenticate(Action<bool> callback) {
            signedIn = true;
            Keep(() => "signed in", callback);
        }

        public void SignOut() {
            signedIn = false;
            Debug.Log("play games: signed out");
        }

        public void ReportScore(long score, string board, Action<bool> callback) {
            Keep(() => "score " + score + " on " + board + ", best " + Put(scores, board, b => Math.Max(b, score)), callback);
        }

        public void ReportProgress(string achievementID, double percent, Action<bool> callback) {
            Keep(() => "achievement " + achievementID + " " + Put(progress, achievementID, b => Math.Max(b, percent)) + "%", callback);
        }

        public void IncrementAchievement(string achievementID, int stepsToIncrement, Action<bool> callback) {
            Keep(() => "achievement " + achievementID + " +" + stepsToIncrement + " = " + Put(steps, achievementID, b => b + stepsToIncrement), callback);
        }

        void IEventsClient.IncrementEvent(string eventId, uint stepsToIncrement) {
            Keep(() => "event " + eventId + " +" + stepsToIncrement + " = " + Put(events, eventId, b => b + stepsToIncrement), null);
        }

        public void ShowLeaderboardUI() {
            Keep(() => "leaderboards: " + List(scores), null);
        }

        public void ShowAchievementsUI() {
            Keep(() => "achievements: " + List(progress) + "; steps: " + List(steps), null);
        }
    }
}
