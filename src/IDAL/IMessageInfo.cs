/*
 * Declares data access for reminder messages: add, update and delete of one row, a Search with an
 * optional filter per column and a PageInfo, and two DataTable reads of one user's reminders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;
using MessageInfoModel = TortaVia.NetTrmp.Notification.Model.Warning.MessageInfo;

namespace TortaVia.NetTrmp.Notification.IDAL.Warning
{
	/// <summary>
	/// Data access for tdWarn_MessageInfo, the reminder messages.
	/// </summary>
	public interface IMessageInfo
	{
		bool Add(MessageInfoModel model);
		bool Update(MessageInfoModel model);
		bool Delete(Guid Message_ID);
		List<T> Search<T>(Guid? Message_ID, Guid? Proj_ID, Guid? Type_ID, string Message_Title, string Message_Content, string Url, int? Handle_Status, int? Recipient_Type, DateTime? Start_Time, DateTime? End_Time, DateTime? Finish_Time, string Creator, DateTime? Add_Time, DateTime? Handle_Time, DateTime? Cancel_Time, PageInfo pageInfo) where T : MessageInfoModel, new();
		/// <summary>
		/// The category id comes as a string; the tests expect a blank one to select every
		/// category.
		/// </summary>
		DataTable GetMessageInfo(string sCurUserID, string sCurCompanyID, string sMessageType_ID);
		DataTable GetMessageInfoWithNum(string sCurUserID, string sCurCompanyID);
	}
}
