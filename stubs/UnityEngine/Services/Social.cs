// Stand-in for Unity's Social API: a local platform (no sign-in or game service) that authenticates at once, keeps scores and progress in memory and prints them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>The local platform: the user is signed in as soon as asked; scores and progress live in memory.</summary>
    public class Local : ISocialPlatform
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }

        private class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
        }

        private readonly LocalUser user = new LocalUser();
        private readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
        private readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public ILocalUser localUser => user;

        public void Authenticate(ILocalUser user, Action<bool> callback) => user.Authenticate(callback);

        /// <summary>Kept under its board; fails when the user is not signed in.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            if (!scores.TryGetValue(board, out List<long> list))
            {
                scores[board] = list = new List<long>();
            }
            list.Add(score);
            callback?.Invoke(true);
        }

        /// <summary>Progress in percent; an achievement never goes back. Fails when the user is not signed in.</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            this.progress.TryGetValue(achievementID, out double previous);
            this.progress[achievementID] = Math.Max(previous, progress);
            callback?.Invoke(true);
        }

        /// <summary>The achievements that have progress, with it.</summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback?.Invoke(progress.Select(p => (IAchievement)new Achievement { id = p.Key, percentCompleted = p.Value }).ToArray());
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("[Leaderboards]" + (scores.Count == 0 ? " no score reported" : ""));
            foreach (var board in scores)
            {
                Console.WriteLine("  " + board.Key + ": best " + board.Value.Max() + ", scores " + string.Join(", ", board.Value.OrderByDescending(s => s).Take(10)));
            }
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("[Achievements]" + (progress.Count == 0 ? " no progress reported" : ""));
            foreach (var ach in progress)
            {
                Console.WriteLine("  " + ach.Key + ": " + ach.Value + "%" + (ach.Value >= 100 ? " (completed)" : ""));
            }
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform active;

        /// <summary>The platform in use, the local one unless another was set.</summary>
        public static ISocialPlatform Active
        {
            get => active ?? (active = new Local());
            set => active = value;
        }

        public static ILocalUser localUser => Active.localUser;
    }
}
