using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Xml;

namespace GALRINOR.Common.Db
{
	/// <summary>
	/// Summary description for DBOutput.
	/// </summary>
	public class DbOutput
	{
		private static log4net.ILog logger = log4net.LogManager.GetLogger("DbLayer");
		
		// The Ado.Net provider
		private DbProviderFactory dbpf;
		private string factoryName = "System.Data.OleDb";

		// The connection string using to connect to the Db. 
		// It contains the credential used to access the Db.
		private String connectionString;

		// Specifies the table into which Data is to be saved.
		private String tableName;


		// Specifies the columns into which Data is to be saved.
		// Each element is an association, SqlParameterName -> ResultTableColumnName.
		private List<SqlParamMapping> paramDefs = new List<SqlParamMapping>();

		// Specifies the id column in the Db. see PreserveOriginalRowIDs
		private SqlParamMapping idColumnBinding;

		public String ConnectionString
		{

			set { connectionString = value; }
			get { return connectionString; }
		}


		public String FactoryName
		{

			set { factoryName = value; }
			get { return factoryName; }
		}

		public List<SqlParamMapping> ParamDefs
		{

			set { paramDefs = value; }
			get { return paramDefs; }
		}
		public String TableName
		{

			set { tableName = value; }
			get { return tableName; }
		}
		
		public SqlParamMapping IdColumnBinding
		{
			set { idColumnBinding = value; }
			get { return idColumnBinding; }
		}
		
		#region output Db interface

		/// <summary>
		/// Constructor.
		/// </summary>
		public DbOutput()
		{
		}
		
		// At the extreme, "connectionString" indicates a relative path to some database file.
		// for db-specific ways to generate connection strings,
		// see e.g. http://www.connectionstrings.com/noframes/
	
	
	
		DbParameter AddDateUpdatedParameter(DbCommand cmd)
		{
			DbParameter param = cmd.CreateParameter();
			param.DbType = DbType.DateTime;
			param.ParameterName = "DateUpdated";
			cmd.Parameters.Add(param);
			return param;
		}


		/// <summary>
		/// PrepareCommand : this method prepares command execution (on a specific db connection)
		/// and returns the prepared Command.
		/// </summary>
		DbCommand PrepareInsertCommand(DbConnection dbConn, int crawlerId)
		{
			DbCommand dbCommand = dbpf.CreateCommand();
			dbCommand.Connection = dbConn;
			dbCommand.CommandType = System.Data.CommandType.Text;

			StringBuilder colNames = new StringBuilder(512);
			StringBuilder colValues = new StringBuilder(512);
	
			SqlParamMapping.CreateParameters(dbCommand, this.paramDefs);

			foreach (SqlParamMapping pd in paramDefs)
			{
				// Substring(1) drops the one-character parameter prefix to get the column name.
				// For example "@City" gives [City] in the column list and @City in the values.
				String simpleName = pd.SqlDbParamName.Substring(1);

				if (colNames.Length > 0)
					colNames.AppendFormat(",[{0}]", simpleName);
				else
					colNames.Append("[" + simpleName + "]");

				if (colValues.Length > 0)
					colValues.AppendFormat(",{0}", pd.SqlDbParamName);
				else
					colValues.AppendFormat("{0}", pd.SqlDbParamName);
			}


			dbCommand.CommandText = "INSERT INTO " + this.tableName + "(" + colNames.ToString() + ") VALUES (" + colValues.ToString() + ")";
			dbCommand.Prepare();
			return dbCommand;
		}


		/// <summary>
		/// PrepareAccessDbUpdateCommand
		/// </summary>
		DbCommand PrepareUpdateCommand(DbConnection dbConn)
		{

			DbCommand dbCommand = dbConn.CreateCommand();
			dbCommand.CommandType = System.Data.CommandType.Text;
			dbCommand.Connection = dbConn;

			StringBuilder cmdBuffer = new StringBuilder(1024);

			SqlParamMapping.CreateParameters(dbCommand, this.paramDefs);

			// Add the Id parameter
			DbParameter param = dbCommand.CreateParameter();
			param.DbType = DbType.Int32;
			param.ParameterName = "@Id";
			dbCommand.Parameters.Add(param);


			// The SET list is never empty when the mappings come from InitializeColumnMappings,
			// because DateUpdated is always added.
			cmdBuffer.Append("UPDATE " + this.tableName + " SET ");
            // At least one column other than ID.

			bool firstTime = true;
			foreach (SqlParamMapping sqlParam in paramDefs)
			{
				String columnName = sqlParam.SqlDbParamName.Substring(1);

				String clause;
				if (firstTime == true)
				{
					clause = " [{0}]={1}";
					firstTime = false;
				}
				else
				{
					clause = ", [{0}]={1}";
				}
				cmdBuffer.AppendFormat(clause, columnName, sqlParam.SqlDbParamName); 
			}

			cmdBuffer.Append(" WHERE Id=@Id");
			dbCommand.CommandText = cmdBuffer.ToString();
			dbCommand.Prepare();
			return dbCommand;
		}


