// Stand-in for the Crosstales BadWord filter: only the members the game's scripts call.
// It really checks a text: bad words from a tiny built-in English list, web domains, runs of
// capital letters and runs of punctuation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Crosstales.BadWord
{
    [Flags]
    public enum ManagerMask
    {
        BadWord = 1,
        Domain = 2,
        Capitalization = 4,
        Punctuation = 8
    }

    public static class MultiManager
    {
        const string SourceName = "English";
        static readonly string[] badWords = { "fuck", "shit", "bitch", "cunt", "asshole", "bastard", "dick", "piss" };

        static readonly Regex badWordRegex = new Regex(@"\b(?:" + string.Join("|", badWords) + @")(?:s|es|er|ers|ed|ing|y)?\b", RegexOptions.IgnoreCase);
        static readonly Regex domainRegex = new Regex(@"\b(?:https?://)?(?:www\.)?[a-z0-9-]+(?:\.[a-z0-9-]+)*\.(?:com|net|org|info|biz|io|co|me|tv|us|uk|de|ru|gg|xyz)\b(?:/\S*)?", RegexOptions.IgnoreCase);
        // More than three capitals in a row, and more than three punctuation marks in a row.
        static readonly Regex capsRegex = new Regex(@"\p{Lu}{4,}");
        static readonly Regex punctuationRegex = new Regex(@"[!?.,;:]{4,}");

        /// <summary>
        /// Returns everything found in text by the checks that mask selects. sources names the word
        /// lists to use ("English" is the only one); null or empty means all of them.
        /// </summary>
        public static List<string> GetAll(string text, ManagerMask mask, params string[] sources)
        {
            List<string> found = new List<string>();
            if (string.IsNullOrEmpty(text)) return found;
            bool useList = sources == null || sources.Length == 0 || sources.Any(s => string.Equals(s, SourceName, StringComparison.OrdinalIgnoreCase));
            if ((mask & ManagerMask.BadWord) != 0 && useList) Collect(badWordRegex, text, found);
            if ((mask & ManagerMask.Domain) != 0) Collect(domainRegex, text, found);
            if ((mask & ManagerMask.Capitalization) != 0) Collect(capsRegex, text, found);
            if ((mask & ManagerMask.Punctuation) != 0) Collect(punctuationRegex, text, found);
            return found;
        }

        static void Collect(Regex regex, string text, List<string> found)
        {
            foreach (Match m in regex.Matches(text))
                if (!found.Contains(m.Value)) found.Add(m.Value);
        }
    }
}
