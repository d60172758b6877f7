using System.Collections.Generic;

namespace MVVM.Controls
{
	/// <summary>
	/// The items an IDataSourceView shows; the view binds to it and keeps which of them is active.
	/// </summary>
	public class DataSource<T>
	{
		public List<T> Items { get; }

		public DataSource(IEnumerable<T> items)
		{
			Items = new List<T>(items);
		}
	}
}
