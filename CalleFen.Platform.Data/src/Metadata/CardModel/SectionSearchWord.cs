using System;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
	/// <summary>
	/// Represents string search word in metadata.
	/// </summary>
	public sealed class SectionSearchWord : CardNamedObject, System.ICloneable
	{
		/// <summary>
		/// Creates string new instance of search word.
		/// </summary>
		public SectionSearchWord()
		{
		}

		/// <summary>
		/// When overriden in derived class, accepts visitor.
		/// </summary>
		/// <param name="visitor">Visitor object</param>
		public override void Accept(CardObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			// call before visiting child nodes
			if (visitor.PreVisit(this))
				// let visitor decide how to process this particular field
				visitor.Visit(this);
		}

		/// <summary>
		/// Returns clone of current instance without parent.
		/// </summary>
		/// <returns>Search word object.</returns>
		public new SectionSearchWord Clone()
		{
			// The shallow copy would share the localized display name, so it is cloned below to
			// keep edits separate.
			SectionSearchWord target = (SectionSearchWord)this.MemberwiseClone();

			target.UserData = null;
			target.Parent = null;
			// clone name also
			if (this.DisplayName != null)
				target.DisplayName = this.DisplayName.Clone();

			return target;
		}

		/// <summary>
		/// Loads information from schema.
		/// </summary>
		/// <param name="searchWordDef">Schema object.</param>
		internal void LoadSchema(SearchWordType searchWordDef)
		{
			// An empty or missing ID is replaced by a new Guid, so every loaded search word has a
			// non-empty Id, and the same file loaded twice gives different Ids.
			this.Id = SchemaHelper.GetGuid(searchWordDef.ID);
			// check whether id was empty
			if (this.Id == Guid.Empty)
				this.Id = Guid.NewGuid();

			this.Name = searchWordDef.Alias;
			this.DisplayName = SchemaHelper.GetLocalizedString(searchWordDef.Name);
		}

		/// <summary>
		/// Saves information to schema.
		/// </summary>
		/// <returns>Schema object.</returns>
		internal SearchWordType SaveSchema()
		{
			// Saves Id, alias and display name; the display name goes through the same helper used
			// on load.
			return new SearchWordType()
			{
				ID = SchemaHelper.GetGuid(Id),
				Alias = this.Name,
				Name = SchemaHelper.GetLocalizedString(DisplayName),
			};
		}
		#region ICloneable Members

		object System.ICloneable.Clone()
		{
			return this.Clone();
		}

		#endregion

	}
}
