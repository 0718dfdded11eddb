// Stands in for I2 Localization: terms read from the data folder's I2Languages.json ({"languages": [...], "terms": {term: [one string per language]}}), the current language, and Localize components that set their text from a term.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace I2.Loc
{
    public class TermData
    {
        internal string[] languages;

        public string GetTranslation(int idx, string specialization = null, bool editMode = false)
        {
            return idx >= 0 && idx < languages.Length ? languages[idx] : null;
        }
    }

    public static class LocalizationManager
    {
        static List<string> languages;
        static Dictionary<string, TermData> terms;
        static string current;

        // The first language until another is chosen; choosing one localizes every active Localize again.
        public static string CurrentLanguage
        {
            get { Load(); return current; }
            set
            {
                Load();
                if (!languages.Contains(value) || value == current)
                    return;
                current = value;
                foreach (var l in Object.FindObjectsOfType<Localize>())
                    l.OnLocalize(true);
            }
        }

        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            Load();
            return languages.ToList();
        }

        public static TermData GetTermData(string term)
        {
            Load();
            return term != null && terms.TryGetValue(term, out var data) ? data : null;
        }

        // The term in the current language; null when there is none.
        public static string GetTranslation(string Term)
        {
            TryGetTranslation(Term, out var translation);
            return translation;
        }

        public static bool TryGetTranslation(string Term, out string Translation)
        {
            Translation = GetTermData(Term)?.GetTranslation(languages.IndexOf(CurrentLanguage));
            if (string.IsNullOrEmpty(Translation))
                Translation = null;
            return Translation != null;
        }

        static void Load()
        {
            if (terms != null)
                return;
            var file = Path.Combine(Host.DataFolder, "I2Languages.json");
            var root = File.Exists(file) ? JsonDocument.Parse(File.ReadAllText(file)).RootElement : default(JsonElement);
            bool found = root.ValueKind == JsonValueKind.Object;
            languages = found ? root.GetProperty("languages").EnumerateArray().Select(e => e.GetString()).ToList() : new List<string>();
            terms = found ? root.GetProperty("terms").EnumerateObject()
                .ToDictionary(p => p.Name, p => new TermData { languages = p.Value.EnumerateArray().Select(e => e.GetString()).ToArray() }) : new Dictionary<string, TermData>();
            current = languages.FirstOrDefault();
        }

        // Forgets the terms and the language (Host.Reset).
        internal static void Clear()
        {
            terms = null;
        }
    }

    // Sets the text of its object's TextMeshProUGUI from its term, when enabled and when the term or the language changes.
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class Localize : MonoBehaviour
    {
        // The translation being applied: LocalizeEvent's listeners may change it before it is set as the text.
        public static string MainTranslation;

        public UnityEvent LocalizeEvent = new UnityEvent();
        string mTerm = "";

        public string Term { get { return mTerm; } set { SetTerm(value); } }

        public void SetTerm(string primary)
        {
            mTerm = primary ?? "";
            OnLocalize(true);
        }

        void OnEnable()
        {
            OnLocalize();
        }

        public void OnLocalize(bool Force = false)
        {
            if (!Force && !isActiveAndEnabled)
                return;
            MainTranslation = LocalizationManager.GetTranslation(mTerm);
            LocalizeEvent.Invoke();
            var target = GetComponent<TextMeshProUGUI>();
            if (target != null && MainTranslation != null)
                target.text = MainTranslation;
        }
    }
}
