using System;

namespace CalleFen.Platform.ObjectManager.Metadata
{
	/// <summary>
	/// A transformation of a card type's XML (an XSLT) for one language; its text is read when first
	/// used (TransformGetData).
	/// </summary>
	public sealed class Transformation
	{
		private readonly UserSession session;
		private string data;

		internal Transformation(UserSession session, Guid id, string alias, string name, int localeId, bool isDefault)
		{
			this.session = session;
			Id = id;
			Alias = alias;
			Name = name ?? alias;
			LocaleId = localeId;
			Default = isDefault;
		}

		public Guid Id { get; private set; }

		public string Alias { get; private set; }

		public string Name { get; private set; }

		public int LocaleId { get; private set; }

		/// <summary>The transformation used for its language when none is named.</summary>
		public bool Default { get; private set; }

		/// <summary>The transformation's text.</summary>
		public object Data
		{
			get
			{
				if (data == null)
				{
					bool compressed;
					session.Server.TransformGetData(session.Id, Id, out data, out compressed);
					data = ServerXml.Decompress(data, compressed);
				}
				return data;
			}
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
