/*
 * Persists per-user attention settings in tdWarn_PersonalAttention. Each row pairs a Type_ID and a
 * UserID with an IsAttention flag and an add time, keyed by PersonalAttentionId. Add and Update
 * bind the same five parameters from GetModelPara, and Delete removes a row by key. Search adds
 * optional filters to a paged SELECT and maps the resulting table into T instances.
 */
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.SQLServerDAL;
using TortaVia.NetTrmp.Notification.IDAL.Warning;
using PersonalAttentionModel = TortaVia.NetTrmp.Notification.Model.Warning.PersonalAttention;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace TortaVia.NetTrmp.Notification.SQLServerDAL.Warning
{
	public class PersonalAttention : IPersonalAttention
	{

		#region sql语句

		//插入sql语句
		#pragma warning disable 169
		public static readonly string insertsql = @"insert into [tdWarn_PersonalAttention]([PersonalAttentionId],[Type_ID],[UserID],[IsAttention],[Add_Time]) values (@PersonalAttentionId,@Type_ID,@UserID,@IsAttention,@Add_Time)";

		//更新sql语句
		public static readonly string updatesql = @"update [tdWarn_PersonalAttention] set [Type_ID]=@Type_ID,[UserID]=@UserID,[IsAttention]=@IsAttention,[Add_Time]=@Add_Time WHERE [PersonalAttentionId]=@PersonalAttentionId";
		#pragma warning restore 169
		#endregion sql语句

		/// <summary>
		/// 将模型转换为参数
		/// </summary>
		/// <param name="model">传入的模型</param>
		/// <returns>传出的参数</returns>
		public static SqlParameter[] GetModelPara(PersonalAttentionModel model)
		{
			 // A null IsAttention or AddTime becomes DBNull, so that column stores NULL; the other
			 // values are bound as given. The existing comment lists 0 and 1 for IsAttention, but
			 // nothing here limits it to those values.
			 SqlParameter[] parameters = new[]{
				new SqlParameter("@PersonalAttentionId",SqlDbType.UniqueIdentifier){SqlValue=model.PersonalAttentionId},//关注ID
				new SqlParameter("@Type_ID",SqlDbType.UniqueIdentifier){SqlValue=model.TypeId},//预警类型
				new SqlParameter("@UserID",SqlDbType.VarChar){SqlValue=model.UserId},//预警人
				new SqlParameter("@IsAttention",SqlDbType.Int){SqlValue=(model.IsAttention==null)?(object)DBNull.Value:model.IsAttention},//是否关注:0不关注,1关注
				new SqlParameter("@Add_Time",SqlDbType.DateTime){SqlValue=(model.AddTime==null)?(object)DBNull.Value:model.AddTime},//添加时间
            };

			return parameters;
		}


		/// <summary>
		/// 添加
		/// </summary>
		/// <param name="model">添加的模型</param>
		/// <returns>是否成功</returns>
		public bool Add(PersonalAttentionModel model)
        {
            return SqlHelper.ExecuteNonQuery(insertsql, GetModelPara(model)) > 0;
		}


		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="model">更新的模型</param>
		/// <returns>是否成功</returns>
		public bool Update(PersonalAttentionModel model)
        {
            // Rows are matched on PersonalAttentionId alone, and every other column, including
            // Type_ID and UserID, is overwritten from the model.
            return SqlHelper.ExecuteNonQuery(updatesql, GetModelPara(model)) > 0;
		}


		/// <summary>
		/// 删除
		/// </summary>
		/// <param name="PersonalAttentionId">用于删除的条件</param>
		/// <returns>是否成功</returns>
		public bool Delete(Guid PersonalAttentionId)
		{
			StringBuilder strSql = new StringBuilder();

			strSql.Append(@"DELETE FROM [tdWarn_PersonalAttention] WHERE  [PersonalAttentionId]=@PersonalAttentionId ");

			SqlParameter[] parameters ={
                                         	   new SqlParameter("@PersonalAttentionId",SqlDbType.UniqueIdentifier){SqlValue=PersonalAttentionId}
                                  	   };

            // False means no row had that PersonalAttentionId.
            return SqlHelper.ExecuteNonQuery(strSql.ToString(),parameters) > 0;
		}

		public List<T> Search<T>(Guid? PersonalAttentionId, Guid? Type_ID, string UserID, int? IsAttention, DateTime? Add_Time, PageInfo pageInfo) where T : PersonalAttentionModel, new()
		{
			StringBuilder strSql = new StringBuilder();
			List<SqlParameter> param = new List<SqlParameter>();

			strSql.Append(@"SELECT * FROM [tdWarn_PersonalAttention] WHERE 1=1 ");
            if (PersonalAttentionId.HasValue)
            {
                strSql.Append(" AND [PersonalAttentionId] = @PersonalAttentionId ");
                param.Add(new SqlParameter("@PersonalAttentionId", System.Data.SqlDbType.UniqueIdentifier, 16){SqlValue=PersonalAttentionId.Value});
            }
            if (Type_ID.HasValue)
            {
                strSql.Append(" AND [Type_ID] = @Type_ID ");
                param.Add(new SqlParameter("@Type_ID", System.Data.SqlDbType.UniqueIdentifier, 16){SqlValue=Type_ID.Value});
            }
            if (UserID != null)
            {
                // A non-null UserID is matched with LIKE, so any % or _ in it acts as a wildcard.
                strSql.Append(" AND [UserID] like @UserID ");
                param.Add(new SqlParameter("@UserID", System.Data.SqlDbType.VarChar, 32){SqlValue=UserID});
            }
            if (IsAttention.HasValue)
            {
                strSql.Append(" AND [IsAttention] = @IsAttention ");
                // The comparison is exact, so passing 0 matches rows stored as 0 but not rows
                // where the column is NULL.
                param.Add(new SqlParameter("@IsAttention", System.Data.SqlDbType.Int, 4){SqlValue=IsAttention.Value});
            }
            if (Add_Time.HasValue)
            {
                strSql.Append(" AND [Add_Time] = @Add_Time ");
                param.Add(new SqlParameter("@Add_Time", System.Data.SqlDbType.DateTime){SqlValue=Add_Time.Value});
            }

			var sqlParameters = param.ToArray();
			// DoPageInfo receives the builder and the same parameter array, and ExecuteDataTable
			// runs the SQL it returns with those parameters.
			var sql = SqlHelper.DoPageInfo(strSql, sqlParameters, pageInfo);
			var dt = SqlHelper.ExecuteDataTable(sql, sqlParameters);
			return PersonalAttentionModel.DataTableToList<T>(dt);
		}
	}
}
