// Stand-in for the studio toolkit's localization: texts by key from the strings asset in Resources, and UI texts shown by key.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TORVEVIK.UnityToolkit.Localization
{
    [Serializable]
    public class LocalizedString
    {
        public string key;
        public string value;
    }

    /// <summary>
    /// The strings file, Resources/Strings.json: {"strings":[{"key":"...","value":"..."}]}.
    /// </summary>
    public class LocalizationStrings : ScriptableObject
    {
        public List<LocalizedString> strings = new List<LocalizedString>();
    }

    public class LocalizationManager : UniqueInstance<LocalizationManager>
    {
        public const string ResourcesPath = "Strings";

        private Dictionary<string, string> table;

        /// <summary>
        /// The text of key; the key itself when the strings file has none.
        /// </summary>
        public string Localize(string key)
        {
            if (table == null)
            {
                table = new Dictionary<string, string>();
                LocalizationStrings asset = Resources.Load<LocalizationStrings>(ResourcesPath);
                if (asset != null)
                {
                    foreach (LocalizedString s in asset.strings)
                    {
                        table[s.key] = s.value;
                    }
                }
            }
            return key != null && table.TryGetValue(key, out string value) ? value : key;
        }
    }

    /// <summary>
    /// Shows the localized text of its key in the Text on its object.
    /// </summary>
    public class LocalizedText : MonoBehaviour
    {
        [SerializeField]
        private string key;

        private void Start()
        {
            if (!string.IsNullOrEmpty(key))
            {
                ChangeKey(key);
            }
        }

        public void ChangeKey(string newKey)
        {
            key = newKey;
            GetComponent<Text>().text = LocalizationManager.Instance.Localize(key);
        }
    }
}
