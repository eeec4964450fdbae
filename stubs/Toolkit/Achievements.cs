// Stand-in for the studio toolkit's achievements: definitions, their list asset, saved progress and the counting controller.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TORVEVIK.UnityToolkit.Achievements
{
    /// <summary>
    /// Done once the progress of conditionType reaches targetCount.
    /// </summary>
    [Serializable]
    public class AchievementDef<TType>
    {
        public string id;
        public TType conditionType;
        public int targetCount;
    }

    public class AchievementsDef<TDef, TType> : ScriptableObject where TDef : AchievementDef<TType>
    {
        public List<TDef> achievements = new List<TDef>();
    }

    /// <summary>
    /// Saved state of one achievement; done stays set whatever the progress does later.
    /// </summary>
    [Serializable]
    public class AchievementState
    {
        public string id;
        public int progress;
        public bool done;
    }

    [Serializable]
    public class AchievementsData
    {
        public List<AchievementState> states = new List<AchievementState>();
    }

    public abstract class AchievementsControllerBase<TDefs, TDef, TType> : MonoBehaviour
        where TDefs : AchievementsDef<TDef, TType>
        where TDef : AchievementDef<TType>
    {
        [SerializeField]
        protected TDefs def;

        /// <summary>
        /// Fired once per achievement, when it becomes done.
        /// </summary>
        public UnityEvent<TDef> onAchievementDone = new UnityEvent<TDef>();

        protected abstract AchievementsData GetAchievementsData();
        protected abstract void SaveAchievementsData();
        protected abstract void ListenToEvents();

        private void Start()
        {
            ListenToEvents();
        }

        public TDef GetAchievementDef(string id)
        {
            return def.achievements.Find(a => a.id == id);
        }

        /// <summary>
        /// The saved state of the achievement; when it has none, a new one if create, else null.
        /// </summary>
        public AchievementState GetState(TDef achievement, bool create)
        {
            List<AchievementState> states = GetAchievementsData().states;
            AchievementState state = states.Find(s => s.id == achievement.id);
            if (state == null && create)
            {
                state = new AchievementState { id = achievement.id };
                states.Add(state);
            }
            return state;
        }

        public bool IsDone(TDef achievement, AchievementState state)
        {
            return state != null && state.done;
        }

        public void UnlockAll()
        {
            foreach (TDef achievement in def.achievements)
            {
                AchievementState state = GetState(achievement, true);
                state.progress = Mathf.Max(state.progress, achievement.targetCount);
                Complete(achievement, state);
            }
            SaveAchievementsData();
        }

        /// <summary>
        /// Adds count to the progress of every achievement of that type not yet done.
        /// </summary>
        protected void IncrementType(TType type, int count)
        {
            UpdateType(type, progress => progress + count);
        }

        /// <summary>
        /// Sets the progress of every achievement of that type not yet done.
        /// </summary>
        protected void SetType(TType type, int value)
        {
            UpdateType(type, progress => value);
        }

        private void UpdateType(TType type, Func<int, int> newProgress)
        {
            bool changed = false;
            foreach (TDef achievement in def.achievements)
            {
                if (!EqualityComparer<TType>.Default.Equals(achievement.conditionType, type))
                {
                    continue;
                }
                AchievementState state = GetState(achievement, true);
                if (state.done)
                {
                    continue;
                }
                int progress = newProgress(state.progress);
                changed |= progress != state.progress;
                state.progress = progress;
                if (progress >= achievement.targetCount)
                {
                    Complete(achievement, state);
                    changed = true;
                }
            }
            if (changed)
            {
                SaveAchievementsData();
            }
        }

        private void Complete(TDef achievement, AchievementState state)
        {
            if (!state.done)
            {
                state.done = true;
                onAchievementDone.Invoke(achievement);
            }
        }
    }
}
