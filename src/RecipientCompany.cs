/*
 * Records which companies a message is addressed to, one tdWarn_RecipientCompany row per
 * Message_ID and CompanyID pair, with an add time and a Del_Sign flag. GetModelPara feeds both the
 * insert and the update, so their placeholder names must stay aligned with it. Rows can be removed
 * by their own key, or all at once by message. Search returns a page of filtered rows as model
 * instances.
 */
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.SQLServerDAL;
using TortaVia.NetTrmp.Notification.IDAL.Warning;
using RecipientCompanyModel = TortaVia.NetTrmp.Notification.Model.Warning.RecipientCompany;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace TortaVia.NetTrmp.Notification.SQLServerDAL.Warning
{
	public class RecipientCompany : IRecipientCompany
	{

		#region sql语句

		//插入sql语句
		#pragma warning disable 169
		public static readonly string insertsql = @"insert into [tdWarn_RecipientCompany]([RecipientCompanyId],[Message_ID],[CompanyID],[Add_Time],[Del_Sign]) values (@RecipientCompanyId,@Message_ID,@CompanyID,@Add_Time,@Del_Sign)";

		//更新sql语句
		public static readonly string updatesql = @"update [tdWarn_RecipientCompany] set [Message_ID]=@Message_ID,[CompanyID]=@CompanyID,[Add_Time]=@Add_Time,[Del_Sign]=@Del_Sign WHERE [RecipientCompanyId]=@RecipientCompanyId";
		#pragma warning restore 169
		#endregion sql语句

		/// <summary>
		/// 将模型转换为参数
		/// </summary>
		/// <param name="model">传入的模型</param>
		/// <returns>传出的参数</returns>
		public static SqlParameter[] GetModelPara(RecipientCompanyModel model)
		{
			 // CompanyID is bound as VarChar with no size, so the size comes from the value. A
			 // null AddTime or DelSign is sent as DBNull.
			 SqlParameter[] parameters = new[]{
				new SqlParameter("@RecipientCompanyId",SqlDbType.UniqueIdentifier){SqlValue=model.RecipientCompanyId},//RecipientCompanyId
				new SqlParameter("@Message_ID",SqlDbType.UniqueIdentifier){SqlValue=model.MessageId},//消息ID
				new SqlParameter("@CompanyID",SqlDbType.VarChar){SqlValue=model.CompanyId},//预警对象--单位ID
				new SqlParameter("@Add_Time",SqlDbType.DateTime){SqlValue=(model.AddTime==null)?(object)DBNull.Value:model.AddTime},//添加时间
				new SqlParameter("@Del_Sign",SqlDbType.Int){SqlValue=(model.DelSign==null)?(object)DBNull.Value:model.DelSign},//删除标志:1删除
            };

			return parameters;
		}


		/// <summary>
		/// 添加
		/// </summary>
		/// <param name="model">添加的模型</param>
		/// <returns>是否成功</returns>
		public bool Add(RecipientCompanyModel model)
        {
            return SqlHelper.ExecuteNonQuery(insertsql, GetModelPara(model)) > 0;
		}


		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="model">更新的模型</param>
		/// <returns>是否成功</returns>
		public bool Update(RecipientCompanyModel model)
        {
            // Del_Sign is written like any other column here, so setting it to 1 through Update
            // leaves the row in the table. Delete and DeleteByMessage are the methods that remove
            // rows.
            return SqlHelper.ExecuteNonQuery(updatesql, GetModelPara(model)) > 0;
		}


		/// <summary>
		/// 删除
		/// </summary>
		/// <param name="RecipientCompanyId">用于删除的条件</param>
		/// <returns>是否成功</returns>
		public bool Delete(Guid RecipientCompanyId)
		{
			StringBuilder strSql = new StringBuilder();

			strSql.Append(@"DELETE FROM [tdWarn_RecipientCompany] WHERE  [RecipientCompanyId]=@RecipientCompanyId ");

			SqlParameter[] parameters ={
                                         	   new SqlParameter("@RecipientCompanyId",SqlDbType.UniqueIdentifier){SqlValue=RecipientCompanyId}
                                  	   };

            // False means no row had that RecipientCompanyId.
            return SqlHelper.ExecuteNonQuery(strSql.ToString(),parameters) > 0;
		}

		/// <summary>
		/// Filters combine with AND, and a null argument skips its filter, so only non-null
		/// arguments narrow the result.
		/// </summary>
		public List<T> Search<T>(Guid? RecipientCompanyId, Guid? Message_ID, string CompanyID, DateTime? Add_Time, int? Del_Sign, PageInfo pageInfo) where T : RecipientCompanyModel, new()
		{
			StringBuilder strSql = new StringBuilder();
			List<SqlParameter> param = new List<SqlParameter>();

			strSql.Append(@"SELECT * FROM [tdWarn_RecipientCompany] WHERE 1=1 ");
            if (RecipientCompanyId.HasValue)
            {
                strSql.Append(" AND [RecipientCompanyId] = @RecipientCompanyId ");
                param.Add(new SqlParameter("@RecipientCompanyId", System.Data.SqlDbType.UniqueIdentifier, 16){SqlValue=RecipientCompanyId.Value});
            }
            if (Message_ID.HasValue)
            {
                strSql.Append(" AND [Message_ID] = @Message_ID ");
                param.Add(new SqlParameter("@Message_ID", System.Data.SqlDbType.UniqueIdentifier, 16){SqlValue=Message_ID.Value});
            }
            if (CompanyID != null)
            {
                // The caller's value is used as a LIKE pattern: "C1" alone matches only CompanyID
                // C1, while "C1%" also matches IDs that start with C1.
                strSql.Append(" AND [CompanyID] like @CompanyID ");
                param.Add(new SqlParameter("@CompanyID", System.Data.SqlDbType.VarChar, 32){SqlValue=CompanyID});
            }
            if (Add_Time.HasValue)
            {
                strSql.Append(" AND [Add_Time] = @Add_Time ");
                param.Add(new SqlParameter("@Add_Time", System.Data.SqlDbType.DateTime){SqlValue=Add_Time.Value});
            }
            if (Del_Sign.HasValue)
            {
                // Filtering on Del_Sign is opt-in: when it is null, rows with every Del_Sign
                // value, including NULL and 1, are returned.
                strSql.Append(" AND [Del_Sign] = @Del_Sign ");
                param.Add(new SqlParameter("@Del_Sign", System.Data.SqlDbType.Int, 4){SqlValue=Del_Sign.Value});
            }

			var sqlParameters = param.ToArray();
			// The paged SQL text comes from DoPageInfo and runs with the same parameter array
			// built above.
			var sql = SqlHelper.DoPageInfo(strSql, sqlParameters, pageInfo);
			var dt = SqlHelper.ExecuteDataTable(sql, sqlParameters);
			// The model's DataTableToList turns each DataTable row into one T.
			return RecipientCompanyModel.DataTableToList<T>(dt);
		}

        /// <summary>
        /// 根据消息删除
        /// </summary>
        /// <param name="gMessageID">消息ID</param>
        /// <returns>删除是否成功</returns>
        public bool DeleteByMessage(Guid gMessageID)
        {
            // Deletes every company row tied to the message, whatever its Del_Sign, and returns
            // false when the message had none.
            var sql = "DELETE FROM [tdWarn_RecipientCompany] WHERE  [Message_ID]=@Message_ID ";
            var parameters = new[] {
                new SqlParameter("@Message_ID",SqlDbType.UniqueIdentifier) { SqlValue = gMessageID } };
            return SqlHelper.ExecuteNonQuery(sql, parameters) > 0;
        }
	}
}
