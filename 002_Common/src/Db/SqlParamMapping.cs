/*
 * Describes how one input DataRow column feeds a typed Db command parameter. Subclasses turn a raw
 * column value into the parameter value in ColumnToDbParamValue, and CreateParameters adds one
 * parameter per mapping to a command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace GALRINOR.Common.Db
{
    /// <summary>
    /// Binds a column of the input DataRow to a parameter (and a column) of the Db table.
    /// </summary>
    public abstract class SqlParamMapping
    {
        private string sqlDbParamName;
        private DbType dbType;
        private string drColumnName;
        /// <summary>
        /// 0 means no Size is set; CreateParameters applies only positive values.
        /// </summary>
        private int defaultSize = 0;

        public SqlParamMapping(string sqlDbParamName, DbType dbType, string drColumnName)
        {
            // A name given without '@' gets one: "Price" becomes "@Price", while "@Price" is kept
            // as it is.
            if (!sqlDbParamName.StartsWith("@"))
                sqlDbParamName = "@" + sqlDbParamName;

            this.sqlDbParamName = sqlDbParamName;
            this.dbType = dbType;
            this.drColumnName = drColumnName;
        }

        /// <summary>
        /// Parameter name with its leading '@'; the Db column is the name without it
        /// </summary>
        public string SqlDbParamName
        {
            get { return sqlDbParamName; }
        }

        public string DrColumnName
        {
            get { return drColumnName; }
        }

        public DbType DbType
        {
            get { return dbType; }
        }

        public int DefaultSize
        {
            get { return defaultSize; }
            set { defaultSize = value; }
        }

        /// <summary>
        /// Returns the value for the parameter from a raw DataRow value; DbIntMapping returns null
        /// for empty text.
        /// </summary>
        public abstract object ColumnToDbParamValue(object drColumnValue);

        public static void CreateParameters(DbCommand cmd, List<SqlParamMapping> mappings)
        {
            foreach (SqlParamMapping mapping in mappings)
            {
                // Parameters are added in list order with only their name, type and optional size;
                // no value is set here.
                DbParameter param = cmd.CreateParameter();
                param.ParameterName = mapping.SqlDbParamName;
                param.DbType = mapping.DbType;
                if (mapping.DefaultSize > 0)
                    param.Size = mapping.DefaultSize;
                cmd.Parameters.Add(param);
            }
        }
    }
}
