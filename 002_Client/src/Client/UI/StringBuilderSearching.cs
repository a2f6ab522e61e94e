using System.Text;

namespace Client.UI {
    public static class StringBuilderSearching {
        /// <summary>
        /// Does the builder contain the text?
        /// </summary>
        /// <param name="haystack">Builder to search</param>
        /// <param name="needle">Text to find</param>
        public static bool Contains(this StringBuilder haystack, string needle) {
            return IndexOf(haystack, needle) != -1;
        }

        /// <summary>
        /// Index of first occurrence of a character, or -1
        /// </summary>
        /// <param name="sb">Builder to search</param>
        /// <param name="symbol">Character to find</param>
        public static int IndexOf(this StringBuilder sb, char symbol) {
            int length = sb.Length;
            for (int i = 0; i != length; i++) {
                if (sb[i] == symbol) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Index of first occurrence of a text, or -1 (Knuth-Morris-Pratt)
        /// </summary>
        /// <param name="haystack">Builder to search</param>
        /// <param name="needle">Text to find</param>
        public static int IndexOf(this StringBuilder haystack, string needle) {
            if (haystack == null || needle == null) {
                return -1;
            }
            if (needle.Length == 0) {
                return 0;
            }

            // single character
            if (needle.Length == 1) {
                char symbol = needle[0];
                for (int i = 0; i != haystack.Length; i++) {
                    if (haystack[i] == symbol) {
                        return i;
                    }
                }
                return -1;
            }

            int[] table = KMPTable(needle);
            int start = 0;
            int matched = 0;
            while (start + matched < haystack.Length) {
                if (needle[matched] != haystack[start + matched]) {
                    int fallback = table[matched];
                    start = start + matched - fallback;
                    matched = fallback > -1 ? fallback : 0;
                    continue;
                }

                if (matched == needle.Length - 1) {
                    return start;
                }
                matched++;
            }
            return -1;
        }

        /// <summary>
        /// Build partial match table
        /// </summary>
        /// <param name="sought">Text to find</param>
        private static int[] KMPTable(string sought) {
            int[] table = new int[sought.Length];
            table[0] = -1;
            table[1] = 0;

            int position = 2;
            int candidate = 0;
            while (position < table.Length) {
                if (sought[position - 1] == sought[candidate]) {
                    candidate++;
                    table[position] = candidate;
                    position++;
                }
                else if (candidate > 0) {
                    candidate = table[candidate];
                }
                else {
                    table[position] = 0;
                    position++;
                }
            }
            return table;
        }
    }
}
