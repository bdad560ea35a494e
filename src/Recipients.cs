/*
 * Keeps the per-user recipient list of messages in tdWarn_Recipients, one row per Message_ID and
 * UserID with an add time and a Del_Sign flag, keyed by RecipientsId. Insert and update both take
 * their parameters from GetModelPara. Delete removes one row by key, and DeleteByMessageID removes
 * a message's rows for all users or for a single user. Search returns a filtered page mapped into
 * T, and each write reports success when SqlHelper.ExecuteNonQuery returns a count above zero.
 */
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.SQLServerDAL;
using TortaVia.NetTrmp.Notification.IDAL.Warning;
using RecipientsModel = TortaVia.NetTrmp.Notification.Model.Warning.Recipients;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace TortaVia.NetTrmp.Notification.SQLServerDAL.Warning
{
    public class Recipients : IRecipients
    {

        #region sql语句

        //插入sql语句
        #pragma warning disable 169
        public static readonly string insertsql = @"insert into [tdWarn_Recipients]([RecipientsId],[Message_ID],[UserID],[Add_Time],[Del_Sign]) values (@RecipientsId,@Message_ID,@UserID,@Add_Time,@Del_Sign)";

        //更新sql语句
        public static readonly string updatesql = @"update [tdWarn_Recipients] set [Message_ID]=@Message_ID,[UserID]=@UserID,[Add_Time]=@Add_Time,[Del_Sign]=@Del_Sign WHERE [RecipientsId]=@RecipientsId";
        #pragma warning restore 169
        #endregion sql语句

        /// <summary>
        /// 将模型转换为参数
        /// </summary>
        /// <param name="model">传入的模型</param>
        /// <returns>传出的参数</returns>
        public static SqlParameter[] GetModelPara(RecipientsModel model)
        {
            // Five parameters mirror the five columns. AddTime and DelSign fall back to DBNull
            // when null, while RecipientsId, MessageId and UserId are assigned directly.
            SqlParameter[] parameters = new[]{
                new SqlParameter("@RecipientsId",SqlDbType.UniqueIdentifier){SqlValue=model.RecipientsId},//RecipientsId
                new SqlParameter("@Message_ID",SqlDbType.UniqueIdentifier){SqlValue=model.MessageId},//消息ID
                new SqlParameter("@UserID",SqlDbType.VarChar){SqlValue=model.UserId},//预警接收人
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
        public bool Add(RecipientsModel model)
        {
            return SqlHelper.ExecuteNonQuery(insertsql, GetModelPara(model)) > 0;
        }


        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model">更新的模型</param>
        /// <returns>是否成功</returns>
        public bool Update(RecipientsModel model)
        {
            // Update replaces all four non-key columns, so a partly filled model overwrites the
            // other columns with whatever it holds, including NULL for an unset AddTime or
            // DelSign.
            return SqlHelper.ExecuteNonQuery(updatesql, GetModelPara(model)) > 0;
        }


        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="RecipientsId">用于删除的条件</param>
        /// <returns>是否成功</returns>
        public bool Delete(Guid RecipientsId)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append(@"DELETE FROM [tdWarn_Recipients] WHERE  [RecipientsId]=@RecipientsId ");

            SqlParameter[] parameters ={
                                   	   new SqlParameter("@RecipientsId",SqlDbType.UniqueIdentifier){SqlValue=RecipientsId}
                                  	   };

            // Returns false when the RecipientsId matched no row.
            return SqlHelper.ExecuteNonQuery(strSql.ToString(),parameters) > 0;
        }

        public List<T> Search<T>(Guid? RecipientsId, Guid? Message_ID, string UserID, DateTime? Add_Time, int? Del_Sign, PageInfo pageInfo) where T : RecipientsModel, new()
        {
            StringBuilder strSql = new StringBuilder();
            List<SqlParameter> param = new List<SqlParameter>();

            strSql.Append(@"SELECT * FROM [tdWarn_Recipients] WHERE 1=1 ");
            if (RecipientsId.HasValue)
            {
                strSql.Append(" AND [RecipientsId] = @RecipientsId ");
                param.Add(new SqlParameter("@RecipientsId", System.Data.SqlDbType.UniqueIdentifier, 16){SqlValue=RecipientsId.Value});
            }
            if (Message_ID.HasValue)
            {
                strSql.Append(" AND [Message_ID] = @Message_ID ");
                param.Add(new SqlParameter("@Message_ID", System.Data.SqlDbType.UniqueIdentifier, 16){SqlValue=Message_ID.Value});
            }
            if (UserID != null)
            {
                // UserID is matched with LIKE here, while DeleteByMessageID below compares user
                // IDs with =.
                strSql.Append(" AND [UserID] like @UserID ");
                param.Add(new SqlParameter("@UserID", System.Data.SqlDbType.VarChar, 32){SqlValue=UserID});
            }
            if (Add_Time.HasValue)
            {
                strSql.Append(" AND [Add_Time] = @Add_Time ");
                param.Add(new SqlParameter("@Add_Time", System.Data.SqlDbType.DateTime){SqlValue=Add_Time.Value});
            }
            if (Del_Sign.HasValue)
            {
                strSql.Append(" AND [Del_Sign] = @Del_Sign ");
                param.Add(new SqlParameter("@Del_Sign", System.Data.SqlDbType.Int, 4){SqlValue=Del_Sign.Value});
            }

            var sqlParameters = param.ToArray();
            // The paged statement from DoPageInfo runs with the same parameters, and
            // DataTableToList turns each result row into a T.
            var sql = SqlHelper.DoPageInfo(strSql, sqlParameters, pageInfo);
            var dt = SqlHelper.ExecuteDataTable(sql, sqlParameters);
            return RecipientsModel.DataTableToList<T>(dt);
        }

        /// <summary>
        /// 根据消息删除
        /// </summary>
        /// <param name="gMessageID">消息ID</param>
        /// <param name="sCurUserID">当前接收人</param>
        /// <returns>删除是否成功</returns>
        public bool DeleteByMessageID(Guid gMessageID, string sCurUserID)
        {
            // Message_ID is always a condition, so this never deletes rows that belong to other
            // messages.
            var sb = new StringBuilder("DELETE FROM [tdWarn_Recipients] WHERE [Message_ID]=@Message_ID ");
            var param = new List<SqlParameter>() {
                new SqlParameter("@Message_ID", SqlDbType.UniqueIdentifier) { SqlValue = gMessageID} };
            // A null, empty or whitespace-only sCurUserID skips the user filter and deletes the
            // message's rows for every recipient; otherwise only that user's rows are deleted. For
            // example, "u1" deletes the rows with this Message_ID and UserID u1, while "  "
            // deletes all rows for the message.
            if (!string.IsNullOrWhiteSpace(sCurUserID))
            {
                sb.Append(" AND [UserID]=@UserID ");
                param.Add(new SqlParameter("@UserID", SqlDbType.VarChar) { SqlValue = sCurUserID });
            }


            // Returns false when nothing matched, for example when the user had no row for this
            // message.
            return SqlHelper.ExecuteNonQuery(sb.ToString(), param.ToArray()) > 0;
        }
    }
}
