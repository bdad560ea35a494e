/*
 * Declares data access for a user's following of a reminder category: add, update and delete of
 * one row by its Guid, and a Search filtered by category, user, following flag or time, with a
 * PageInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;
using PersonalAttentionModel = TortaVia.NetTrmp.Notification.Model.Warning.PersonalAttention;

namespace TortaVia.NetTrmp.Notification.IDAL.Warning
{
	/// <summary>
	/// Data access for tdWarn_PersonalAttention, a user's following of a category.
	/// </summary>
	public interface IPersonalAttention
	{
		bool Add(PersonalAttentionModel model);
		bool Update(PersonalAttentionModel model);
		bool Delete(Guid PersonalAttentionId);
		List<T> Search<T>(Guid? PersonalAttentionId, Guid? Type_ID, string UserID, int? IsAttention, DateTime? Add_Time, PageInfo pageInfo) where T : PersonalAttentionModel, new();
	}
}
