using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;
using RecipientsModel = TortaVia.NetTrmp.Notification.Model.Warning.Recipients;

namespace TortaVia.NetTrmp.Notification.IDAL.Warning
{
	/// <summary>
	/// Data access for tdWarn_Recipients, the users a message is sent to.
	/// </summary>
	public interface IRecipients
	{
		bool Add(RecipientsModel model);
		bool Update(RecipientsModel model);
		bool Delete(Guid RecipientsId);
		List<T> Search<T>(Guid? RecipientsId, Guid? Message_ID, string UserID, DateTime? Add_Time, int? Del_Sign, PageInfo pageInfo) where T : RecipientsModel, new();
		bool DeleteByMessageID(Guid gMessageID, string sCurUserID);
	}
}
