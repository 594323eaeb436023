/*
 * Describes one key-set column of a view: its source table and alias, SQL type, nullability and
 * owning view element index.
 */
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Scripting.View
{
	internal sealed class KeySetColumnInfo
	{
		public KeySetColumnInfo() 
		{
		}

		/// <summary>
		/// Joins alias, name and index with underscores: alias "t", Name "Id" and index 2 give
		/// "t_Id_2". A fresh instance with nulls and a zero index gives "__0".
		/// </summary>
		public string KeySetColumnName
		{
			get
			{
				return string.Format("{0}_{1}_{2}", TableAlias, Name, ViewElementIndex);
			}
		}

		public string Name { get; set; }
		public string TableAlias { get; set; }
		public string TableName { get; set; }
		public int ViewElementIndex { get; set; }
		public DataType SqlType { get; set; }
		public bool Nullable { get; set; }
	}
}
