/*
 * Turns free-form money text into a currency parameter: it keeps only digits, commas and dots,
 * converts what is left to decimal, and returns null for blank input or a value below Min.
 */
using System;
using System.Data;

namespace GALRINOR.Common.Db
{
    public class DbMoneyMapping : SqlParamMapping
    {
        private decimal minValue = -1;

        public decimal Min
        {
            get { return minValue; }
            set { minValue = value; }
        }
        public DbMoneyMapping(string name)
            : this(name, name)
        {
        }

        public DbMoneyMapping(string sqlDbParamName, string drColumnName)
            : base(sqlDbParamName, DbType.Currency, drColumnName)
        {
        }
        public override object ColumnToDbParamValue(object drColumnValue)
        {
            string str = (string)drColumnValue;
            if (string.IsNullOrEmpty(str))
                return null;

            string s = "";
            // Signs and currency symbols are dropped, so "-$1,250.50" becomes "1,250.50" and the
            // result is never negative.
            for (int i = 0; i < str.Length; i++)
            {
                if (Char.IsDigit(str[i]))
                    s += str[i];
                else
                    if (str[i] == ',' || str[i] == '.')
                    s += str[i];
            }

            str = StrUtil.TrimAndNullIfEmpty(s);
            if (str == null)
                return null;

            // Convert.ToDecimal parses with the current culture, which decides whether comma or
            // dot is the decimal separator.
            decimal dc = Convert.ToDecimal(str);
            // Min defaults to -1, so every parsed value passes unless Min is raised. With Min set
            // to 1, an input of "0.50" returns null.
            if (dc < minValue)
                return null;

            return dc;
        }
    }
}
