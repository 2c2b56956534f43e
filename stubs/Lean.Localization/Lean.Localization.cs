// Stand-in for Lean Localization, not the package: the game's phrases per language come from the data
// file Resources/Localization/Phrases.txt (a header "phrase;English;Russian", then a phrase a line).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lean.Localization
{
    public class LeanLocalization
    {
        public static string CurrentLanguage = "English";

        /// <summary>The phrase in the current language, or null when it has none.</summary>
        public static string GetTranslationText(string phraseName)
        {
            var rows = ((TextAsset)Resources.Load("Localization/Phrases")).text.Split('\n').Select(l => l.TrimEnd('\r').Split(';')).ToList();
            var column = Array.IndexOf(rows[0], CurrentLanguage);
            var row = rows.FirstOrDefault(r => r[0] == phraseName);
            return row == null || column < 0 ? null : row[column];
        }
    }

    /// <summary>Shows its phrase on the Text beside it.</summary>
    public class LeanLocalizedText : MonoBehaviour
    {
        public string PhraseName;

        public void UpdateLocalization()
        {
            GetComponent<Text>().text = LeanLocalization.GetTranslationText(PhraseName);
        }
    }
}
