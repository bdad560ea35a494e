/*
 * Reads and writes rows of the tdWarn_Type table, the types that message rows point to by Type_ID.
 * It follows the same pattern as the message data class. GetModelPara supplies the parameters for
 * both insertsql and updatesql. Add, Update and Delete report success as a nonzero affected-row
 * count. Search composes optional filters, passes the SQL through SqlHelper.DoPageInfo and maps
 * the rows to model objects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TortaVia.NetTrmp.Notification.IDAL.Warning;
using TortaVia.NetTrmp.Notification.Model.Warning;
using TortaVia.NetTrmp.Common.SQLServerDAL;
using System.Data.SqlClient;
using System.Data;
using TortaVia.NetTrmp.Common.Model;
namespace TortaVia.NetTrmp.Notification.SQLServerDAL.Warning
{
	public  class MessageType : IMessageType
	{
        #region sql语句
        /// <summary>
        /// Type_ID comes from the model, and every column, including Add_Time, is written as
        /// supplied.
        /// </summary>
        public static readonly string insertsql = "insert into [tdWarn_Type]([Type_ID],[Type_Code],[Type_Name],[Show_Name],[Url],[PostBack_Status],[Show_Type],[Add_Time],[Update_Time],[Del_Sign],[Creator]) values (@Type_ID,@Type_Code,@Type_Name,@Show_Name,@Url,@PostBack_Status,@Show_Type,@Add_Time,@Update_Time,@Del_Sign,@Creator)";

		/// <summary>
		/// Sets every non-key column, so Add_Time is overwritten too. A model whose AddTime is null
		/// clears the stored value.
		/// </summary>
		public static readonly string updatesql = "update [tdWarn_Type] set [Type_Code]=@Type_Code,[Type_Name]=@Type_Name,[Show_Name]=@Show_Name,[Url]=@Url,[PostBack_Status]=@PostBack_Status,[Show_Type]=@Show_Type,[Add_Time]=@Add_Time,[Update_Time]=@Update_Time,[Del_Sign]=@Del_Sign,[Creator]=@Creator WHERE [Type_ID]=@Type_ID";
		#endregion
		
		#region 获取参数
		/// <summary>
		/// 设置参数值
		/// </summary>
		public static SqlParameter[] GetModelPara(TortaVia.NetTrmp.Notification.Model.Warning.MessageType model)
		{
			// Only Type_ID, Type_Name and Url are passed without a DBNull substitute. Every other
			// property goes in as DBNull when it has no value.
			SqlParameter[] parameters = new SqlParameter[]{
					new SqlParameter("@Type_ID", SqlDbType.UniqueIdentifier){ SqlValue = model.TypeId},
					new SqlParameter("@Type_Code", SqlDbType.Int){ SqlValue = model.TypeCode ?? (object)DBNull.Value},
					new SqlParameter("@Type_Name", SqlDbType.NVarChar){ SqlValue = model.TypeName},
					new SqlParameter("@Show_Name", SqlDbType.NVarChar){ SqlValue = model.ShowName ?? (object)DBNull.Value},
					new SqlParameter("@Url", SqlDbType.NVarChar){ SqlValue = model.Url},
					new SqlParameter("@PostBack_Status", SqlDbType.Int){ SqlValue = model.PostBackStatus ?? (object)DBNull.Value},
					new SqlParameter("@Show_Type", SqlDbType.Int){ SqlValue = model.ShowType ?? (object)DBNull.Value},
					new SqlParameter("@Add_Time", SqlDbType.DateTime){ SqlValue = model.AddTime ?? (object)DBNull.Value},
					new SqlParameter("@Update_Time", SqlDbType.DateTime){ SqlValue = model.UpdateTime ?? (object)DBNull.Value},
					new SqlParameter("@Del_Sign", SqlDbType.Int){ SqlValue = model.DelSign ?? (object)DBNull.Value},
					new SqlParameter("@Creator", SqlDbType.VarChar){ SqlValue = model.Creator ?? (object)DBNull.Value}
					};			
			return parameters;
		}
		#endregion
		#region 新增方法
		public bool Add(TortaVia.NetTrmp.Notification.Model.Warning.MessageType model)
        {
			 // True when a row was inserted. No exception is caught here.
			 return 0 < SqlHelper.ExecuteNonQuery(insertsql, GetModelPara(model), CommandType.Text);
        }
        #endregion
		#region 修改方法
		public bool Update(TortaVia.NetTrmp.Notification.Model.Warning.MessageType model)
		{
			// False when no type has this Type_ID.
			return 0 < SqlHelper.ExecuteNonQuery(updatesql, GetModelPara(model), CommandType.Text);
		}
		#endregion
		#region 删除方法
		public bool Delete(Guid Type_ID)
        {
        StringBuilder strSql = new StringBuilder();
			strSql.Append("DELETE FROM [tdWarn_Type] WHERE  [Type_ID]=@Type_ID ");
			SqlParameter[] parameters ={
			new SqlParameter("@Type_ID",SqlDbType.UniqueIdentifier){SqlValue=Type_ID}};
			// Removes the row outright. Del_Sign is neither checked nor set, and message rows that
			// refer to this Type_ID are not touched by this method.
			return 0 < SqlHelper.ExecuteNonQuery(strSql.ToString(), parameters, CommandType.Text);
		}
		#endregion	

		#region 条件查询
		public List<T> Search<T>(Guid? Type_ID, int? Type_Code, string Type_Name, string Show_Name, string Url, int? PostBack_Status, int? Show_Type, DateTime? Add_Time, DateTime? Update_Time, int? Del_Sign, string Creator,PageInfo pageInfo) where T : TortaVia.NetTrmp.Notification.Model.Warning.MessageType, new()
		{
			StringBuilder strSql = new StringBuilder();
			List<SqlParameter> paras = new List<SqlParameter>();
			// 1=1 gives every optional filter a leading AND, whichever of them are present.
			strSql.Append("SELECT * FROM [tdWarn_Type] WHERE 1=1 ");
			
			// Each argument filters only when it is non-null, so passing all nulls returns every
			// type, subject to paging.
			if (Type_ID.HasValue)
			{
				strSql.Append(" AND [Type_ID] = @Type_ID ");				
				paras.Add(new SqlParameter("@Type_ID", SqlDbType.UniqueIdentifier, 16) { SqlValue=Type_ID.Value});
			}
			if (Type_Code.HasValue)
			{
				strSql.Append(" AND [Type_Code] = @Type_Code ");				
				paras.Add(new SqlParameter("@Type_Code", SqlDbType.Int, 4) { SqlValue=Type_Code.Value});
			}
			// Type_Name, Show_Name, Url and Creator are LIKE filters. Put wildcards in the value
			// for partial matches, because a plain value matches only whole-field text.
			if (Type_Name != null)
			{
				strSql.Append(" AND [Type_Name] like @Type_Name ");				
				paras.Add(new SqlParameter("@Type_Name", SqlDbType.NVarChar, 128) { SqlValue=Type_Name});
			}
			if (Show_Name != null)
			{
				strSql.Append(" AND [Show_Name] like @Show_Name ");				
				paras.Add(new SqlParameter("@Show_Name", SqlDbType.NVarChar, 56) { SqlValue=Show_Name});
			}
			if (Url != null)
			{
				strSql.Append(" AND [Url] like @Url ");				
				paras.Add(new SqlParameter("@Url", SqlDbType.NVarChar, 256) { SqlValue=Url});
			}
			if (PostBack_Status.HasValue)
			{
				strSql.Append(" AND [PostBack_Status] = @PostBack_Status ");				
				paras.Add(new SqlParameter("@PostBack_Status", SqlDbType.Int, 4) { SqlValue=PostBack_Status.Value});
			}
			if (Show_Type.HasValue)
			{
				strSql.Append(" AND [Show_Type] = @Show_Type ");				
				paras.Add(new SqlParameter("@Show_Type", SqlDbType.Int, 4) { SqlValue=Show_Type.Value});
			}
			// Add_Time and Update_Time must match exactly, down to the time of day.
			if (Add_Time.HasValue)
			{
				strSql.Append(" AND [Add_Time] = @Add_Time ");				
				paras.Add(new SqlParameter("@Add_Time", SqlDbType.DateTime) { SqlValue=Add_Time.Value});
			}
			if (Update_Time.HasValue)
			{
				strSql.Append(" AND [Update_Time] = @Update_Time ");				
				paras.Add(new SqlParameter("@Update_Time", SqlDbType.DateTime) { SqlValue=Update_Time.Value});
			}
			// Del_Sign is an ordinary optional filter. Leaving it null returns rows whatever their
			// Del_Sign.
			if (Del_Sign.HasValue)
			{
				strSql.Append(" AND [Del_Sign] = @Del_Sign ");				
				paras.Add(new SqlParameter("@Del_Sign", SqlDbType.Int, 4) { SqlValue=Del_Sign.Value});
			}
			if (Creator != null)
			{
				strSql.Append(" AND [Creator] like @Creator ");				
				paras.Add(new SqlParameter("@Creator", SqlDbType.VarChar, 32) { SqlValue=Creator});
			}
			#region
			SqlParameter[] parameters = paras.ToArray();
            // The same parameter array goes to DoPageInfo and then to the query, so the paged SQL
            // can refer only to these parameter names.
            string sql = SqlHelper.DoPageInfo(strSql, parameters, pageInfo);
            DataTable dt = SqlHelper.ExecuteDataTable(sql, parameters, CommandType.Text);
            // The new() constraint on T lets DataTableToList create the requested subtype for each
            // row.
            return TortaVia.NetTrmp.Notification.Model.Warning.MessageType.DataTableToList<T>(dt);
            #endregion
		}
        #endregion
    }
}
