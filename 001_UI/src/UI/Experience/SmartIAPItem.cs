namespace UI.Experience
{
	/// <summary>
	/// What the store told about one product: its title and the code of the currency of its price.
	/// </summary>
	public class SmartIAPItem
	{
		public string title;
		public string currency;
		public decimal price;
	}
}
