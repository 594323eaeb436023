using System.IO;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// Data that writes itself as XML (a card's data: <see cref="CardData.SaveXml(Stream)"/>); what
	/// a kind's digest transform reads.
	/// </summary>
	public interface IXmlExportable
	{
		void SaveXml(Stream stream);
	}

	public partial class CardData : IXmlExportable
	{
	}
}
