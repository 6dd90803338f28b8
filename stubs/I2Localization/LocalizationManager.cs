// Stand-in for I2 Localization (I2.Loc): terms read from Resources/I2Languages, a CSV whose first
// column is the term and whose other columns are the languages.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string> languages;
        static Dictionary<string, string[]> terms;
        static int current;

        static void Load()
        {
            if (terms != null) return;
            languages = new List<string>();
            terms = new Dictionary<string, string[]>();
            // Terms come from a CSV text asset here, not from the LanguageSource assets that I2
            // Localization reads.
            var asset = Resources.Load("I2Languages", typeof(TextAsset)) as TextAsset;
            if (asset == null) return;
            var rows = ParseCsv(asset.text);
            if (rows.Count == 0) return;
            languages = rows[0].Skip(1).ToList();
            foreach (var r in rows.Skip(1))
                if (r.Count > 0 && r[0] != "") terms[r[0]] = r.Skip(1).ToArray();
        }

        static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
                    else if (c == '"') quoted = false;
                    else cell.Append(c);
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { row.Add(cell.ToString()); cell.Clear(); }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    row.Add(cell.ToString()); cell.Clear();
                    rows.Add(row); row = new List<string>();
                }
                else cell.Append(c);
            }
            if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(row); }
            return rows;
        }

        /// <summary>Takes the language of that name, or the first whose name begins with it.</summary>
        public static string CurrentLanguage
        {
            get { Load(); return current < languages.Count ? languages[current] : ""; }
            set
            {
                Load();
                int i = languages.IndexOf(value);
                if (i < 0) i = languages.FindIndex(l => value != "" && l.StartsWith(value));
                if (i >= 0) current = i;
            }
        }

        /// <summary>The term in the current language, or null when there is no such term.</summary>
        public static string GetTermTranslation(string term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true)
        {
            // The RTL arguments are ignored here, so right-to-left text comes back unfixed; I2
            // Localization reshapes it when FixForRTL is set.
            Load();
            string[] t;
            if (term == null || !terms.TryGetValue(term, out t)) return null;
            return current < t.Length ? t[current] : null;
        }
    }
}
