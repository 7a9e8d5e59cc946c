/*
 * Maps a DataRow column to an Int32 Db parameter and converts the column's text to an integer.
 */
using System;
using System.Data;

namespace GALRINOR.Common.Db
{
    public class DbIntMapping : SqlParamMapping
    {
        public DbIntMapping(string name)
            : this(name, name)
        {
        }

        public DbIntMapping(string sqlDbParamName, string drColumnName)
            : base(sqlDbParamName, DbType.Int32, drColumnName)
        {
        }
        public override object ColumnToDbParamValue(object drColumnValue)
        {
            // Convert.ToString turns the value into text for StrUtil.TrimAndNullIfEmpty; a null
            // result gives a null parameter value. Any other result must parse as an int, or
            // int.Parse throws.
            string val = StrUtil.TrimAndNullIfEmpty(Convert.ToString(drColumnValue));
            if (val == null)
                return null;

            return int.Parse(val);
        }
    }
}
