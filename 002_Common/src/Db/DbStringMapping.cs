/*
 * Maps a text column to a string parameter, trimming it and sending null for null or blank input.
 */
using System;
using System.Data;

namespace GALRINOR.Common.Db
{
    public class DbStringMapping : SqlParamMapping
    {
        public DbStringMapping(string name)
            : this(name, name)
        {
        }

        public DbStringMapping(string sqlDbParamName, string drColumnName)
            : base(sqlDbParamName, DbType.String, drColumnName)
        {
            // Set after the base constructor runs, so string parameters get a default size of 64.
            DefaultSize = 64;
        }
        public override object ColumnToDbParamValue(object drColumnValue)
        {
            string val = StrUtil.TrimAndNullIfEmpty((string)drColumnValue);
            if (val == null)
                return null;

            return val;
        }
    }
}
