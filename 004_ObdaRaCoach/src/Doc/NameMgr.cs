/*
 * Provides static helpers for naming documents and files: checking and cleaning names against sets
 * of forbidden characters, finding clashes with existing names, and adding, incrementing or
 * removing a trailing version number such as " (2)". The character sets are built once in the
 * static constructor from the platform's invalid file name characters, with a stricter set for
 * file names. CheckDupName uses RenumberName repeatedly until the name no longer matches any entry
 * of the given list.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing.Design;
using System.ComponentModel.Design;
using ObdaRa.Coach.Frame;
using ObdaRa.Shared;

namespace ObdaRa.Coach.Doc {
    internal sealed class NameMgr {
        #region Methods
        private NameMgr() {
        }

        /// <summary>
        /// A null name is never valid.
        /// </summary>
        public static bool IsValidName(string name) {
            return (name != null && name.IndexOfAny(invalidCharsInName) < 0);
        }

        public static string MakeValidName(string name, string defName) {
            return ValidateName(name, defName, invalidCharsInName);
        }

        public static string MakeValidFileName(string name, string defName) {
            return ValidateName(name, defName, invalidCharsInFileName);
        }

        /// <summary>
        /// Removes every occurrence of each forbidden character and falls back to defName when
        /// nothing is left. Example: MakeValidFileName("what?", "Doc") gives "what", and "???"
        /// gives "Doc".
        /// </summary>
        private static string ValidateName(string name, string defName, char[] invalidChars) {
            if (name != null && name.IndexOfAny(invalidChars) >= 0) {
                foreach (char ch in invalidChars) {
                    string ch2 = ch.ToString();
                    name = name.Replace(ch2, String.Empty);
                }
            }
            if (name == null || name.Length == 0) {
                name = defName;
            }
            return name;
        }

        /// <summary>
        /// Names are compared ignoring case. Without rename the first match returns true and the
        /// name is left alone. With rename, pass 0 scans the whole list, renumbering at every
        /// match, and counts the entries to cap the number of passes; later passes renumber at the
        /// first match and rescan. Example: "Page" against {"Page", "Page (2)"} becomes "Page (2)"
        /// then "Page (3)" in pass 0, and pass 1 finds no match, so the result is "Page (3)".
        /// </summary>
        public static bool CheckDupName(ref string name, bool isFileName, IEnumerable names, bool rename) {
            if (name == null || name.Length == 0 || names == null) {
                return false;
            }
            bool result = false;

            int cnt = 1;
            string newName = name;
            for (int pass = 0; pass < cnt; pass++) {
                int sub = 0;
                bool b = false;
                foreach (object o in names) {
                    string n = o.ToString();
                    if (String.Compare(n, newName, true) == 0) {
                        if (rename) {
                            newName = RenumberName(newName, isFileName);
                            result = true;
                            b = true;
                            if (pass > 0) {
                                break;
                            }
                        } else {
                            return true;
                        }
                    }
                    sub++;
                }
                if (pass == 0) {
                    cnt = sub;
                }
                if (!b) {
                    break;
                }
            }
            if (result) {
                name = newName;
            }
            return result;
        }

        // Increments the number string at the end of the name, keeping its count of digits.
        // With the suffix RenumberSuffixWithinPar only a number enclosed in a parenthesis
        // pair at the end of the name is incremented; with RenumberAnySuffix any trailing
        // number is incremented as well.
        // If no number is found, " (2)" is appended.
        // The input "abc def (5)" results in "abc def (6)", "abc def" in "abc def (2)".
        public static string RenumberName(string name, bool isFileName) {
            if (name == null || name.Length == 0) {
                return name;
            }

            // For file names the extension is split off, the base name renumbered and the
            // extension appended again, so "Doc (2).txt" becomes "Doc (3).txt".
            string extension = null;
            if (isFileName) {
                extension = Path.GetExtension(name);
                string actualName = Path.ChangeExtension(name, null);
                if (actualName == null || actualName.Length == 0) {
                    extension = null;
                } else {
                    name = actualName;
                }
            }

            int cntDigits = 0;
            int ver = -1;
            int cnt = name.Length - 1;
            string sraw = ")]}";
            // idx pairs a closing bracket with the opening one at the same position in "([{", so
            // "(5)" and "[5]" are both recognized but "(5]" is not.
            int idx = sraw.IndexOf(name[cnt]);
            if (idx >= 0) {
                if (--cnt >= 0 && Char.IsDigit(name[cnt])) {
                    for (cntDigits++; --cnt >= 0 && Char.IsDigit(name[cnt]); cntDigits++) {
                    }
                    if (cnt >= 0 && name[cnt] == "([{"[idx]) {
                        ver = Int32.Parse(name.Substring(cnt + 1, cntDigits));
                    }
                }
            } else {
                if (defaultRenumberFlag == NameMgr.RenumberFlag.RenumberAnySuffix &&
                    Char.IsDigit(name[cnt])) {
                    for (cntDigits++; --cnt >= 0 && Char.IsDigit(name[cnt]); cntDigits++) {
                    }
                    cnt++;
                    ver = Int32.Parse(name.Substring(cnt));
                }
            }
            // ver is still -1 when no matching number was found, so it becomes 0 and " (2)" is
            // appended, even after a name such as "Doc3" while the suffix setting stays within
            // parentheses.
            ver++;
            if (ver == 0) {
                name = name + " (2)";
            } else {
                name = name.Substring(0, cnt);
                if (idx >= 0) {
                    name += ("([{")[idx];
                }
                // The "D" format pads to the old digit count, so "Doc (09)" becomes "Doc (10)" and
                // "Doc (007)" becomes "Doc (008)".
                string sv = "D" + cntDigits.ToString();
                name += ver.ToString(sv);
                if (idx >= 0) {
                    name += (")]}")[idx];
                }
            }
            if (extension != null) {
                name += extension;
            }
            return name;
        }

        // Removes a trailing number string (parenthesis ignored) from the name.
        // This may have unexpected side effects, since it may remove too much.
        public static string UnnumberName(string name, bool isFileName) {
            if (name == null || name.Length == 0) {
                return name;
            }

            string extension = null;
            if (isFileName) {
                extension = Path.GetExtension(name);
                string actualName = Path.ChangeExtension(name, null);
                if (actualName == null || actualName.Length == 0) {
                    return name;
                }
                name = actualName;
            }

            // cnt is the cut position, or -1 when no number is found and the name stays unchanged.
            int cnt = -1;
            int p = name.Length - 1;
            string sraw = ")]}";
            int idx = sraw.IndexOf(name[p]);
            if (idx >= 0) {
                if (--p >= 0 && Char.IsDigit(name[p])) {
                    do {
                    } while (--p > 0 && Char.IsDigit(name[p]));
                    if (p >= 0 && name[p] == "([{"[idx]) {
                        cnt = p;
                    }
                }
            } else {
                if (defaultRenumberFlag == NameMgr.RenumberFlag.RenumberAnySuffix &&
                    Char.IsDigit(name[p])) {
                    do {
                    } while (--p >= 0 && Char.IsDigit(name[p]));
                    cnt = p + 1;
                }
            }

            if (cnt >= 0) {
                // Spaces before the removed number are trimmed too, so "Doc (3).txt" becomes
                // "Doc.txt".
                while (cnt > 0 && Char.IsWhiteSpace(name[cnt - 1])) {
                    cnt--;
                }
                name = name.Substring(0, cnt);
            }
            if (extension != null) {
                name += extension;
            }
            return name;
        }

        private enum RenumberFlag {
            RenumberAnySuffix,          // Allows any renumbering string at the end of name
            RenumberSuffixWithinPar,    // Only allows renumbering strings within a parenthesis pair
        }
        #endregion

        #region Static Vars
        /// <summary>
        /// The name set is copied before the extra characters are added, so names forbid only the
        /// platform's invalid file name characters and the directory separator, while file names
        /// also forbid the alternate separator and : ? * &lt; &gt;. The capacity of +7 covers the
        /// seven characters added.
        /// </summary>
        static NameMgr() {
            char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
            ArrayList list = new ArrayList(invalidFileNameChars.Length + 7);
            list.AddRange(invalidFileNameChars);
            list.Add(Path.DirectorySeparatorChar);
            invalidCharsInName = (char[])list.ToArray(typeof(char));
            list.Add(Path.AltDirectorySeparatorChar);
            list.Add(':');
            list.Add('?');
            list.Add('*');
            list.Add('<');
            list.Add('>');
            invalidCharsInFileName = (char[])list.ToArray(typeof(char));
        }
        private static readonly char[] invalidCharsInName;
        private static readonly char[] invalidCharsInFileName;
        /// <summary>
        /// Only this initializer assigns the flag, so RenumberName and UnnumberName handle only
        /// numbers in a bracket pair.
        /// </summary>
        private static RenumberFlag defaultRenumberFlag = RenumberFlag.RenumberSuffixWithinPar;
        #endregion
    }

}
