using System;

namespace TortaVia.NetTrmp.Notification.Model.Warning
{
	/// <summary>
	/// A row of tdWarn_RecipientCompany, a company a message is sent to.
	/// </summary>
	public class RecipientCompany : ModelBase
	{
		public Guid RecipientCompanyId { get; set; }
		public Guid MessageId { get; set; }
		public string CompanyId { get; set; }
		public DateTime? AddTime { get; set; }
		public int? DelSign { get; set; }
	}
}
