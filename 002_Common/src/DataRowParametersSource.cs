/*
 * Exposes one DataRow as a parameter source: values are read by column name, and the value names
 * are the column names of the row's table.
 */
using System.Collections;
using System.Data;

namespace GALRINOR.Common
	{
	public class DataRowParametersSource : IParametersSource
		{
		//Implementation is a DataRow
		DataRow m_impl;

		public DataRowParametersSource(DataRow impl)
			{
			m_impl = impl;
			}

		public override object Get(string name)
			{
			// The DataRow indexer throws for an unknown column name and yields DBNull.Value, not
			// null, for an empty cell.
			object value = m_impl[name];
			return value;
			}

		public override string GetDisplayName()
			{
			DataTable tbl = m_impl.Table;
			// For a row of a table named Orders the result is "DataRow of Table Orders".
			string txt = "DataRow";
			if (tbl != null)
				txt += " of Table " + tbl.TableName;
			return txt;
			}

		public override ArrayList GetValueNames()
			{
			ArrayList arr = new ArrayList();
			foreach (DataColumn dc in m_impl.Table.Columns)
				{
				arr.Add(dc.ColumnName);
				}
			return arr;
			}
		}
	}
