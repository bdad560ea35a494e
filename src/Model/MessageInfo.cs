/*
 * Holds one reminder message row; ModelBase.DataTableToList fills each property from the column of
 * the same name once underscores are dropped.
 */
using System;

namespace TortaVia.NetTrmp.Notification.Model.Warning
{
	/// <summary>
	/// A row of tdWarn_MessageInfo, a reminder message.
	/// </summary>
	public class MessageInfo : ModelBase
	{
		public Guid MessageId { get; set; }
		public Guid? ProjId { get; set; }
		public Guid TypeId { get; set; }
		public string MessageTitle { get; set; }
		public string MessageContent { get; set; }
		public string Url { get; set; }
		/// <summary>
		/// The tests expect 1 to drop a message from the open reminders, while 2 keeps it.
		/// </summary>
		public int HandleStatus { get; set; }
		public int RecipientType { get; set; }
		public DateTime? StartTime { get; set; }
		public DateTime? EndTime { get; set; }
		public DateTime? FinishTime { get; set; }
		public string Creator { get; set; }
		public DateTime AddTime { get; set; }
		public DateTime? HandleTime { get; set; }
		public DateTime? CancelTime { get; set; }
	}
}
