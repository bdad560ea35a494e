using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace TortaVia.NetTrmp.Notification.Model.Warning
{
	/// <summary>
	/// The row-to-model conversion that every model's Search result goes through.
	/// </summary>
	public abstract class ModelBase
	{
		/// <summary>
		/// One model a row. A column fills the property whose name equals it once underscores are
		/// dropped, case ignored (Message_ID to MessageId); DBNull leaves the property unset, and a
		/// column with no such property is skipped.
		/// </summary>
		public static List<T> DataTableToList<T>(DataTable dt) where T : new()
		{
			List<T> list = new List<T>();
			List<(DataColumn column, PropertyInfo property)> fields = new List<(DataColumn, PropertyInfo)>();
			foreach (DataColumn column in dt.Columns)
			{
				PropertyInfo property = typeof(T).GetProperty(column.ColumnName.Replace("_", ""), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (property != null)
					fields.Add((column, property));
			}
			foreach (DataRow row in dt.Rows)
			{
				T model = new T();
				foreach (var (column, property) in fields)
				{
					if (row[column] != DBNull.Value)
						property.SetValue(model, row[column]);
				}
				list.Add(model);
			}
			return list;
		}
	}
}
