// Stand-in for the studio toolkit's SavedDataController: the player save kept as JSON in one PlayerPrefs key.
using UnityEngine;

namespace TORVEVIK.UnityToolkit
{
    public abstract class SavedDataController<T> : MonoBehaviour where T : class
    {
        private const string PrefsKey = "SavedData";

        private T savedData;

        /// <summary>
        /// Loaded on first use, so it can be read before this component's own Awake.
        /// </summary>
        public T SavedData
        {
            get
            {
                if (savedData == null)
                {
                    string json = PlayerPrefs.GetString(PrefsKey, "");
                    if (string.IsNullOrEmpty(json))
                    {
                        ResetData();
                    }
                    else
                    {
                        savedData = JsonUtility.FromJson<T>(json);
                    }
                }
                return savedData;
            }
        }

        public void SaveData()
        {
            PlayerPrefs.SetString(PrefsKey, JsonUtility.ToJson(SavedData));
        }

        /// <summary>
        /// Replaces the save with a new one (JSON defaults, then FillInitialData) and saves it.
        /// </summary>
        public void ResetData()
        {
            savedData = JsonUtility.FromJson<T>("{}");
            FillInitialData(savedData);
            SaveData();
        }

        protected abstract void FillInitialData(T initialData);
    }
}
