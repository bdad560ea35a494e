/*
 * Holds one reminder category row; every property but TypeId can hold null, which is what
 * ModelBase.DataTableToList leaves on a NULL column.
 */
using System;

namespace TortaVia.NetTrmp.Notification.Model.Warning
{
	/// <summary>
	/// A row of tdWarn_Type, a reminder category.
	/// </summary>
	public class MessageType : ModelBase
	{
		public Guid TypeId { get; set; }
		public int? TypeCode { get; set; }
		public string TypeName { get; set; }
		public string ShowName { get; set; }
		public string Url { get; set; }
		public int? PostBackStatus { get; set; }
		/// <summary>
		/// The tests expect ShowType 1 to keep a category out of the reminder menu.
		/// </summary>
		public int? ShowType { get; set; }
		public DateTime? AddTime { get; set; }
		public DateTime? UpdateTime { get; set; }
		public int? DelSign { get; set; }
		public string Creator { get; set; }
	}
}
