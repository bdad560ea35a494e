/*
 * Reads and writes rows of the tdWarn_MessageInfo table through SqlHelper, always with
 * parameterised SQL. Add and Update share GetModelPara, which supplies every parameter named in
 * insertsql and updatesql, so a column change has to be made in all three places. Search builds a
 * filtered SELECT from whichever arguments are given, passes it through SqlHelper.DoPageInfo for
 * paging and turns the rows into model objects. GetMessageInfo and GetMessageInfoWithNum both work
 * out the set of messages a user may see, from direct and company recipients, and return a raw
 * DataTable of either message rows or per-type counts.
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
	/// <summary>
	/// Holds no instance state, because both SQL strings are static readonly, so one instance can
	/// serve any number of calls.
	/// </summary>
	public  class MessageInfo : IMessageInfo
	{
        #region sql语句
        /// <summary>
        /// The column list and parameter names must stay in step with GetModelPara. Message_ID
        /// comes from the caller's model and is not generated here.
        /// </summary>
        public static readonly string insertsql = "insert into [tdWarn_MessageInfo]([Message_ID],[Proj_ID],[Type_ID],[Message_Title],[Message_Content],[Url],[Handle_Status],[Recipient_Type],[Start_Time],[End_Time],[Finish_Time],[Creator],[Add_Time],[Handle_Time],[Cancel_Time]) values (@Message_ID,@Proj_ID,@Type_ID,@Message_Title,@Message_Content,@Url,@Handle_Status,@Recipient_Type,@Start_Time,@End_Time,@Finish_Time,@Creator,@Add_Time,@Handle_Time,@Cancel_Time)";

		/// <summary>
		/// Rewrites every column except the key, so the model must carry the whole row and not just
		/// the changed fields. A null nullable property clears its column.
		/// </summary>
		public static readonly string updatesql = "update [tdWarn_MessageInfo] set [Proj_ID]=@Proj_ID,[Type_ID]=@Type_ID,[Message_Title]=@Message_Title,[Message_Content]=@Message_Content,[Url]=@Url,[Handle_Status]=@Handle_Status,[Recipient_Type]=@Recipient_Type,[Start_Time]=@Start_Time,[End_Time]=@End_Time,[Finish_Time]=@Finish_Time,[Creator]=@Creator,[Add_Time]=@Add_Time,[Handle_Time]=@Handle_Time,[Cancel_Time]=@Cancel_Time WHERE [Message_ID]=@Message_ID";
		#endregion
		
		#region 获取参数
		/// <summary>
		/// 设置参数值
		/// </summary>
		public static SqlParameter[] GetModelPara(TortaVia.NetTrmp.Notification.Model.Warning.MessageInfo model)
		{
			// Properties read with ?? are nullable and go to the database as DBNull when they have
			// no value. Message_ID, Type_ID, Message_Content, Handle_Status, Recipient_Type,
			// Creator and Add_Time are passed without a null substitute.
			SqlParameter[] parameters = new SqlParameter[]{
					new SqlParameter("@Message_ID", SqlDbType.UniqueIdentifier){ SqlValue = model.MessageId},
					new SqlParameter("@Proj_ID", SqlDbType.UniqueIdentifier){ SqlValue = model.ProjId ?? (object)DBNull.Value},
					new SqlParameter("@Type_ID", SqlDbType.UniqueIdentifier){ SqlValue = model.TypeId},
					new SqlParameter("@Message_Title", SqlDbType.NVarChar){ SqlValue = model.MessageTitle ?? (object)DBNull.Value},
					new SqlParameter("@Message_Content", SqlDbType.NVarChar){ SqlValue = model.MessageContent},
					new SqlParameter("@Url", SqlDbType.NVarChar){ SqlValue = model.Url ?? (object)DBNull.Value},
					new SqlParameter("@Handle_Status", SqlDbType.Int){ SqlValue = model.HandleStatus},
					new SqlParameter("@Recipient_Type", SqlDbType.Int){ SqlValue = model.RecipientType},
					new SqlParameter("@Start_Time", SqlDbType.DateTime){ SqlValue = model.StartTime ?? (object)DBNull.Value},
					new SqlParameter("@End_Time", SqlDbType.DateTime){ SqlValue = model.EndTime ?? (object)DBNull.Value},
					new SqlParameter("@Finish_Time", SqlDbType.DateTime){ SqlValue = model.FinishTime ?? (object)DBNull.Value},
					new SqlParameter("@Creator", SqlDbType.VarChar){ SqlValue = model.Creator},
					new SqlParameter("@Add_Time", SqlDbType.DateTime){ SqlValue = model.AddTime},
					new SqlParameter("@Handle_Time", SqlDbType.DateTime){ SqlValue = model.HandleTime ?? (object)DBNull.Value},
					new SqlParameter("@Cancel_Time", SqlDbType.DateTime){ SqlValue = model.CancelTime ?? (object)DBNull.Value}
					};			
			return parameters;
		}
		#endregion
		#region 新增方法
		public bool Add(TortaVia.NetTrmp.Notification.Model.Warning.MessageInfo model)
        {
			 // True when at least one row was inserted. This method has no catch of its own, so a
			 // database error is not turned into false here.
			 return 0 < SqlHelper.ExecuteNonQuery(insertsql, GetModelPara(model), CommandType.Text);
        }
        #endregion
		#region 修改方法
		public bool Update(TortaVia.NetTrmp.Notification.Model.Warning.MessageInfo model)
		{
			// Returns false when no row has the model's Message_ID, because zero rows are
			// affected.
			return 0 < SqlHelper.ExecuteNonQuery(updatesql, GetModelPara(model), CommandType.Text);
		}
		#endregion
		#region 删除方法
		public bool Delete(Guid Message_ID)
        {
        StringBuilder strSql = new StringBuilder();
			strSql.Append("DELETE FROM [tdWarn_MessageInfo] WHERE  [Message_ID]=@Message_ID ");
			SqlParameter[] parameters ={
			new SqlParameter("@Message_ID",SqlDbType.UniqueIdentifier){SqlValue=Message_ID}};
			// Deleting an id that does not exist gives false rather than an error.
			return 0 < SqlHelper.ExecuteNonQuery(strSql.ToString(), parameters, CommandType.Text);
		}
		#endregion	

		#region 条件查询
		public List<T> Search<T>(Guid? Message_ID, Guid? Proj_ID, Guid? Type_ID, string Message_Title, string Message_Content, string Url, int? Handle_Status, int? Recipient_Type, DateTime? Start_Time, DateTime? End_Time, DateTime? Finish_Time, string Creator, DateTime? Add_Time, DateTime? Handle_Time, DateTime? Cancel_Time,PageInfo pageInfo) where T : TortaVia.NetTrmp.Notification.Model.Warning.MessageInfo, new()
		{
			StringBuilder strSql = new StringBuilder();
			List<SqlParameter> paras = new List<SqlParameter>();
			// WHERE 1=1 lets every optional filter below begin with AND, whichever of them are
			// present.
			strSql.Append("SELECT * FROM [tdWarn_MessageInfo] WHERE 1=1 ");
			
			// Each filter is added only when its argument is non-null. With every argument null,
			// all rows are selected, subject to paging.
			if (Message_ID.HasValue)
			{
				strSql.Append(" AND [Message_ID] = @Message_ID ");				
				paras.Add(new SqlParameter("@Message_ID", SqlDbType.UniqueIdentifier, 16) { SqlValue=Message_ID.Value});
			}
			if (Proj_ID.HasValue)
			{
				strSql.Append(" AND [Proj_ID] = @Proj_ID ");				
				paras.Add(new SqlParameter("@Proj_ID", SqlDbType.UniqueIdentifier, 16) { SqlValue=Proj_ID.Value});
			}
			if (Type_ID.HasValue)
			{
				strSql.Append(" AND [Type_ID] = @Type_ID ");				
				paras.Add(new SqlParameter("@Type_ID", SqlDbType.UniqueIdentifier, 16) { SqlValue=Type_ID.Value});
			}
			// String filters use LIKE with the value as given, so the caller supplies any % or _
			// wildcards. For example, "%late%" finds titles that contain it, while "late" matches
			// only that exact title. An empty string is still a filter, not a skip.
			if (Message_Title != null)
			{
				strSql.Append(" AND [Message_Title] like @Message_Title ");				
				paras.Add(new SqlParameter("@Message_Title", SqlDbType.NVarChar, 56) { SqlValue=Message_Title});
			}
			if (Message_Content != null)
			{
				strSql.Append(" AND [Message_Content] like @Message_Content ");				
				paras.Add(new SqlParameter("@Message_Content", SqlDbType.NVarChar, 512) { SqlValue=Message_Content});
			}
			if (Url != null)
			{
				strSql.Append(" AND [Url] like @Url ");				
				paras.Add(new SqlParameter("@Url", SqlDbType.NVarChar, 256) { SqlValue=Url});
			}
			if (Handle_Status.HasValue)
			{
				strSql.Append(" AND [Handle_Status] = @Handle_Status ");				
				paras.Add(new SqlParameter("@Handle_Status", SqlDbType.Int, 4) { SqlValue=Handle_Status.Value});
			}
			if (Recipient_Type.HasValue)
			{
				strSql.Append(" AND [Recipient_Type] = @Recipient_Type ");				
				paras.Add(new SqlParameter("@Recipient_Type", SqlDbType.Int, 4) { SqlValue=Recipient_Type.Value});
			}
			// Time filters use exact equality, so a date passed with a zero time part matches only
			// rows stored at exactly midnight.
			if (Start_Time.HasValue)
			{
				strSql.Append(" AND [Start_Time] = @Start_Time ");				
				paras.Add(new SqlParameter("@Start_Time", SqlDbType.DateTime) { SqlValue=Start_Time.Value});
			}
			if (End_Time.HasValue)
			{
				strSql.Append(" AND [End_Time] = @End_Time ");				
				paras.Add(new SqlParameter("@End_Time", SqlDbType.DateTime) { SqlValue=End_Time.Value});
			}
			if (Finish_Time.HasValue)
			{
				strSql.Append(" AND [Finish_Time] = @Finish_Time ");				
				paras.Add(new SqlParameter("@Finish_Time", SqlDbType.DateTime) { SqlValue=Finish_Time.Value});
			}
			if (Creator != null)
			{
				strSql.Append(" AND [Creator] like @Creator ");				
				paras.Add(new SqlParameter("@Creator", SqlDbType.VarChar, 32) { SqlValue=Creator});
			}
			if (Add_Time.HasValue)
			{
				strSql.Append(" AND [Add_Time] = @Add_Time ");				
				paras.Add(new SqlParameter("@Add_Time", SqlDbType.DateTime) { SqlValue=Add_Time.Value});
			}
			if (Handle_Time.HasValue)
			{
				strSql.Append(" AND [Handle_Time] = @Handle_Time ");				
				paras.Add(new SqlParameter("@Handle_Time", SqlDbType.DateTime) { SqlValue=Handle_Time.Value});
			}
			if (Cancel_Time.HasValue)
			{
				strSql.Append(" AND [Cancel_Time] = @Cancel_Time ");				
				paras.Add(new SqlParameter("@Cancel_Time", SqlDbType.DateTime) { SqlValue=Cancel_Time.Value});
			}
			#region
			// The same array is passed to DoPageInfo and to the query. DoPageInfo adds no
			// parameters of its own, so the paged SQL needs only these.
			SqlParameter[] parameters = paras.ToArray();
            string sql = SqlHelper.DoPageInfo(strSql, parameters, pageInfo);
            DataTable dt = SqlHelper.ExecuteDataTable(sql, parameters, CommandType.Text);
            // The new() constraint on T lets the model's DataTableToList create T instances from
            // the rows.
            return TortaVia.NetTrmp.Notification.Model.Warning.MessageInfo.DataTableToList<T>(dt);
            #endregion
		}
        #endregion
        #region 消息提醒
        /// <summary>
        /// 获取消息提醒消息
        /// </summary>
        /// <param name="sCurUserID">用户ID</param>
        /// <param name="sCurCompanyID">企业ID</param>
        /// <returns></returns>
        public DataTable GetMessageInfo(string sCurUserID, string sCurCompanyID, string sMessageType_ID)
		{
            StringBuilder _strSql = new StringBuilder();
            List<SqlParameter> paras = new List<SqlParameter>();
            // Derived table a is the set of message ids the user may see: ids addressed to the
            // user directly, plus ids addressed to the user's company. UNION drops duplicates, so
            // a message addressed both ways appears only once.
            _strSql.Append("select * from (select Message_ID from tdWarn_Recipients where userid=@UserID");
            _strSql.Append(" union ");
            // A company row matches when its CompanyID equals the caller's id, or is a prefix
            // followed by a colon. For example, row "C1" matches caller "C1:D7" because "C1:D7"
            // LIKE "C1:%". The delete-list exclusion sits only inside this branch, so it applies
            // to company-addressed messages and not to direct ones.
            _strSql.Append("select Message_ID from tdWarn_RecipientCompany where (CompanyID=@CompanyID  or @CompanyID Like CompanyID+':%') and Message_ID not in(select Message_ID from tdWarn_Myself_Deleteinfo where userid=@UserID))");
            // Keeps only open messages: those with no Finish_Time or one later than the server's
            // current time, and with Handle_Status other than 1.
            _strSql.Append(" a inner join tdWarn_MessageInfo b on a.Message_ID=b.Message_ID where (b.Finish_Time is null or b.Finish_Time>getdate()) and b.Handle_Status<>1  ");
            // Null ids become empty strings, so both parameters always carry a value. @UserID is
            // used twice in the SQL but added only once. An empty company id matches only rows
            // whose CompanyID is also empty.
            paras.Add(new SqlParameter("@UserID", SqlDbType.NVarChar) { SqlValue = sCurUserID ?? string.Empty });
            paras.Add(new SqlParameter("@CompanyID", SqlDbType.NVarChar) { SqlValue = sCurCompanyID ?? string.Empty });

            // A blank or whitespace type id means no type filter is applied.
            if (!string.IsNullOrWhiteSpace(sMessageType_ID))
			{
                _strSql.Append(" and type_id=@Type_ID");
                paras.Add(new SqlParameter("@Type_ID", SqlDbType.NVarChar) { SqlValue = sMessageType_ID });

            }
            // Sorts by type, then by title, and then by newest Start_Time within the same title.
            _strSql.Append(" order by type_id,message_title,Start_Time desc");

            return SqlHelper.ExecuteDataTable(_strSql.ToString(), paras.ToArray(), CommandType.Text);
		}
        /// <summary>
        /// 获取提醒菜单，以及数量
        /// </summary>
        /// <param name="sCurUserID"></param>
        /// <param name="sCurCompanyID"></param>
        /// <returns></returns>
        public DataTable GetMessageInfoWithNum(string sCurUserID, string sCurCompanyID)
        {
            StringBuilder _strSql = new StringBuilder();
            List<SqlParameter> paras = new List<SqlParameter>();
            // Uses the same visible-message set as GetMessageInfo, but joins tdWarn_Type and
            // returns one row per type group. count_num is the number of open messages in that
            // group.
            _strSql.Append("select b.type_id,c.Type_Name,c.Show_Name, c.Type_Code,c.Show_Type,c.Url,count(1) count_num from (select Message_ID from tdWarn_Recipients where userid=@UserID");
            _strSql.Append(" union ");
            _strSql.Append("select Message_ID from tdWarn_RecipientCompany where (CompanyID=@CompanyID  or @CompanyID Like CompanyID+':%') and Message_ID not in(select Message_ID from tdWarn_Myself_Deleteinfo where userid=@UserID))");
            // Only types with Show_Type 0 and the one Type_Name literal are counted, so no other
            // type appears in the result.
            _strSql.Append(" a inner join tdWarn_MessageInfo b on a.Message_ID=b.Message_ID inner join tdWarn_Type c on b.Type_ID=c.Type_ID where (b.Finish_Time is null or b.Finish_Time>getdate()) and b.Handle_Status<>1 and c.Show_Type=0  and c.Type_Name='开班报告提醒'"); //现在仅仅针对的是开班 2024-03-05
            // Every non-aggregated selected column is listed here, as SQL Server requires when
            // count is used.
            _strSql.Append(" group by b.type_id,c.Show_Name,c.Type_Name, c.Type_Code, c.Show_Type,c.Url");
            paras.Add(new SqlParameter("@UserID", SqlDbType.NVarChar) { SqlValue = sCurUserID ?? string.Empty });
            paras.Add(new SqlParameter("@CompanyID", SqlDbType.NVarChar) { SqlValue = sCurCompanyID ?? string.Empty });

            return SqlHelper.ExecuteDataTable(_strSql.ToString(), paras.ToArray(), CommandType.Text);
        }
        #endregion
    }
}
