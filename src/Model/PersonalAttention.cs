using System;

namespace TortaVia.NetTrmp.Notification.Model.Warning
{
	/// <summary>
	/// A row of tdWarn_PersonalAttention, a user's following of a category.
	/// </summary>
	public class PersonalAttention : ModelBase
	{
		public Guid PersonalAttentionId { get; set; }
		public Guid TypeId { get; set; }
		public string UserId { get; set; }
		public int? IsAttention { get; set; }
		public DateTime? AddTime { get; set; }
	}
}
