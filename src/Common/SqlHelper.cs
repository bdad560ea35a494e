using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.SQLServerDAL
{
	/// <summary>
	/// Runs SQL on SQL Server through System.Data.SqlClient, with the connection string that the
	/// calling program sets.
	/// </summary>
	public static class SqlHelper
	{
		public static string ConnectionString { get; set; }

		public static int ExecuteNonQuery(string sql, SqlParameter[] parameters, CommandType type = CommandType.Text)
		{
			return Execute(sql, parameters, type, command => command.ExecuteNonQuery());
		}

		public static DataTable ExecuteDataTable(string sql, SqlParameter[] parameters, CommandType type = CommandType.Text)
		{
			return Execute(sql, parameters, type, command =>
			{
				DataTable dt = new DataTable();
				new SqlDataAdapter(command).Fill(dt);
				return dt;
			});
		}

		/// <summary>
		/// Without a pageInfo, the SQL as it is. With one, counts the query's rows into
		/// pageInfo.TotalCount and returns the SQL of the one page; the page bounds are integers,
		/// so no parameter is added.
		/// </summary>
		public static string DoPageInfo(StringBuilder sql, SqlParameter[] parameters, PageInfo pageInfo)
		{
			if (pageInfo == null)
				return sql.ToString();
			pageInfo.TotalCount = Convert.ToInt32(ExecuteDataTable("select count(1) from (" + sql + ") t", parameters).Rows[0][0]);
			int first = (pageInfo.PageIndex - 1) * pageInfo.PageSize;
			return "select * from (select row_number() over (order by " + pageInfo.OrderBy + ") as Row_Num, t.* from (" + sql + ") t) p"
				+ " where Row_Num > " + first + " and Row_Num <= " + (first + pageInfo.PageSize) + " order by Row_Num";
		}

		// The parameters are cleared after the command runs, as the same SqlParameter objects go
		// to DoPageInfo's count and then to the query, and SqlClient refuses one that another
		// command still holds.
		private static T Execute<T>(string sql, SqlParameter[] parameters, CommandType type, Func<SqlCommand, T> run)
		{
			using (SqlConnection connection = new SqlConnection(ConnectionString))
			using (SqlCommand command = new SqlCommand(sql, connection) { CommandType = type })
			{
				try
				{
					command.Parameters.AddRange(parameters);
					connection.Open();
					return run(command);
				}
				finally
				{
					command.Parameters.Clear();
				}
			}
		}
	}
}
