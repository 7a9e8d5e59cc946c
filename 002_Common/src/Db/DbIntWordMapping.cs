/*
 * Maps a text column to an integer parameter, accepting either digits or a word recognized by its
 * leading letters.
 */
using System;

namespace GALRINOR.Common.Db
{
    public class DbIntWordMapping : DbIntMapping
    {
        public DbIntWordMapping(string name)
            : base(name, name)
        {
        }

        /// <summary>
        /// Prefixes in the first list give 1. A match at position k in the second list gives k + 2,
        /// so its first entry gives 2 and its last gives 10. Matching ignores case and stops at the
        /// first hit, so list order decides overlaps. No match returns null.
        /// </summary>
        private object TryParseWord(string value)
        {
            if (StrUtil.StartsWithAny(value, new String[] { "רש", "ריש", "ראש" }) >= 0)
                return 1;

            int index = StrUtil.StartsWithAny(value, new String[] { "שני", "של", "רב", "חמ", "שי", "שב", "שמ", "תש", "אש" });
            if (index >= 0)
                return (index + 2);

            return null;
        }
        public override object ColumnToDbParamValue(object drColumnValue)
        {
            string str = (string)drColumnValue;
            if (string.IsNullOrEmpty(str))
                return null;

            // Spaces and commas are stripped first, so "1,000" parses as 1000.
            str = StrUtil.RemoveAny(str, " ,");
            str = StrUtil.TrimAndNullIfEmpty(str);
            if (str == null)
                return null;

            int i = 0;
            if (int.TryParse(str, out i))
            {
                return i;
            }
            return TryParseWord(str);
        }
    }
}