		/// <summary>
		/// Query the db for rows ids if any.
		/// </summary>
		Dictionary<string, int> GetExistingIds(DbConnection conn, int crawlerId, DataTable dt)
		{
			// return a map for id-> column in DB

			Dictionary<string, int> existingIds = new Dictionary<string, int>();

			StringBuilder idValues = new System.Text.StringBuilder(1024);
			List<string> idList = new List<string>();

			foreach (DataRow dr in dt.Rows)
			{
				string drIdStr = (string)dr["Id"];
				// One parameter per row, named @IdValue0, @IdValue1 and so on. The names must
				// match the ones bound below.
				string idParamName = "@IdValue" + idList.Count;
				idList.Add(drIdStr);
				if (idValues.Length == 0)
					idValues.Append(idParamName);
				else
					idValues.AppendFormat(",{0}", idParamName);
			}

			// If no id, bypass. No need to even test.
			if (idValues.Length == 0)
			{
				return existingIds;
			}

			// This requires a mapping marked IsIdColumn.
			string dbIdColName = this.idColumnBinding.SqlDbParamName.Substring(1);


			string query = string.Format("SELECT Id,{0} FROM {1} WHERE {0} IN ({2}) AND CrawlerId={3}", dbIdColName, tableName, idValues.ToString(), crawlerId.ToString());
			using (DbCommand dbCmd = conn.CreateCommand())
			{
				dbCmd.CommandType = System.Data.CommandType.Text;
				dbCmd.CommandText = query;
				dbCmd.Connection = conn;
				for (int i = 0; i < idList.Count; i++)
				{
					DbParameter idParam = dbCmd.CreateParameter();
					idParam.ParameterName = "@IdValue" + i;
					idParam.Value = idList[i];
					dbCmd.Parameters.Add(idParam);
				}
				using (IDataReader dr = dbCmd.ExecuteReader())
				{
					while (dr.Read()) { 
						// at least 1 id exists
						int primaryKey = Convert.ToInt32(dr["Id"]);
						string oldId = (string)dr[dbIdColName];
						// If several stored rows share a source id, the first primary key read is
						// kept.
						if (existingIds.ContainsKey(oldId))
						{
							// oldId already in table
						}
						else
						{
							existingIds.Add(oldId, primaryKey);
						}
					}
				}
			}

			return existingIds;
		}

		public List<SqlParamMapping> InitializeColumnMappings(XmlElement elemDbMappings)
		{
			List<SqlParamMapping> columnMappings;

			columnMappings = new List<SqlParamMapping>();

			if (elemDbMappings != null)
			{
				ArrayList cols = XmlUtil.GetChildren(elemDbMappings, "Column");
				foreach (XmlElement elemCol in cols)
				{
					Parameters pCol = new Parameters(new XmlParametersSource(elemCol));
					String mappingType = pCol.GetStr("Type"); // could be SqlParamMapping or LinkToPicture
					String sqlParamName = pCol.GetStr("SqlName");
					String srcColumnName = pCol.GetStr("SrcName", null);
					bool bIsIdColumn = pCol.GetBool("IsIdColumn", false);

					// Class name may omit the namespace part. In this case, we add the current namespace to the somehow incomplete string
					if (mappingType.IndexOf('.') < 0)
					{
						String nmspce = GetType().Namespace;
						mappingType = nmspce + "." + mappingType;
					}

					Type elemType = Type.GetType(mappingType, true);
					SqlParamMapping paramMapping = null;
					// When SrcName is given, the two-argument constructor is used. Otherwise the
					// one-argument form is used.
					if (srcColumnName != null)
					{
						paramMapping = (SqlParamMapping)Activator.CreateInstance(elemType, sqlParamName, srcColumnName);
					}
					else
					{
						paramMapping = (SqlParamMapping)Activator.CreateInstance(elemType, sqlParamName);
					}

					columnMappings.Add(paramMapping);

					// Apply any data element in <Properties> to the object. It contains specific configuration defined for that
					// data member instance.
					XmlElement elemCustom = XmlUtil.GetChild(elemCol, "Properties");
					if (elemCustom != null)
					{
						ReflectionUtil.SetObjectProperties(paramMapping, elemCustom);
					}

					// If several columns are marked IsIdColumn, the last one wins.
					if (bIsIdColumn == true)
						this.idColumnBinding = paramMapping;

				} // loop to add various Columns to the ColumnMappings collection.
			}

			// Add a column DateUpdated
			DbDateTimeMapping sqlParam = new DbDateTimeMapping("DateUpdated", "DateUpdated", false);
			columnMappings.Add(sqlParam);

			return columnMappings;
		}
		
