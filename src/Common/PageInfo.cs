namespace TortaVia.NetTrmp.Common.Model
{
	/// <summary>
	/// One page of a search: which page (from 1), how many rows a page, and the ORDER BY list the
	/// rows are numbered in. SqlHelper.DoPageInfo fills TotalCount with the rows of the whole query.
	/// </summary>
	public class PageInfo
	{
		public int PageIndex { get; set; }
		public int PageSize { get; set; }
		public string OrderBy { get; set; }
		public int TotalCount { get; set; }
	}
}
