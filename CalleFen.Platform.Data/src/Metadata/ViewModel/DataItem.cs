using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
	/// <summary>
	///  ласс дл¤ описани¤ источника данных.
	/// </summary>
	public sealed class DataItem : ViewObject
	{
		/// <summary>
		/// The collection is created once in the constructor and never replaced, so callers always
		/// share this one instance and add or remove items through it.
		/// </summary>
		private readonly ViewObjectCollection<DataItemParameter> parameters;

		/// <summary>
		///  онструктор.
		/// </summary>
		public DataItem()
		{
			// Passing this makes the data item the owner of every parameter added to the
			// collection.
			this.parameters = new ViewObjectCollection<DataItemParameter>(this);
		}

		/// <summary>
		///  оллекция описаний параметров источника данных.
		/// </summary>
		public ViewObjectCollection<DataItemParameter> Parameters
		{
			get { return this.parameters; }
		}

		/// <summary>
		///  ¬ходной параметр функции.
		/// </summary>
		public string Value { get; set; }

		/// <summary>
		///  им¤ секции карточки, в которой размещено поле.
		/// </summary>
		public string SectionName { get; set; }

		/// <summary>
		///  ‘ункци¤, задающа¤ метод вычислени¤ источника данных.
		/// </summary>
		public DataItemFunction Function { get; set; }

		/// <summary>
		///  «ащита от NULL-значений.
		/// </summary>
		public bool ProtectNull { get; set; }

		/// <summary>
		///  «начение по умолчанию.
		/// </summary>
		public string Default { get; set; }

		/// <summary>
		///  ¬озвращает/устанавливает возможность указани¤ уточнени¤ коллатера, выслав его с клиента.
		/// </summary>
		/// <remarks> онцепци¤ коллатера описана в разделе документации "Common/ќсновные пон¤ти¤/ѕерсональные наборы данных".</remarks>
		public bool FetchName { get; set; }

		/// <summary>
		///  ¬озвращает/устанавливает тип поставщика данных.
		/// </summary>
		public CalleFen.Platform.Data.Metadata.CardModel.DataType Type { get; set; }

		/// <summary>
		///  ¬озвращает/устанавливает признак того, что значение поля беретс¤ из переданных числу и тексту подстановки.
		/// </summary>
		public bool IsParam { get; set; }

		#region ViewObject override

		public override void Accept(ViewObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			// When PreVisit returns false, neither the parameters nor this item are visited.
			if (visitor.PreVisit(this))
			{
				// Parameters are visited before the item itself, so a visitor sees every child
				// before its parent.
				this.parameters.Accept(visitor);
				visitor.Visit(this);
			}
		}

		#endregion
		#region Xml schema serialization

		/// <summary>
		/// Flags whose Specified marker is false keep their current value instead of being reset,
		/// so loading into an already used instance can leave old flag values in place.
		/// </summary>
		internal void LoadSchema(CalleFen.Platform.Xml.Schemas.DataItem dataItemDef)
		{
			this.Default = dataItemDef.Default;

			if (dataItemDef.FetchNameSpecified)
				this.FetchName = dataItemDef.FetchName;

			if (dataItemDef.FunctionSpecified)
				this.Function = SchemaHelper.ConvertDataItemFunction(dataItemDef.Function);

			if (dataItemDef.IsParamSpecified)
				this.IsParam = dataItemDef.IsParam;

			// A missing parameter list adds nothing, and existing parameters are not cleared
			// first, so repeated loads append to the collection.
			if (dataItemDef.Parameters != null)
				foreach (var defParameter in dataItemDef.Parameters)
				{
					DataItemParameter dataItemParameter = new DataItemParameter();
					dataItemParameter.LoadSchema(defParameter);
					this.parameters.Add(dataItemParameter);
				}

			if (dataItemDef.ProtectNullSpecified)
				this.ProtectNull = dataItemDef.ProtectNull;

			this.SectionName = dataItemDef.SectionAlias;
			// Type is converted on every load, with no Specified check, unlike the optional flags
			// above.
			this.Type = SchemaHelper.ConvertTypeInfo(dataItemDef.Type);
			this.Value = dataItemDef.Value;
		}

		internal CalleFen.Platform.Xml.Schemas.DataItem SaveSchema()
		{
			var dataItemDef = new CalleFen.Platform.Xml.Schemas.DataItem();

			dataItemDef.Default = this.Default;

			// The flag is written as specified only when it is true, so a false value is left out
			// of the stored XML and reads back as the default.
			dataItemDef.FetchName = dataItemDef.FetchNameSpecified = this.FetchName;
			// FunctionSpecified is set only for a non-default function; the converted value is
			// still assigned below in either case.
			if (this.Function != default(DataItemFunction))
				dataItemDef.FunctionSpecified = true;

			dataItemDef.Function = SchemaHelper.ConvertDataItemFunction(this.Function);
			dataItemDef.IsParam = dataItemDef.IsParamSpecified = this.IsParam;

			// An empty collection leaves Parameters null rather than an empty array, matching the
			// null check in LoadSchema.
			if (this.parameters.Count > 0)
			{
				dataItemDef.Parameters = new CalleFen.Platform.Xml.Schemas.DataItemParameter[this.parameters.Count];
				for (int i = 0; i < this.parameters.Count; i++)
					dataItemDef.Parameters[i] = this.parameters[i].SaveSchema();
			}

			dataItemDef.ProtectNull = dataItemDef.ProtectNullSpecified = this.ProtectNull;
			dataItemDef.SectionAlias = this.SectionName;

			dataItemDef.Type = SchemaHelper.ConvertTypeInfo(this.Type);
			dataItemDef.Value = this.Value;

			return dataItemDef;
		}
		#endregion
	}
}
