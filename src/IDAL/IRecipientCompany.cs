/*
 * Declares data access for the companies a reminder is sent to: add, update and delete of one row,
 * a Search, and a delete that takes the message id instead of the row id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;
using RecipientCompanyModel = TortaVia.NetTrmp.Notification.Model.Warning.RecipientCompany;

namespace TortaVia.NetTrmp.Notification.IDAL.Warning
{
	/// <summary>
	/// Data access for tdWarn_RecipientCompany, the companies a message is sent to.
	/// </summary>
	public interface IRecipientCompany
	{
		bool Add(RecipientCompanyModel model);
		bool Update(RecipientCompanyModel model);
		bool Delete(Guid RecipientCompanyId);
		List<T> Search<T>(Guid? RecipientCompanyId, Guid? Message_ID, string CompanyID, DateTime? Add_Time, int? Del_Sign, PageInfo pageInfo) where T : RecipientCompanyModel, new();
		bool DeleteByMessage(Guid gMessageID);
	}
}
