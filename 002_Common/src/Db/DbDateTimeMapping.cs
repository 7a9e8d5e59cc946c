/*
 * Maps a text column to a date parameter: blank text becomes null, and other text is read either
 * by position as day/month/year or by the framework's culture-dependent parser, as EuropeanLayout
 * selects.
 */
using System;
using System.Data;

namespace GALRINOR.Common.Db
{
    public class DbDateTimeMapping : SqlParamMapping
    {
        private bool europeanLayout = false;

        public bool EuropeanLayout
        {
            get { return europeanLayout; }
            set { europeanLayout = value; }
        }
        public DbDateTimeMapping(string name)
            : this(name, name, false)
        {
        }

        public DbDateTimeMapping(string sqlDbParamName, string drColumnName)
            : this(sqlDbParamName, drColumnName, false)
        {
        }

        public DbDateTimeMapping(string sqlDbParamName, string drColumnName,bool europeanLayout)
            : base(sqlDbParamName, DbType.Date, drColumnName)
        {
            this.europeanLayout = europeanLayout;
        }
        public override object ColumnToDbParamValue(object drColumnValue)
        {
            DateTime dt = DateTime.MinValue;
            string val = StrUtil.TrimAndNullIfEmpty((string)drColumnValue);
            if (val == null)
                return null;

            // Dots become slashes, so "31.12.23" and "31/12/23" are read alike.
            val = val.Replace(".", "/");

            // In European layout the parts are taken by position: "31/12/23" gives day 31, month
            // 12 and year 23, widened to 2023, and fewer than three parts throws. Otherwise
            // DateTime.Parse reads the text under the current culture.
            if (europeanLayout)
            {
                string[] fields = val.Split('/');
                string year = fields[2];
                if (year.Length == 2) year = "20" + year;
                dt = new DateTime(int.Parse(year), int.Parse(fields[1]), int.Parse(fields[0]));
            }
            else
                dt = DateTime.Parse(val);

            return dt;
        }
    }
}
