using System;

namespace TortaVia.NetTrmp.Notification.Model.Warning
{
	/// <summary>
	/// A row of tdWarn_Myself_Deleteinfo, a company-wide message a user removed for themselves.
	/// </summary>
	public class MyselfDeleteInfo : ModelBase
	{
		public Guid DeleteId { get; set; }
		public Guid MessageId { get; set; }
		public string UserId { get; set; }
		public DateTime? AddTime { get; set; }
	}
}
