using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;
using MyselfDeleteInfoModel = TortaVia.NetTrmp.Notification.Model.Warning.MyselfDeleteInfo;

namespace TortaVia.NetTrmp.Notification.IDAL.Warning
{
	/// <summary>
	/// Data access for tdWarn_Myself_Deleteinfo, the company-wide messages a user removed for themselves.
	/// </summary>
	public interface IMyselfDeleteInfo
	{
		bool Add(MyselfDeleteInfoModel model);
		bool Update(MyselfDeleteInfoModel model);
		bool Delete(Guid DeleteId);
		List<T> Search<T>(Guid? DeleteId, Guid? Message_ID, string UserID, DateTime? Add_Time, PageInfo pageInfo) where T : MyselfDeleteInfoModel, new();
		bool DeleteByMessageID(Guid messageId);
	}
}
