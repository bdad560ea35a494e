/*
 * Stores and queries tdWarn_Myself_Deleteinfo rows, each tying a Message_ID to a UserID with an
 * add time and keyed by DeleteId. Add and Update take their parameters from GetModelPara, so both
 * statements bind the same four names. Delete and DeleteByMessageID remove rows by key or by
 * message. Search builds a filtered, paged SELECT and maps the rows back to the model type. Every
 * write reports success when SqlHelper.ExecuteNonQuery returns a count above zero.
 */
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.SQLServerDAL;
using TortaVia.NetTrmp.Notification.IDAL.Warning;
using MyselfDeleteInfoModel = TortaVia.NetTrmp.Notification.Model.Warning.MyselfDeleteInfo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace TortaVia.NetTrmp.Notification.SQLServerDAL.Warning
{
	public class MyselfDeleteInfo : IMyselfDeleteInfo
	{

		#region sql语句

		//插入sql语句
		#pragma warning disable 169
		public static readonly string insertsql = @"insert into [tdWarn_Myself_Deleteinfo]([DeleteId],[Message_ID],[UserID],[Add_Time]) values (@DeleteId,@Message_ID,@UserID,@Add_Time)";

		//更新sql语句
		public static readonly string updatesql = @"update [tdWarn_Myself_Deleteinfo] set [Message_ID]=@Message_ID,[UserID]=@UserID,[Add_Time]=@Add_Time WHERE [DeleteId]=@DeleteId";
		#pragma warning restore 169
		#endregion sql语句

		/// <summary>
		/// 将模型转换为参数
		/// </summary>
		/// <param name="model">传入的模型</param>
		/// <returns>传出的参数</returns>
		public static SqlParameter[] GetModelPara(MyselfDeleteInfoModel model)
		{
            // These names must match the placeholders in both insertsql and updatesql, because Add
            // and Update pass this array to them unchanged. A null AddTime is sent as DBNull, so
            // the column is stored as SQL NULL.
            SqlParameter[] parameters = new[]{
				new SqlParameter("@DeleteId",SqlDbType.UniqueIdentifier){SqlValue=model.DeleteId},//主键ID
				new SqlParameter("@Message_ID",SqlDbType.UniqueIdentifier){SqlValue=model.MessageId},//所删除的消息ID
				new SqlParameter("@UserID",SqlDbType.VarChar){SqlValue=model.UserId},//预警人ID
				new SqlParameter("@Add_Time",SqlDbType.DateTime){SqlValue=(model.AddTime==null)?(object)DBNull.Value:model.AddTime},//添加时间
            };

			return parameters;
		}


		/// <summary>
		/// 添加
		/// </summary>
		/// <param name="model">添加的模型</param>
		/// <returns>是否成功</returns>
		public bool Add(MyselfDeleteInfoModel model)
        {
            return SqlHelper.ExecuteNonQuery(insertsql, GetModelPara(model)) > 0;
		}


		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="model">更新的模型</param>
		/// <returns>是否成功</returns>
		public bool Update(MyselfDeleteInfoModel model)
        {
            // Rows are matched on DeleteId, so a model whose DeleteId has no row updates nothing
            // and returns false rather than raising an error.
            return SqlHelper.ExecuteNonQuery(updatesql, GetModelPara(model)) > 0;
		}


		/// <summary>
		/// 删除
		/// </summary>
		/// <param name="DeleteId">用于删除的条件</param>
		/// <returns>是否成功</returns>
		public bool Delete(Guid DeleteId)
		{
			StringBuilder strSql = new StringBuilder();

			strSql.Append(@"DELETE FROM [tdWarn_Myself_Deleteinfo] WHERE  [DeleteId]=@DeleteId ");

			SqlParameter[] parameters ={
                                         	   new SqlParameter("@DeleteId",SqlDbType.UniqueIdentifier){SqlValue=DeleteId}
                                  	   };

            // Deleting the same DeleteId twice returns true and then false.
            return SqlHelper.ExecuteNonQuery(strSql.ToString(),parameters) > 0;
		}

		/// <summary>
		/// Each nullable argument adds one AND filter only when it has a value. Passing all nulls
		/// returns every row, limited only by the paging that pageInfo applies.
		/// </summary>
		public List<T> Search<T>(Guid? DeleteId, Guid? Message_ID, string UserID, DateTime? Add_Time, PageInfo pageInfo) where T : MyselfDeleteInfoModel, new()
		{
			StringBuilder strSql = new StringBuilder();
			List<SqlParameter> param = new List<SqlParameter>();

			strSql.Append(@"SELECT * FROM [tdWarn_Myself_Deleteinfo] WHERE 1=1 ");
            if (DeleteId.HasValue)
            {
                strSql.Append(" AND [DeleteId] = @DeleteId ");
                param.Add(new SqlParameter("@DeleteId", System.Data.SqlDbType.UniqueIdentifier, 16){SqlValue=DeleteId.Value});
            }
            if (Message_ID.HasValue)
            {
                strSql.Append(" AND [Message_ID] = @Message_ID ");
                param.Add(new SqlParameter("@Message_ID", System.Data.SqlDbType.UniqueIdentifier, 16){SqlValue=Message_ID.Value});
            }
            if (UserID != null)
            {
                // LIKE lets the caller pass wildcards: "ab%" matches any user ID that starts with
                // ab, and a plain value acts as an equality test. An empty string is not null, so
                // it still adds this filter.
                strSql.Append(" AND [UserID] like @UserID ");
                param.Add(new SqlParameter("@UserID", System.Data.SqlDbType.VarChar, 32){SqlValue=UserID});
            }
            if (Add_Time.HasValue)
            {
                // The stored value must match exactly, so a date with no time part matches only
                // rows stored at midnight.
                strSql.Append(" AND [Add_Time] = @Add_Time ");
                param.Add(new SqlParameter("@Add_Time", System.Data.SqlDbType.DateTime){SqlValue=Add_Time.Value});
            }

			var sqlParameters = param.ToArray();
			// DoPageInfo receives the builder and this same array, and the SQL it returns runs
			// with these parameters. For example, a Message_ID and "u%" give "WHERE 1=1 AND
			// [Message_ID] = @Message_ID AND [UserID] like @UserID " with two parameters before
			// paging.
			var sql = SqlHelper.DoPageInfo(strSql, sqlParameters, pageInfo);
			var dt = SqlHelper.ExecuteDataTable(sql, sqlParameters);
			return MyselfDeleteInfoModel.DataTableToList<T>(dt);
		}

		/// <summary>
		/// 删除
		/// </summary>
		/// <param name="messageId">消息主键</param>
		/// <returns>是否成功</returns>
		public bool DeleteByMessageID(Guid messageId)
		{
			StringBuilder strSql = new StringBuilder();

			strSql.Append(@"DELETE FROM [tdWarn_Myself_Deleteinfo] WHERE  [Message_ID]=@Message_ID ");

			SqlParameter[] parameters ={
                                         	   new SqlParameter("@Message_ID",SqlDbType.UniqueIdentifier){SqlValue=messageId}
                                  	   };

            // Removes the message's rows for all users, and returns false if the message had none.
            return SqlHelper.ExecuteNonQuery(strSql.ToString(), parameters) > 0;
		}
	}
}
