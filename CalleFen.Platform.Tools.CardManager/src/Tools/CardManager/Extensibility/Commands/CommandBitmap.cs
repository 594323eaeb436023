/*
 * Holds one bitmap entry of a command table: its GUID and resource ID, both read through the
 * table, plus the resource name of its image strip and, once that strip is loaded, its images.
 */
using System;
using System.Windows.Forms;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Tools.CardManager.Extensibility.Commands
{
	internal sealed class CommandBitmap
	{
		#region Constructors
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="CommandBitmap"/>.
		/// </summary>
		/// <param name="table">Таблица команд.</param>
		/// <param name="bitmap">Описание кнопки.</param>
        public CommandBitmap(CommandTable table, CalleFen.Platform.Xml.Schemas.Bitmap bitmap)
		{
            ID = table.ReadGuid(bitmap.guid);
            HRef = bitmap.href;
            ResID = table.ReadID(bitmap.resID);
		}
		#endregion

        public Guid ID;
        public string HRef;
        public int ResID;
        /// <summary>
        /// Stays null until the menu command service loads the strip, and stays null if the bitmap
        /// cannot be decoded.
        /// </summary>
        public ImageList ImageList;
	}
}
