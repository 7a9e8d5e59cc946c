/*
 * Static string helpers: null and blank normalization, delimiter extraction, placeholder
 * substitution, character removal and replacement, prefix matching, hex dumps and searching inside
 * a StringBuilder. Substitution flows from FormatValues into EvaluateTokensEx, which finds
 * delimiters with the escape-aware IndexOf and asks an ITokenEvaluator for each token's text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

namespace GALRINOR.Common
{
    public class StrUtil
    {
        public StrUtil()
        {
        }
        /// <summary>
        /// Only the empty string becomes null; text made of whitespace is kept.
        /// </summary>
        public static string NullIfEmpty(string s)
        {
            if (s != null)
            {
                if (s.Length == 0)
                    return null;
            }
            return s;
        }
        /// <summary>
        /// Null stays null and "  " becomes null, while " a " becomes "a".
        /// </summary>
        public static string TrimAndNullIfEmpty(string s)
        {
            if (s != null)
            {
                s = s.Trim();
                if (s.Length == 0)
                    return null;
            }
            return s;
        }
        public static string EmptyIfNull(string s)
        {
            if (s == null)
                return String.Empty;
            
            return s;
        }

        public static string SubString(string src, string startDelim, string endDelim)
        {
            int currentIndex = 0;
            return SubString(src, ref currentIndex, startDelim, endDelim);
        }

        /// <summary>
        /// Finds the text between the next startDelim at or after currentIndex and the first
        /// endDelim after it, then moves currentIndex past that endDelim so repeated calls walk
        /// through successive matches. For "a[x]b[y]" with "[" and "]", the first call returns "x"
        /// and sets currentIndex to 4, and the second returns "y". When nothing matches it returns
        /// null and leaves currentIndex unchanged.
        /// </summary>
        public static string SubString(string src, ref int currentIndex, string startDelim, string endDelim)
        {
            int start = src.IndexOf(startDelim, currentIndex);
            if (start < 0)
                return null;

            start += startDelim.Length;

            int end = src.IndexOf(endDelim, start);
            // IndexOf gives -1 when endDelim is missing, and -1 is below start.
            if (end < start)
                return null;

            currentIndex = end + endDelim.Length;

            return src.Substring(start, end - start);
        }

        public class HashtableTokenEvaluator : ITokenEvaluator
        {
            Hashtable m_ht;
            public bool CaseSensitive
            {
                get { return caseSensitive; }
                set { caseSensitive = value; }
            }
            public Hashtable Values
            {
                get { return m_ht; }
            }
            bool caseSensitive = true;
            public HashtableTokenEvaluator(Hashtable ht)
            {
                this.m_ht = ht;
            }
            /// <summary>
            /// An exact key wins. If the key is missing and CaseSensitive is false, only the
            /// upper-cased token is tried, so a lookup that ignores case succeeds only against
            /// upper-case keys. ToUpper uses the current culture. A missing key or a null value
            /// gives null; otherwise the value's ToString is returned.
            /// </summary>
            public string Evaluate(string token)
            {
                object value = null;
                if (!m_ht.ContainsKey(token))
                {
                    if (caseSensitive)
                        return null;

                    string upper = token.ToUpper();
                    if (m_ht.ContainsKey(upper))
                    {
                        value = m_ht[upper];
                    }
                }
                else
                {
                    value = m_ht[token];
                }

                if (value == null)
                    return null;

                return value.ToString();
            }
        }
        /// <summary>
        /// Follows the same lookup rules as HashtableTokenEvaluator over a string dictionary,
        /// returning the stored string itself.
        /// </summary>
        public class StringDictionaryTokenEvaluator : ITokenEvaluator
        {
            Dictionary<string, string> m_ht;
            public bool CaseSensitive
            {
                get { return caseSensitive; }
                set { caseSensitive = value; }
            }
            public Dictionary<string, string> Values
            {
                get { return m_ht; }
            }
            bool caseSensitive = true;
            public StringDictionaryTokenEvaluator(Dictionary<string, string> ht)
            {
                this.m_ht = ht;
            }
            public string Evaluate(string token)
            {
                string value = null;
                if (!m_ht.ContainsKey(token))
                {
                    if (caseSensitive)
                        return null;

                    string upper = token.ToUpper();
                    if (m_ht.ContainsKey(upper))
                    {
                        value = m_ht[upper];
                    }
                }
                else
                {
                    value = m_ht[token];
                }

                if (value == null)
                    return null;

                return value;
            }
        }

        /// <summary>
        /// Replaces {name} placeholders with Hashtable values. "Hi {NAME}!" with NAME mapped to
        /// "Bob" gives "Hi Bob!", and unknown names vanish together with their braces.
        /// </summary>
        public static string FormatValues(string src, Hashtable htValues)
        {
            return EvaluateTokensEx(src, "{", "}", new HashtableTokenEvaluator(htValues));
        }
        public interface ITokenEvaluator
        {
            string Evaluate(string token);
        }

        /// <summary>
        /// Uses backslash as the escape character.
        /// </summary>
        public static string EvaluateTokensEx(string src, string leftDelim, string rightDelim, ITokenEvaluator tokenEvaluator) 
        {
            return EvaluateTokensEx(src,leftDelim,rightDelim,'\\',tokenEvaluator);
        }

        /// <summary>
        /// Skips any match whose preceding character is escapeChar and searches again one character
        /// later. For "a\{b{" and "{", the brace at 2 follows a backslash, so 4 is returned. Only
        /// the single preceding character is checked, so a doubled escape still hides the match.
        /// </summary>
        public static int IndexOf(string src, string target, int startIndex, char escapeChar)
        {
            while (true)
            {
                int index = src.IndexOf(target, startIndex);
                if (index >= 0)
                {
                    if (index >= 1) // Check if the previous char is the escape char
                    { 
                        if (src[index - 1] == escapeChar)
                        {
                            startIndex = index + 1;
                            continue;
                        }
                    }

                    return index;
                }

                return -1;
            }
        }

        /// <summary>
        /// Deletes every occurrence of each listed character, so "1, 234" with " ," gives "1234".
        /// </summary>
        public static string RemoveAny(string src, string chars)
        {
            for (int i = 0; i < chars.Length; i++)
            {
                char ch = chars[i];
                if (src.IndexOf(ch) >= 0)
                {
                    string s = new string(ch, 1);
                    src = src.Replace(s, "");
                }
            }
            

            return src;
        }

        /// <summary>
        /// Searches from the start each time, so removals that join into a new match are removed
        /// too: "aabb" with "ab" becomes "ab" and then "".
        /// </summary>
        public static string RemoveAll(string src, string tag)
        {
            if (src == null)
                return null;

            while (true)
            {
                int startIndex = src.IndexOf(tag);
                if (startIndex < 0)
                    break;

                src = src.Remove(startIndex, tag.Length);

            }

            return src;
        }

        /// <summary>
        /// Replaces every occurrence of each listed character with ch.
        /// </summary>
        public static string ReplaceAny(string src, string chars, char ch)
        {
            for (int i = 0; i < chars.Length; i++)
            {
                char other = chars[i];
                if (src.IndexOf(other) >= 0)
                {
                    src = src.Replace(other, ch);
                }
            }

            return src;
        }
        /// <summary>
        /// Returns the index of the first tag, in array order, that value starts with, or -1 if
        /// none does. This overload ignores case under the invariant culture. Earlier tags win, so
        /// order matters when one tag is a prefix of another.
        /// </summary>
        public static int StartsWithAny(string value, string[] tags)
        {
            return StartsWithAny(value, tags, StringComparison.InvariantCultureIgnoreCase);
        }

        public static int StartsWithAny(string value, string[] tags, StringComparison stringComparison)
        {
            for (int i = 0; i < tags.Length; i++)
            {
                if (value.StartsWith(tags[i], stringComparison))
                {
                    return i;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Copies src to the output and replaces each leftDelim…rightDelim span with the
        /// evaluator's text for the trimmed token. A null or empty result drops the span entirely.
        /// Escape characters stay in the output. Once either delimiter has no further unescaped
        /// match, the rest is copied unchanged. For "a {x} b" with x giving "1", the result is "a 1
        /// b".
        /// </summary>
        public static string EvaluateTokensEx(string src, string leftDelim, string rightDelim, char escapeChar, ITokenEvaluator tokenEvaluator)
        {
            //The escape char only effect if it is immediately before the left/right delim - without and space between it and the bracket
            StringBuilder sb = new StringBuilder();
            int currentIndex = 0;
            while (currentIndex < src.Length)
            {
                int startDelimIndex = IndexOf(src, leftDelim, currentIndex, escapeChar);
                if (startDelimIndex < 0)
                {
                        sb.Append(src, currentIndex, src.Length - currentIndex);
                    break;
                }
                
                int tokenStart = startDelimIndex + leftDelim.Length;
               int endDelimIndex = IndexOf(src, rightDelim, tokenStart, escapeChar);
               if (endDelimIndex < 0)
               {
                   // A left delimiter with no closing one is copied through literally.
                   sb.Append(src, currentIndex, src.Length - currentIndex);
                    break;
               }


               sb.Append(src, currentIndex, startDelimIndex-currentIndex);

               string token = src.Substring(tokenStart, endDelimIndex - tokenStart);
               token = token.Trim();

                string val = tokenEvaluator.Evaluate(token);
                val = NullIfEmpty(val);
               if (val != null)
                    sb.Append(val);

               currentIndex = endDelimIndex + rightDelim.Length;
                continue;
            }

            return sb.ToString();
        }


        /// <summary>
        /// Writes each character as a backslash followed by its decimal code, so "AB" gives \65\66.
        /// </summary>
        public static string CDump(string s)
        {
            char[] chars = s.ToCharArray();
            string res = "";
            for (int i = 0; i < s.Length; i++) 
            {
                res += "\\" + Convert.ToInt32(chars[i]);
            }
            return res;

        }

        /// <summary>
        /// Produces upper-case hex pairs separated by spaces: {1, 171} gives "01 AB", and null
        /// gives an empty string.
        /// </summary>
        public static string DumpArray(byte[] bytes)
        {
            if (bytes == null)
                return "";

            string s = "";
            for (int i = 0; i < bytes.Length; i++)
            {
                if (s.Length == 0)
                    s = bytes[i].ToString("X2");
                else
                    s += " " + bytes[i].ToString("X2");
            }
            return s;
        }

        /// <summary>
        /// Produces the same hex digits with no separator: {1, 171} gives "01AB".
        /// </summary>
        public static string ByteToHex(byte[] byteArray)
        {
            StringBuilder hex = new StringBuilder(byteArray.Length * 5);
            foreach (byte b in byteArray)
                hex.Append(b.ToString("X2"));

            return hex.ToString();
        }

        /// <summary>
        /// Reads two hex digits per byte and ignores an odd trailing digit, so "01ABC" gives {0x01,
        /// 0xAB}. Non-hex characters make Convert.ToByte throw.
        /// </summary>
        public static byte[] HexToByte(string hexString)
        {
            byte[] output = new byte[hexString.Length / 2];
            for (int i = 0; i < output.Length; i++)
                    output[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);

            return output;
        }

        /// <summary>
        /// Returns the first tag in array order that occurs anywhere in src, which is not always
        /// the earliest occurrence, along with its start and exclusive end. If no tag occurs, both
        /// outs are -1.
        /// </summary>
        public static int IndexOf(string src, string[] tags, out int startIndex, out int endIndex)
        {
            startIndex = endIndex = -1;
            
            for (int i = 0; i < tags.Length; i++)
            {
                string tag = tags[i];
                startIndex = src.IndexOf(tag);
                if (startIndex < 0)
                    continue;

                endIndex = startIndex + tag.Length;
                return i;
            }

            return -1;
        }
        public static int SbIndexOf(StringBuilder sbSrc, string str)
        {
            return SbIndexOf(sbSrc, str, 0);
        }
        // Returns the index of a string within a StringBuilder.
        // Returns -1 if not found
        public static int SbIndexOf(StringBuilder sbSrc, string str, int iStartIndex)
        {

            // Compares str character by character at each start position. A partial match that
            // runs past the end returns -1 at once, because no later start could fit either. A
            // one-character str matches at the first equal character.
            for (int i = iStartIndex; i < sbSrc.Length; ++i)
            {
                char c = sbSrc[i];

                if (c == str[0])
                {
                    int iCompCount = 1;
                    for (iCompCount = 1; iCompCount < str.Length; ++iCompCount)
                    {
                        if (i + iCompCount >= sbSrc.Length)
                            return -1;

                        if (sbSrc[i + iCompCount] != str[iCompCount])
                            break;
                    }

                    if (iCompCount >= str.Length)
                        return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Works like the string tag search above on a StringBuilder, with the same array-order
        /// rule.
        /// </summary>
        public static int IndexOf(StringBuilder sbSrc, string[] tags, out int startIndex, out int endIndex)
        {
            startIndex = endIndex = -1;

            for (int i = 0; i < tags.Length; i++)
            {
                string tag = tags[i];
                startIndex = SbIndexOf(sbSrc, tag);
                if (startIndex < 0)
                    continue;

                endIndex = startIndex + tag.Length;
                return i;
            }

            return -1;
        }

    }
}