		public void Initialize(String fileName)
		{
			XmlDocument doc = new System.Xml.XmlDocument();
			doc.Load(fileName);
			Initialize(doc.DocumentElement);
		}

		public void Initialize(XmlElement root)
		{
			Parameters configParams = new Parameters(new XmlParametersSource(root));

			// Extract Db configuration params.
			ConnectionString = configParams.GetStr("ConnectionString");
			this.FactoryName = configParams.GetStr("DbLayerFactoryName");

			 // The factory must be resolved before any connection or command is created. A failure
			 // is rethrown with the provider name.
			 try
			 {
				 dbpf = DbProviderFactories.GetFactory(this.FactoryName);
			 }
			 catch (Exception x)
			{
				 throw new Exception("Failed to use the database provider factory " + this.FactoryName, x);
			 }

			TableName = configParams.GetStr("TableName");


			// Get the Columns collection  (id & src columns)
			XmlElement elemDbMappings = XmlUtil.GetChild(root, "Columns");
			this.paramDefs = InitializeColumnMappings(elemDbMappings);

		}

		static void SetParameterValues(DbParameterCollection dbCommandParameters, List<SqlParamMapping> paramDefs, DataRow drValues)
		{

			foreach (SqlParamMapping paramMapping in paramDefs)
			{
				// DateUpdated is left out here because SaveResults sets it after this call.
				if (paramMapping.DrColumnName.Equals("DateUpdated"))
				{
					// DateUpdated is not read from a value in the DR table.
					continue;
				}

				Object drVal = null;
				// If the row has no such column, the parameter gets DBNull.
				if (drValues.Table.Columns.Contains(paramMapping.DrColumnName))
					drVal = drValues[paramMapping.DrColumnName];

				if (drVal == null)
					drVal = System.Convert.DBNull;

				try
				{
					if (System.Convert.IsDBNull(drVal))
					{
						// Clear the Db (null) value
                       dbCommandParameters[paramMapping.SqlDbParamName].Value = System.Convert.DBNull;
					}
					else
					{
						Object dbVal = paramMapping.ColumnToDbParamValue(drVal);
						if (dbVal == null)
							dbVal = System.Convert.DBNull;

                        dbCommandParameters[paramMapping.SqlDbParamName].Value = dbVal;
					}
				}
				catch (Exception x)
				{
					logger.Error("SetParameterValues - Error processing " + paramMapping.DrColumnName + " value." + "Using DBNull.", x);
                    dbCommandParameters[paramMapping.SqlDbParamName].Value = System.Convert.DBNull;
				}


			}
		}

		/// <summary>
		/// Create a SQL connection to the database. 
		/// Caller should close the DBConnection later.
		/// </summary>
		public DbConnection ConnectToDb()
		{
			// Initialize must have run, because dbpf is set only there.
			DbConnection conn = dbpf.CreateConnection();

			conn.ConnectionString = connectionString;
			conn.Open();
			return conn;
		}

		#endregion output Db interface

		#region stat getter
		/// <summary>
		/// SavedRecordCount
		/// </summary>
		public int SavedRecordCount
		{
			get { return this.savedRecordCount; }
		}

		/// <summary>
		/// NewRecordCount
		/// </summary>
		public int NewRecordCount
		{
			get { return this.newRecordCount; }
		}

