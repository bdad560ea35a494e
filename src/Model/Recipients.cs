using System;

namespace TortaVia.NetTrmp.Notification.Model.Warning
{
	/// <summary>
	/// A row of tdWarn_Recipients, a user a message is sent to.
	/// </summary>
	public class Recipients : ModelBase
	{
		public Guid RecipientsId { get; set; }
		public Guid MessageId { get; set; }
		public string UserId { get; set; }
		public DateTime? AddTime { get; set; }
		public int? DelSign { get; set; }
	}
}
