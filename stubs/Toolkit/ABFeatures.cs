// Stand-in for the studio toolkit's A/B features: features on or off by default, changed for the player's cohort.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TORVEVIK.UnityToolkit.ABTests
{
    [Serializable]
    public class ABCohortModifier
    {
        public string cohort;
        public bool active;
    }

    /// <summary>
    /// A feature named key, active by default when active is set; a modifier of the player's
    /// cohort gives its own value instead.
    /// </summary>
    [Serializable]
    public class ABFeature
    {
        public string key;
        public bool active;
        public List<ABCohortModifier> modifierCohort = new List<ABCohortModifier>();
    }

    [CreateAssetMenu(fileName = "ABFeatures", menuName = "Toolkit/AB Features Def")]
    public class ABFeaturesDef : ScriptableObject
    {
        public List<ABFeature> features = new List<ABFeature>();
    }

    public class ABFeaturesController : UniqueInstance<ABFeaturesController>
    {
        public ABFeaturesDef def;

        private readonly Dictionary<string, bool> cache = new Dictionary<string, bool>();

        /// <summary>
        /// Whether the feature is active for the player's cohort; answers are kept until
        /// ClearCache. A feature the def does not list gives valueIfUnknown.
        /// </summary>
        public bool IsFeatureActive(string key, bool valueIfUnknown = false)
        {
            if (cache.TryGetValue(key, out bool cached))
            {
                return cached;
            }
            ABFeature feature = def.features.Find(f => f.key == key);
            if (feature == null)
            {
                return valueIfUnknown;
            }
            bool active = feature.active;
            string cohort = DalmevanSauce.GetPlayerCohort();
            if (!string.IsNullOrEmpty(cohort))
            {
                ABCohortModifier modifier = feature.modifierCohort.Find(m => m.cohort == cohort);
                if (modifier != null)
                {
                    active = modifier.active;
                }
            }
            cache[key] = active;
            return active;
        }

        public void ClearCache()
        {
            cache.Clear();
        }
    }
}