		/// <summary>
		/// UpdatedRecordCount
		/// </summary>
		public int UpdatedRecordCount
		{
			get { return this.updatedRecordCount; }
		}

		/// <summary>
		/// Count of rows processed with error.
		/// </summary>
		public int ErrorRecordCount
		{
			get { return this.errorRecordCount; }
		}

		/// <summary>
		/// These counters are never reset, so they add up over every SaveResults call.
		/// savedRecordCount equals new plus updated.
		/// </summary>
		private int savedRecordCount = 0;
		private int newRecordCount = 0;
		private int updatedRecordCount = 0;
		private int errorRecordCount = 0;

		#endregion stat getter

		/// <summary>
		/// Save the new-style results: ie a data table containing many stores.
		/// </summary>
		public void SaveResults(DbConnection conn, int crawlerId, DataTable dataTable)
		{
			// clean bad rows in result set, ie rows that have no ID.
			List<DataRow> badRows = new List<DataRow>();
			foreach (DataRow dr in  dataTable.Rows)
			{
				string id = null;
				try
				{
					id = (string)dr["Id"];
				}
				catch(Exception ex)
				{
					errorRecordCount++;
					logger.Error("Error in row - Id is missing ", ex);
                    string message = " *** Row values : ";
                    foreach (DataColumn col in dr.Table.Columns)
                    {
                        string colName = col.ColumnName;
                        string val = dr[colName].ToString();
                        if (!String.IsNullOrEmpty(val))
                            message = message + colName + ":" + val + "\r\n";
                    }
                    logger.Info(message);
					badRows.Add(dr);
				}
				
			}
			foreach (DataRow badRow in badRows)
				dataTable.Rows.Remove(badRow);

			Dictionary<string, int> existingIds = GetExistingIds(conn, crawlerId, dataTable);

			// These locals shadow the fields. They count only this call for the log line, while
			// the fields add up across calls.
			int allRecordCount = 0;
			int updatedRecordCount = 0;
			int newRecordCount = 0;

			// Both commands are prepared once and reused for every row. Each row overwrites all
			// parameter values before it runs.
			using (DbCommand insertCmd = PrepareInsertCommand(conn, crawlerId))
			using (DbCommand updateCmd = PrepareUpdateCommand(conn))
			{

				foreach (DataRow dr in dataTable.Rows)
				{

					try
					{
						string dbIdValue = (string)dr["Id"];
						DbCommand dbCmd;
						// A row whose source Id is already stored for this crawler is updated by
						// primary key. Every other row is inserted.
						if (existingIds.ContainsKey(dbIdValue))
						{
							dbCmd = updateCmd;
							// found id, so update
							int primaryId = existingIds[dbIdValue];
							DbParameterCollection dbCommandParameters = dbCmd.Parameters;

							// Copy the values of the data row into the Db parameters, according the bindings between table columns
							SetParameterValues(dbCommandParameters, paramDefs, dr);

							dbCommandParameters["@DateUpdated"].Value = System.DateTime.Now;
							dbCommandParameters["@Id"].Value = primaryId;

							dbCmd.ExecuteNonQuery();

							updatedRecordCount++;
							this.updatedRecordCount++;
						}
						else
						{
							// no id, insert
							dbCmd = insertCmd;
							DbParameterCollection dbCommandParameters = dbCmd.Parameters;

							// Copy the values of the data row into the Db parameters, according the bindings between table columns
							SetParameterValues(dbCommandParameters, paramDefs, dr);
							dbCommandParameters["@DateUpdated"].Value = System.DateTime.Now;

							dbCmd.ExecuteNonQuery();

							newRecordCount++;
							this.newRecordCount++;
						}
						this.savedRecordCount++;

						allRecordCount++;
					}
					catch (Exception x)
					{
						errorRecordCount++;
						logger.Error("Error saving row to db", x);
						string message = " *** Row values : ";
						foreach (DataColumn col in dr.Table.Columns)
						{
							string colName = col.ColumnName;
							string val = dr[colName].ToString();
							if (!String.IsNullOrEmpty(val))
								message = message + colName + ":" + val + "\r\n";
						}
						logger.Info(message);
					}
				} // loop to process each row

				logger.InfoFormat("{0} records saved , {1} new, {2} updated", allRecordCount, newRecordCount, updatedRecordCount); 
			} // using update and insert commands

        }

		
	}
}
