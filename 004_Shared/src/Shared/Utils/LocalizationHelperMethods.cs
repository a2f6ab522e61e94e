/*
 * Builds localization keys by joining parts with underscores inside square brackets, checks a
 * key's bracket form, and rejects parts that match a reserved word.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.BinarySerializer;
using Shared.CommonData;

namespace Shared.Utils {
    public class LocalizationHelperMethods
    {
        private const string BeginKeySybmol = "[";
        private const string EndKeySybmol = "]";
        /// <summary>
        /// Parts matching an entry here, ignoring case, are rejected by ValidateKeyPairs and
        /// reported by GetInvalidKeyPairs.
        /// </summary>
        private static string[] InvalidKeyPairs = {"Duplicate"};

        /// <summary>
        /// For example, GenerateKey("hero", "name") gives "[hero_name]", and calling it with no
        /// parts gives "[]".
        /// </summary>
        public static string GenerateKey(params string[] keyPairs)
        {
            return BeginKeySybmol + string.Join("_", keyPairs) + EndKeySybmol;
        }

        /// <summary>
        /// Checks only that the key is nonempty and wrapped in brackets; it does not look at the
        /// contents.
        /// </summary>
        public static bool ValidateKey(string key)
        {
            return !string.IsNullOrEmpty(key) && key.StartsWith(BeginKeySybmol) && key.EndsWith(EndKeySybmol);
        }

        /// <summary>
        /// Returns false for a null or empty list, or when any part equals "Duplicate" in any
        /// letter case, so "duplicate" fails too.
        /// </summary>
        public static bool ValidateKeyPairs(params string[] keyPairs)
        {
            if (keyPairs != null && keyPairs.Length > 0)
            {
                foreach (var keyPair in keyPairs)
                {
                    foreach (var invalidKeyPair in InvalidKeyPairs)
                    {
                        if (invalidKeyPair.Equals(keyPair, StringComparison.OrdinalIgnoreCase))
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null for a null or empty list; otherwise returns the matching parts in input
        /// order, or an empty array when none match.
        /// </summary>
        public static string[] GetInvalidKeyPairs(params string[] keyPairs)
        {
            if (keyPairs == null || keyPairs.Length == 0) return null;
            var invalidPairs = new List<string>();
            if (keyPairs != null && keyPairs.Length > 0)
            {
                foreach (var keyPair in keyPairs)
                {
                    foreach (var invalidKeyPair in InvalidKeyPairs)
                    {
                        if (invalidKeyPair.Equals(keyPair, StringComparison.OrdinalIgnoreCase))
                        {
                            invalidPairs.Add(keyPair);
                        }
                    }
                }
            }

            return invalidPairs.ToArray();
        }
    }
}
