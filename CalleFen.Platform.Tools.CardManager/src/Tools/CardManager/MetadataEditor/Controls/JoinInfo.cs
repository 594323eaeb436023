using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	/// <summary>
	/// A section that a view's data items may read: Name is the alias the view gives it (what a
	/// data item stores as its section name), Description the text shown for it, with the
	/// section's name. Section is the card section, or null when the metadata does not hold it.
	/// </summary>
	internal sealed class JoinInfo
	{
		public JoinInfo(string name, CardSection section)
		{
			Name = name;
			Section = section;
			Description = (section == null || string.IsNullOrEmpty(section.Name)) ? name : string.Format("{0} ({1})", name, section.Name);
		}

		public string Name { get; private set; }

		public string Description { get; private set; }

		public CardSection Section { get; private set; }
	}
}
