/*
 * Declares data access for reminder categories: add, update, delete by Guid and a Search with an
 * optional filter per column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;
using MessageTypeModel = TortaVia.NetTrmp.Notification.Model.Warning.MessageType;

namespace TortaVia.NetTrmp.Notification.IDAL.Warning
{
	/// <summary>
	/// Data access for tdWarn_Type, the reminder categories.
	/// </summary>
	public interface IMessageType
	{
		bool Add(MessageTypeModel model);
		bool Update(MessageTypeModel model);
		bool Delete(Guid Type_ID);
		/// <summary>
		/// T must be a MessageType with a parameterless constructor, which is what
		/// ModelBase.DataTableToList needs.
		/// </summary>
		List<T> Search<T>(Guid? Type_ID, int? Type_Code, string Type_Name, string Show_Name, string Url, int? PostBack_Status, int? Show_Type, DateTime? Add_Time, DateTime? Update_Time, int? Del_Sign, string Creator, PageInfo pageInfo) where T : MessageTypeModel, new();
	}
}
