using System.Text;


namespace Assets.Plugins.Extensions
{
    public static class StringBuilderExtensions
    {
        /// <summary>
        /// True when the needle occurs anywhere; a null buffer or needle gives false, an empty
        /// needle gives true.
        /// </summary>
        public static bool Contains(this StringBuilder haystack, string needle)
        {
            return IndexOf(haystack, needle) != -1;
        }

        /// <summary>
        /// Linear scan from the start; returns the first index of the character or -1.
        /// </summary>
        public static int IndexOf(this StringBuilder sb, char symbol)
        {
            for (int i = 0; i != sb.Length; ++i)
            {
                if (sb[i] == symbol)
                {
                    return i;
                }
            }
            return -1;
        }

        // find the first instance of the `needle` in the `haystack`
        public static int IndexOf(this StringBuilder haystack, string needle)
        {
            if (haystack == null || needle == null)
                return -1;
            if (needle.Length == 0)
                return 0;//empty strings are everywhere!
            if (needle.Length == 1)//can't beat just spinning through for it
            {
                char c = needle[0];
                for (int idx = 0; idx != haystack.Length; ++idx)
                    if (haystack[idx] == c)
                        return idx;
                return -1;
            }
            int m = 0;
            int i = 0;
            // Needles of length two or more reach here, so the table always has its first two
            // slots.
            int[] T = KmpTable(needle);
            while (m + i < haystack.Length)
            {
                if (needle[i] == haystack[m + i])
                {
                    if (i == needle.Length - 1)
                        return m;
                    ++i;
                }
                else
                {
                    // On mismatch, slide the start so that the T[i] characters already known to
                    // match stay aligned; T[0] is -1, so a mismatch on the first character moves m
                    // forward by one.
                    m = m + i - T[i];
                    // Resume comparing after the reused prefix, or from the needle start when
                    // there is none.
                    i = T[i] > -1 ? T[i] : 0;
                }
            }
            return -1;
        }

        /// <summary>
        /// Failure table: each entry is the length of the longest proper prefix of sought that is
        /// also a suffix of sought[0..pos-1]. For "abab" the table is -1, 0, 0, 1.
        /// </summary>
        static int[] KmpTable(string sought)
        {
            int[] table = new int[sought.Length];
            // Slots 0 and 1 are fixed, so filling starts at 2; cnd is the length of the current
            // candidate prefix.
            int pos = 2, cnd = 0;
            table[0] = -1;
            table[1] = 0;
            while (pos < table.Length)
                if (sought[pos - 1] == sought[cnd])
                    table[pos++] = ++cnd;
                else if (cnd > 0)
                    cnd = table[cnd];
                else
                    table[pos++] = 0;
            return table;
        }

        /// <summary>
        /// Searches backwards, so the first hit is the last occurrence. A null buffer or empty s
        /// gives -1, unlike IndexOf, which returns 0 for an empty needle.
        /// </summary>
        public static int LastIndexOf(this StringBuilder sb, string s)
        {
            if (sb == null) return -1;

            if (string.IsNullOrEmpty(s))
            {
                return -1;
            }

            // Stop if string s is longer (not to find part of it)
            if (sb.Length < s.Length)
            {
                return -1;
            }

            // Position to (right before) where to start the finding
            var findFrom = sb.Length - s.Length;

            // Start at the position in sb where to start finding
            for (var sbi = findFrom; sbi >= 0; sbi--)
            {
                // Initial assumption

                var found = true;

                // Go through to check initial assumption
                for (var i = 0; i < s.Length; i++)
                {
                    // If different characters, then stop going forward
                    // as then the assumption is wrong
                    if (sb[sbi + i] != s[i])
                    {
                        found = false;
                        break;
                    }
                }

                if (found) return sbi;
            }

            // Start position not found
            return -1;
        }

        /// <summary>
        /// An empty or null s gives false, not true.
        /// </summary>
        public static bool EndsWith(this StringBuilder sb, string s)
        {
            if (sb == null) return false;

            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            // Stop if string s is longer (not to find part of it)
            if (sb.Length < s.Length)
            {
                return false;
            }

            // Position to (right before) where to start the finding
            var findFrom = sb.Length - s.Length;

            for (var i = 0; i < s.Length; i++)
            {
                // If different characters, then stop going forward
                // as then the assumption is wrong
                if (sb[findFrom + i] != s[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
