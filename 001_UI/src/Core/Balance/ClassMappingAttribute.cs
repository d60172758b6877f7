using System;

namespace Core.Balance
{
	/// <summary>
	/// Maps a record type to the rows of one sheet of a spreadsheet; the editor importer reads the sheet and hands the
	/// rows to the collection asset of CollectionType (IInitializableCollection.Initialize), which is then saved at its
	/// OutputPath.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public class ClassMappingAttribute : Attribute
	{
		public bool Enabled { get; }

		public Type CollectionType { get; }

		public string SpreadsheetPath { get; }

		public string SheetName { get; }

		public ClassMappingAttribute(bool enabled, Type collectionType, string spreadsheetPath, string sheetName)
		{
			Enabled = enabled;
			CollectionType = collectionType;
			SpreadsheetPath = spreadsheetPath;
			SheetName = sheetName;
		}
	}
}
