/*
 * Builds one table-control row from a card property's field links, turning stored values into what
 * the table shows. PopulateFields makes two passes. The first covers fields with no LinkField,
 * whose own value is resolved by its section field type (card reference, row reference, enum,
 * number, binary). The second covers fields with a LinkField, whose value is read from a row found
 * through another field's link and then decoded into display text. Card data and section metadata
 * come only through the two delegates given to the constructor. Values reach the row through
 * AddValue, sometimes with a key column id.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;

using CalleFen.Platform;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

using CardModel = CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
	public class TableControlViewPopulateFields
	{
		// Constant contains the pseudonym of the field value which indicates the foreign key by a row identifier.
		private const string ParentRowIdField = "ParentRowID";

		/// <summary>
		/// Used only to find the two services in the constructor.
		/// </summary>
		private readonly ObjectContext objectContext;
		/// <summary>
		/// Returns card data for a card id, and is also called with card type ids such as
		/// LinkedCardTypeId; a null result is treated as not found throughout.
		/// </summary>
		private readonly Func<Guid, CardData> getCardData;
		private readonly Func<Guid, CardModel.CardSection> getCardSection;
		private readonly IMetadataProvider provider;
		/// <summary>
		/// Optional: when the context offers no such service, referenced cards are shown by their
		/// Description instead.
		/// </summary>
		private readonly IObjectInfoHelperService objectInfoHelperService;

		public TableControlViewPopulateFields(ObjectContext objectContext, Func<Guid, CardData> getCardData, Func<Guid, CardModel.CardSection> getCardSection)
		{
			this.objectContext = objectContext;
			this.getCardData = getCardData;
			this.getCardSection = getCardSection;
			// The metadata provider is only tested for null below; without it, int, string and
			// binary values pass on unconverted.
			this.provider = this.objectContext.FindService<IMetadataProvider>();
			this.objectInfoHelperService = this.objectContext.FindService<IObjectInfoHelperService>();
		}

		/// <summary>
		/// Own-value fields are handled first and linked fields second, so values are added to the
		/// row in that order; the property is indexed by alias for each field.
		/// </summary>
		public void PopulateFields(TableControlRow tableControlRow, BaseCardProperty property, Guid cardSectionId)
		{
			// Заполняем поля собственного значения.
			foreach (var fieldLink in property.Fields.Where(item => string.IsNullOrEmpty(item.LinkField)))
			{
				// A field with an empty or missing alias gets a null value, yet is still added
				// under that alias at the end of the loop.
				var value = !string.IsNullOrEmpty(fieldLink.Alias) ? property[fieldLink.Alias] : null;
				Guid? keyColumnId = null;
				Guid guid;

				// Собственное значение является объектом-ссылкой.
				if ((value != null) && Guid.TryParse(value.ToString(), out guid))
				{
					// A field link with no section of its own falls back to the section being
					// shown.
					Guid linkSectionId = (fieldLink.LinkSection != Guid.Empty) ? fieldLink.LinkSection : cardSectionId;
					if (guid != Guid.Empty && linkSectionId != Guid.Empty)
					{
						// Секция, в которой находится поле SectionField.
						var section = this.getCardSection(linkSectionId);
						if (section != null)
						{
							SectionField sectionField = section.FindField(fieldLink.Alias);
							if (sectionField != null)
							{
								// Ссылка на карточку.
								if (sectionField.FieldType == CardModel.FieldType.RefCardId)
								{
									var referencedCard = this.getCardData(guid);
									// A card that is missing or has an empty Description is shown
									// as the not-available text.
									value = referencedCard != null && !string.IsNullOrEmpty(referencedCard.Description)
										? referencedCard.Description
										: Resources.ChooseBox_ValueNotAvailable;
								}

								// Ссылка на строку секции.
								else if (sectionField.FieldType == CardModel.FieldType.RefId)
								{
									// Unless both linked ids are set and the linked card type has
									// that section, the raw Guid value stays unchanged.
									if (sectionField.LinkedCardTypeId != Guid.Empty && sectionField.LinkedSectionId != Guid.Empty)
									{
										var cardType = this.getCardData(sectionField.LinkedCardTypeId);
										if (cardType != null && cardType.Sections.Contains(sectionField.LinkedSectionId))
										{
											var sectionData = cardType.Sections[sectionField.LinkedSectionId];
											try
											{
												value = sectionData.GetRow(guid).DisplayString;
											}
											catch
											{
												// Возможно запись с заданным id не существует.
												value = Resources.ChooseBox_ValueNotAvailable;
											}
										}
									}
								}

								else if (sectionField.FieldType == CardModel.FieldType.Enum)
								{
									// Enum values keep their raw value, and the section id is
									// passed on as the key column.
									keyColumnId = section.Id;
								}
							}
						}
					}
				}

				// Runs on both raw and already resolved values; an empty Guid, or a string that
				// parses to one, becomes null.
				if (value != null)
				{
					// Поле TableControl содержит пустое значение объекта-ссылки.
					if (Guid.TryParse(value.ToString(), out guid) && guid == Guid.Empty)
					{
						value = null;
					}

					// В функциональной карточке в параметрах могут быть перечислимые для которых необходимо формировать значение.
					else if (value is int)
					{
						// Ints get a key column only when the field is an Enum with at least one
						// enum value; otherwise they pass through unchanged.
						Guid linkSectionId = (fieldLink.LinkSection != Guid.Empty) ? fieldLink.LinkSection : cardSectionId;
						if (linkSectionId != Guid.Empty && this.provider != null)
						{
							// Секция, в которой находится поле SectionField.
							var section = this.getCardSection(linkSectionId);
							if (section != null)
							{
								SectionField sectionField = section.FindField(fieldLink.Alias);
								if (sectionField != null && (sectionField.FieldType == CardModel.FieldType.Enum &&  sectionField.EnumValues.Count > 0))
								{
									keyColumnId = section.Id;
								}
							}
						}
					}

					// Некоторые типы данных требуют необходимость преобразования для сравнения значений по полю ключа.
					else if (value is string)
					{
						Guid linkSectionId = (fieldLink.LinkSection != Guid.Empty) ? fieldLink.LinkSection : cardSectionId;
						if (linkSectionId != Guid.Empty && this.provider != null)
						{
							// Секция, в которой находится поле SectionField.
							var section = this.getCardSection(linkSectionId);
							if (section != null)
							{
								SectionField sectionField = section.FindField(fieldLink.Alias);
								if (sectionField != null)
								{
									decimal resultDecimal;
									// Parsing uses NumberStyles.Float or Integer with the
									// invariant culture, so "12.5" becomes 12.5 while "12,5" fails
									// and stays a string; the field type selects at most one of
									// the three conversions.
									if (sectionField.FieldType == CardModel.FieldType.Decimal && decimal.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out resultDecimal))
									{
										value = resultDecimal;
									}

									double resultDouble;
									if (sectionField.FieldType == CardModel.FieldType.Float && double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out resultDouble))
									{
										value = resultDouble;
									}

									int resultInt;
									if (sectionField.FieldType == CardModel.FieldType.Int && int.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out resultInt))
									{
										value = resultInt;
									}
								}
							}
						}
					}

					// Бинарные данные требуют преобразования.
					if (value is byte[])
					{
						// Only a value that is still a byte array reaches this block, which stands
						// apart from the chain above.
						Guid linkSectionId = (fieldLink.LinkSection != Guid.Empty) ? fieldLink.LinkSection : cardSectionId;
						if (linkSectionId != Guid.Empty && this.provider != null)
						{
							// Секция, в которой находится поле SectionField.
							var section = this.getCardSection(linkSectionId);
							if (section != null)
							{
								SectionField sectionField = section.FindField(fieldLink.Alias);
								if (sectionField != null)
								{
									if (sectionField.FieldType == CardModel.FieldType.Binary)
									{
										try
										{
											// The bytes are read as UTF-16 text holding Base64,
											// which is then decoded; any failure, such as text
											// that is not Base64, leaves null.
											value = Convert.FromBase64String(Encoding.Unicode.GetString((byte[])value));
										}
										catch (Exception)
										{
											value = null;
										}
									}
									else if (sectionField.FieldType == CardModel.FieldType.Image)
									{
										// Image bytes are not decoded; the cell gets the
										// binary-data placeholder text instead.
										value = Resources.TableItem_BinaryData;
									}
								}
							}
						}
					}
				}

				tableControlRow.AddValue(fieldLink.Alias, value, keyColumnId);
			}

			// Заполняем поля, связанные с родительскими.
			foreach (var fieldLink in property.Fields.Where(item => !string.IsNullOrEmpty(item.LinkField)).ToList())
			{
				// Every field in this pass has a LinkField, and the list is built before the loop
				// runs.
				var value = !string.IsNullOrEmpty(fieldLink.Alias) ? property[fieldLink.Alias] : null;
				Guid? keyColumnId = null;

				// Заполняем поля, связанные с родительскими.
				if (string.IsNullOrEmpty(fieldLink.Alias) || value == null)
				{
					// With no own value, the value of the field named by LinkAlias serves as the
					// id of the row or card to read from. It must be a non-empty Guid and the link
					// needs a section; otherwise the value passes on unresolved.
					value = property[fieldLink.LinkAlias];
					Guid guid;
					if ((value != null) && Guid.TryParse(value.ToString(), out guid) &&
						guid != Guid.Empty && fieldLink.LinkSection != Guid.Empty)
					{
						// Секция, в которой находится поле SectionField.
						var section = this.getCardSection(fieldLink.LinkSection);
						if (section != null)
						{
							// У столбца секции строки могут иметь ссылку на родительскую строку.
							bool isParentRowColumn = (string.Compare(fieldLink.LinkField, ParentRowIdField, StringComparison.OrdinalIgnoreCase) == 0);
							// The ParentRowID name is matched ignoring case here, and such a
							// column is not looked up as a section field.
							var linkField = isParentRowColumn ? null : section.FindField(fieldLink.LinkField);
							if (linkField != null || isParentRowColumn)
							{
								RowData row = null;
								if (isParentRowColumn)
								{
									// The row with this id is read from the section's own card
									// data, its ParentRowID gives a row in the parent section, and
									// any failure along the way shows the not-available text.
									var parentCard = section.GetParent<CardModel.Card>(true);
									var parentCardData = this.getCardData(parentCard.Id);
									var sectionData = parentCardData.Sections[section.Id];
									try
									{
										var parentRowId = sectionData.GetRow(guid).GetGuid(ParentRowIdField).Value;
										var parentSection = section.GetParent<CardModel.CardSection>(false);
										if (parentSection != null)
										{
											row = parentCardData.Sections[parentSection.Id].GetRow(parentRowId);
										}
									}
									catch
									{
										// Возможно запись с заданным id не существует.
										value = Resources.ChooseBox_ValueNotAvailable;
									}
								}
								else
								{
									// Ссылка на карточку.
									if (linkField.FieldType == CardModel.FieldType.RefCardId)
									{
										// A card reference reads the row by id from this section
										// in its own card's data; a missing row leaves row null
										// and the raw id as the value.
										var card = section.GetParent<CardModel.Card>(true);
										var parentCard = this.getCardData(card.Id);
										var cardData = parentCard.Sections[section.Id];
										try
										{
											row = cardData.GetRow(guid);
										}
										catch
										{
											// Возможно запись с заданным id не существует.
										}
									}
									// Ссылка на строку секции.
									else if (linkField.FieldType == CardModel.FieldType.RefId ||
											  linkField.FieldType == CardModel.FieldType.Enum)
									{
										// Enum fields take this path even without linked ids.
										if ((linkField.LinkedCardTypeId != Guid.Empty && linkField.LinkedSectionId != Guid.Empty) ||
											(linkField.FieldType == CardModel.FieldType.Enum))
										{
											// When the linked card type has the linked section and
											// the link points at the section being shown, that
											// section's first row is used whatever the id.
											var parentCardType = this.getCardData(linkField.LinkedCardTypeId);
											// Имя карточки из секции карточки проекта не соответствует ID секции, откуда берется объект.
											if (parentCardType != null && parentCardType.Sections.Contains(linkField.LinkedSectionId) && (fieldLink.LinkSection == cardSectionId))
											{
												row = parentCardType.Sections[linkField.LinkedSectionId].FirstRow;
											}
											else
											{
												// Otherwise the id is tried as a card id, taking the
												// first row of the link section. Only when no such
												// card exists is the id looked up as a row of the
												// linked card type's link section.
												var card = this.getCardData(guid);
												if (card != null)
												{
													if (card.Sections.Contains(fieldLink.LinkSection))
													{
														row = card.Sections[fieldLink.LinkSection].FirstRow;
													}
												}
												else if (parentCardType != null && parentCardType.Sections.Contains(fieldLink.LinkSection))
												{
													var sectionData = parentCardType.Sections[fieldLink.LinkSection];
													try
													{
														row = sectionData.GetRow(guid);
													}
													catch
													{
														// Возможно запись с заданным id не существует.
													}
												}
											}
										}
									}
									// Ссылка на строку секции в карточке или секции.
									else
									{
										CardModel.Card parentCard = linkField.GetParent<CardModel.Card>();
										// Only functional cards keep referenced rows in a section
										// of their own card, so other cards skip this step. Such a
										// card is read by its type id: a dictionary (one card).
										if (parentCard != null && ((parentCard.CardFlags & CardFlags.Dictionary) == CardFlags.Dictionary))
											{
											// For a dictionary card, the row is looked up by id in
											// the section that holds linkField, inside that card's
											// own data.
											CardModel.CardSection parentSection = linkField.GetParent<CardModel.CardSection>();
											if (parentSection != null)
											{
												var cardWithSection = this.getCardData(parentCard.Id);
												if (cardWithSection != null && cardWithSection.Sections.Contains(parentSection.Id))
												{
													var sectionData = cardWithSection.Sections[parentSection.Id];
													try
													{
														row = sectionData.GetRow(guid);
													}
													catch
													{
														// Возможно запись с заданным id не существует.
													}
												}
											}
										}

										// Ссылка на строку той же секции или простого параметра первого уровня в карточке.
										if (row == null)
										{
											// Fallback: the id names a card whose link section is
											// a plain section holding LinkField, and its first row
											// is used. With no such card, or a card lacking the
											// link section, the value becomes the not-available
											// text.
											var cardContainsLinkSection = this.getCardData(guid);
											if (cardContainsLinkSection != null && cardContainsLinkSection.Sections.Contains(fieldLink.LinkSection))
											{
												var sectionData = cardContainsLinkSection.Sections[fieldLink.LinkSection];
												if (sectionData.Type.Type == CalleFen.Platform.ObjectManager.Metadata.SectionType.PlainSection && sectionData.Type.Fields.Contains(fieldLink.LinkField))
												{
													row = sectionData.FirstRow;
												}
											}
											else
											{
												value = Resources.ChooseBox_ValueNotAvailable;
											}
										}
									}
								}

								if (row != null)
								{
									// Строка связана с родительской строкой.
									if (string.Compare(fieldLink.LinkField, ParentRowIdField, StringComparison.OrdinalIgnoreCase) == 0)
									{
										// For a parent-row link, the named parent field is read
										// when it exists in the row's section; otherwise the row's
										// display string is used.
										value = !string.IsNullOrEmpty(fieldLink.LinkParentField) && row.Section.Fields.Contains(fieldLink.LinkParentField)
											? row[fieldLink.LinkParentField]
											: row.DisplayString;
									}
									else
									{
										value = row[fieldLink.LinkField];
									}

									// Секция, в которой хранится значение фильтра.
									var parentSection = this.getCardSection(fieldLink.LinkSection);
									// The value just read may itself be a reference. Its type is
									// taken from the link section's field, or from the parent
									// section for a parent-row link with LinkParentField, and it
									// is decoded into display text.
									if (parentSection != null)
									{
										// Поле связи с секцией.
										string decodeField;
										SectionField fieldFilter = null;
										if (string.Compare(fieldLink.LinkField, ParentRowIdField, StringComparison.OrdinalIgnoreCase) == 0 &&
											!string.IsNullOrEmpty(fieldLink.LinkParentField))
										{
											decodeField = fieldLink.LinkParentField;
											parentSection = parentSection.GetParent<CardModel.CardSection>(false);
											if (parentSection != null)
											{
												fieldFilter = parentSection.FindField(decodeField);
											}
										}
										else
										{
											decodeField = fieldLink.LinkField;
											fieldFilter = parentSection.FindField(fieldLink.LinkField);
										}

										if (fieldFilter != null)
										{
											// Ссылка на карточку.
											if (fieldFilter.FieldType == CardModel.FieldType.RefCardId)
											{
												var valueId = row.GetGuid(decodeField);
												if (valueId != null && valueId != Guid.Empty)
												{
													var valueString = string.Empty;
													var referencedCard = this.getCardData((Guid)valueId);
													if (referencedCard != null)
													{
														// The helper service is preferred for the display
														// string; an empty result from either source becomes
														// the not-available text.
														if (this.objectInfoHelperService != null)
														{
															valueString = this.objectInfoHelperService.GetDisplayString(new object[] { referencedCard });
														}
														else
														{
															valueString = referencedCard.Description;
														}
													}
													var keyValue = string.IsNullOrEmpty(valueString) ? Resources.ChooseBox_ValueNotAvailable : valueString;
													value = keyValue;
												}
											}
											// Ссылка на строку секции.
											else if (fieldFilter.FieldType == CardModel.FieldType.RefId &&
													 fieldFilter.LinkedCardTypeId != Guid.Empty && fieldFilter.LinkedSectionId != Guid.Empty)
											{
												var valueId = row.GetGuid(decodeField);
												if (valueId != null && valueId != Guid.Empty)
												{
													var linkCard = this.getCardData(fieldFilter.LinkedCardTypeId);
													if (linkCard != null)
													{
														var sectionData = linkCard.Sections[fieldFilter.LinkedSectionId];
														try
														{
															var row1 = sectionData.GetRow((Guid)valueId);
															// A referenced row with an empty display string is
															// shown by its id.
															value = !string.IsNullOrEmpty(row1.DisplayString) ? row1.DisplayString : row1.Id.ToString();
														}
														catch
														{
															// Возможно запись с заданным id не существует.
														}
													}
												}
											}
											// Перечисление.
											else if (fieldFilter.FieldType == CardModel.FieldType.Enum)
											{
												// The key column is the id of the section found
												// through LinkSection above, even when the field
												// type came from the parent section.
												keyColumnId = section.Id;
											}
										}
									}
								}
							}
						}
					}

					if (value != null)
					{
						// Поле TableControl содержит пустое значение объекта-ссылки.
						if (Guid.TryParse(value.ToString(), out guid) && guid == Guid.Empty)
						{
							// As in the first pass, an empty Guid becomes null.
							value = null;
						}
					}

					// В случае когда Alias=""
					if (string.IsNullOrEmpty(fieldLink.Alias))
					{
						// Родительские колонки таблицы карточки добавляем только с LinkParentField.
						if (fieldLink.LinkField.Equals(ParentRowIdField))
						{
							if (!string.IsNullOrEmpty(fieldLink.LinkParentField))
							{
								// For LinkParentField "Title" the column is named
								// "ParentRowID_Title".
								tableControlRow.AddValue(ParentRowIdField + "_" + fieldLink.LinkParentField, value, keyColumnId);
							}
						}
						// Родительские колонки таблицы секции добавляем без LinkParentField, но со ссылкой на LinkAlias.
						else
						{
							// Example: LinkAlias "Employee" and LinkField "Name" give the column
							// name "{Employee}.Name".
							tableControlRow.AddValue("{" + fieldLink.LinkAlias + "}." + fieldLink.LinkField, value, keyColumnId);
						}
					}
					else
					{
						tableControlRow.AddValue(fieldLink.Alias, value, keyColumnId);
					}
				}
				else if (!string.IsNullOrEmpty(fieldLink.Alias))
				{

					// Here the field has an alias and its own value. A non-empty Guid is resolved
					// using the type of the aliased field in the section being shown; a non-Guid
					// value is added as it is.
					Guid guid;
					// Значение поля текущей секции является ссылкой на объект.
					if (!string.IsNullOrEmpty(fieldLink.LinkField) && (value != null) &&
						Guid.TryParse(value.ToString(), out guid) && guid != Guid.Empty)
					{
						var sectionFields = this.getCardSection(cardSectionId);
						if (sectionFields != null)
						{
							var field = sectionFields.FindField(fieldLink.Alias);
							if (field != null)
							{
								// Ссылка на карточку.
								if (field.FieldType == CardModel.FieldType.RefCardId)
								{
									// A card reference shows the first row of the link section in
									// the referenced card; if the card, section or row is missing,
									// the raw id stays.
									var referencedCard = this.getCardData(guid);
									if (referencedCard != null && referencedCard.Sections.Contains(fieldLink.LinkSection))
									{
										// The display string is read only when the section has a
										// first row.
										var firstRow = referencedCard.Sections[fieldLink.LinkSection].FirstRow;
										if (firstRow != null)
										{
											value = firstRow.DisplayString;
										}
									}
								}
								// Ссылка на строку секции .
								else if ((field.FieldType == CardModel.FieldType.RefId &&
										 field.LinkedCardTypeId != Guid.Empty && field.LinkedSectionId != Guid.Empty) ||
										 (field.FieldType == CardModel.FieldType.Enum))
								{
									var referencedCard = this.getCardData(field.LinkedCardTypeId);
									// По записи с заданным id закешированного заранее объекта карточки.
									if (referencedCard != null && referencedCard.Sections.Contains(field.LinkedSectionId))
									{
										var sectionData = referencedCard.Sections[field.LinkedSectionId];
										// The linked card type's rows are indexed by the id; an id
										// not among them shows the not-available text.
										var rows = sectionData.GetAllRows();
										RowData rowData = null;
										try
										{
											rowData = rows[guid];
										}
										catch
										{
											// Возможно объект не присутствует в таблице.
										}
										value = rowData != null ? rowData.DisplayString : Resources.ChooseBox_ValueNotAvailable;
									}
									// По записи с заданным id из закешированной ранее секции.
									else
									{
										// Without the linked section, the id is tried as a card id
										// first. Only if no such card exists is it looked up as a
										// row id in the linked card type's link section.
										var card = this.getCardData(guid);
										if (card != null)
										{
											if (card.Sections.Contains(fieldLink.LinkSection) && card.Sections[fieldLink.LinkSection].FirstRow != null)
											{
												value = card.Sections[fieldLink.LinkSection].FirstRow.DisplayString;
											}
										}
										else if (referencedCard != null && referencedCard.Sections.Contains(fieldLink.LinkSection))
										{
											var sectionData = referencedCard.Sections[fieldLink.LinkSection];
											try
											{
												value = sectionData.GetRow(guid).DisplayString;
											}
											catch
											{
												// Возможно запись с заданным id не существует.
											}
										}
									}
								}
							}
						}
					}
					// Если поле типа Guid со значением Guid.Empty, то конвертируем его в null.
					else if (!string.IsNullOrEmpty(fieldLink.LinkField) && (value != null) &&
							 Guid.TryParse(value.ToString(), out guid) && guid == Guid.Empty)
					{
						value = null;
					}

					// Values added in this branch never carry a key column.
					tableControlRow.AddValue(fieldLink.Alias, value, keyColumnId);
				}
			}
		}
	}
}
