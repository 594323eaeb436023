/*
 * Describes one card log column: alias, id, localized display name and field type. LoadSchema and
 * SaveSchema convert it to and from the XML schema type LogColumnType through SchemaHelper,
 * visitors reach it through Accept, and Clone gives a detached copy.
 */
namespace CalleFen.Platform.Data.Metadata.CardModel {
	using System;
	using CalleFen.Platform.Xml.Schemas;

	public sealed class LogColumn : CardNamedObject, ICloneable {
		public LogColumn() {
		}

		public FieldType Type { get; set; }

		public override void Accept(CardObjectVisitor visitor) {
			if (visitor == null) {
				throw Error.ArgumentNull("visitor");
			}

			if (visitor.PreVisit(this)) {
				visitor.Visit(this);
			}
		}

		public LogColumn Clone() {
			// MemberwiseClone copies every field; the copy then loses its parent and user data,
			// and DisplayName is replaced by its own Clone() result instead of being shared by
			// reference.
			LogColumn clone = (LogColumn)this.MemberwiseClone();
			clone.UserData = null;
			clone.Parent = null;
			if (this.DisplayName != null) {
				clone.DisplayName = this.DisplayName.Clone();
			}
			return clone;
		}

		internal void LoadSchema(LogColumnType operationDef) {
			this.Name = operationDef.Alias;
			this.Id = SchemaHelper.GetGuid(operationDef.ID);
			this.DisplayName = SchemaHelper.GetLocalizedString(operationDef.Name);
			this.Type = SchemaHelper.GetFieldType(operationDef.Type);
		}

		internal LogColumnType SaveSchema() {
			var logColDef = new LogColumnType();
			logColDef.ID = SchemaHelper.GetGuid(this.Id);
			logColDef.Alias = this.Name;
			logColDef.Name = SchemaHelper.GetLocalizedString(this.DisplayName);
			logColDef.Type = SchemaHelper.GetFieldType(this.Type);
			return logColDef;
		}

		object ICloneable.Clone() {
			return this.Clone();
		}
	}
}
