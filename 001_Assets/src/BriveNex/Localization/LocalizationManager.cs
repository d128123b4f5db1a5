using System.Collections.Generic;
using UnityEngine;

namespace BriveNex.Localization
{
    public static class LocalizationManager
    {
        // One line a string: the tag, a tab, then the text.
        private const string STRING_TABLE_PATH = "Localization/StringTable";

        private static Dictionary<string, string> _strings;

        // Callers also pass plain text (bias titles, references, objective descriptions): what is not a known tag comes back as it is.
        public static string GetLocalizedString(string tag)
        {
            if (_strings == null)
                LoadStringTable();

            if (tag != null && _strings.TryGetValue(tag, out var text))
                return text;

            return tag;
        }

        private static void LoadStringTable()
        {
            _strings = new Dictionary<string, string>();

            var table = Resources.Load(STRING_TABLE_PATH, typeof(TextAsset)) as TextAsset;
            if (table == null)
            {
                Debug.LogError($"No string table at Resources/{STRING_TABLE_PATH}");
                return;
            }

            foreach (var line in table.text.Split('\n'))
            {
                var separator = line.IndexOf('\t');
                if (separator > 0)
                    _strings[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r').Replace("\\n", "\n");
            }
        }
    }
}
