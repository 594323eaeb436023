/*
 * Serves card-type metadata and a card-type settings change by calling stored procedures on the
 * current request's database connection. Every method wraps its work in a CardProcessing counter
 * on SessionRequest.Current, with a nested CardSqlProcessing counter inside it. The two list
 * methods call the same procedure with the session locale, and add an AllInfo flag when the
 * session asks for all type information. One of them returns the procedure's XML as is, and the
 * other maps its rows into CardTypeInfoType objects. The remaining methods read one info value for
 * a type, set custom options and return the resulting options, and list dictionary instances.
 */
using System;
using System.Collections.Generic;
using System.Data;

using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Security;
using CalleFen.Platform.Xml.Schemas;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.StorageServer.Methods
{
	/// <summary>
	/// Серверные методы обработки типов карточек
	/// </summary>
	internal static class CardTypeMethods
	{
		// ==================================================================================================
		// Информация о типах карточек
		// ==================================================================================================

		/// <summary>
		/// Возвращает список типов карточек в формате XML
		/// </summary>
		/// <returns>Список типов</returns>
		public static string GetCardTypeList() 
		{
			// The outer counter covers the whole call, including command preparation, while the
			// nested counter below times only the execution.
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				string retVal = string.Empty;
				using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_cardtype_list"))
				{
					cmd.SetParameter("LocaleID", SessionRequest.Current.Session.LocaleID);

					// AllInfo is set only when the session flag is on, so otherwise the procedure
					// receives no value for it.
					if (SessionRequest.Current.Session.ReturnAllTypeInfo)
						cmd.SetParameter("AllInfo", true);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
					{
						// The result is returned as a string without being parsed here.
						retVal = cmd.ExecuteXml(false);
					}
				}
				return retVal;
			}
		}

		/// <summary>
		/// Runs the same query as GetCardTypeList but builds typed objects from each row. Row order
		/// is kept in the returned array, and a query with no rows gives an empty array.
		/// </summary>
		public static CardTypeInfoType[] GetCardTypesInfo()
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				List<CardTypeInfoType> cardTypesInfo;
				using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_cardtype_list"))
				{
					cmd.SetParameter("LocaleID", SessionRequest.Current.Session.LocaleID);

					if (SessionRequest.Current.Session.ReturnAllTypeInfo)
						cmd.SetParameter("AllInfo", true);

					cardTypesInfo = new List<CardTypeInfoType>();
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
					{
						DataReader reader = cmd.ExecuteReader();
						while (reader.Read())
						{
							CardTypeInfoType cardTypeInfo = new CardTypeInfoType();
							cardTypeInfo.CardTypeID = reader.GetGuid("CardTypeID");
							cardTypeInfo.LibraryID = reader.GetGuid("LibraryID");
							cardTypeInfo.Alias = reader.GetString("Alias");
							cardTypeInfo.Name = reader.GetString("Name");
							// A zero in Options is treated as absent: a row with Options 0 leaves
							// OptionsSpecified false, while Options 4 sets both OptionsSpecified
							// and Options.
							int dbOption = reader.GetInt32("Options");
							if (dbOption != 0)
							{
								cardTypeInfo.OptionsSpecified = true;
								cardTypeInfo.Options = dbOption;
							}
							// FetchMode follows the same rule: zero leaves FetchModeSpecified
							// false.
							int fetchMode = reader.GetInt32("FetchMode");
							if (fetchMode != 0)
							{
								cardTypeInfo.FetchModeSpecified = true;
								cardTypeInfo.FetchMode = fetchMode;
							}
							cardTypeInfo.ControlInfo = reader.GetString("ControlInfo");
							// The schema columns are read only under the same session flag that
							// asked the procedure for all info.
							if (SessionRequest.Current.Session.ReturnAllTypeInfo)
							{
								cardTypeInfo.XMLSchema = reader.GetString("XMLSchema");
								cardTypeInfo.XSDSchema = reader.GetString("XSDSchema");
							}
							cardTypesInfo.Add(cardTypeInfo);
						}
					}
				}

				return cardTypesInfo.ToArray();
			}
		}

		/// <summary>
		/// Получает информацию о типе карточки в заданном формате
		/// </summary>
		/// <param name="cardTypeID">Идентификатор типа</param>
		/// <param name="infoType">Запрашиваемая информация</param>
		public static string GetCardTypeInfo(Guid cardTypeID, CardTypeInfoEnum infoType)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				string retVal;
				using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_cardtype_get_info"))
				{
					cmd.SetParameter("CardTypeID", cardTypeID);
					cmd.SetParameter("InfoType", (int)infoType);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
					{
						// Only the first row is read. No row at all means the type ID matched
						// nothing, so an InvalidCardType error is raised.
						DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleRow);
						if (!reader.Read())
							throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCardType);

						// The value is taken by position from column 0, whichever kind of info
						// infoType requested.
						retVal = reader.GetString(0);
					}
				}
				return retVal;
			}
		}

		// ==================================================================================================
		// Настройки типов карточек
		// ==================================================================================================

		/// <summary>
		/// Устанавливает настройки типа карточки
		/// </summary>
		/// <param name="cardTypeID">Идентификатор типа карточки</param>
		/// <param name="options">Устанавливаемые настройки</param>
		/// <returns>Итоговые настройки типа карточки</returns>
		public static int SetCardTypeOptions(Guid cardTypeID, int options)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_cardtype_set_custom_options"))
				{
					cmd.SetParameter("CardTypeID", cardTypeID);
					cmd.SetParameter("Options", options);
					// The procedure fills this output parameter with the options in effect after
					// the change. That value is returned, not the options argument.
					cmd.SetParameter("FinalOptions", DbType.Int32, ParameterDirection.Output);

					cmd.ExecuteNonQuery();

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
					{
						return cmd.GetInt32Parameter("FinalOptions");
					}
				}
			}
		}

		/// <summary>
		/// Lists each dictionary instance together with its card type. Only InstanceID and
		/// CardTypeID are filled in the returned objects, and an empty result gives an empty array.
		/// </summary>
		public static CardInfoType[] GetDictionariesInfo()
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				List<CardInfoType> result = new List<CardInfoType>();

				using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_dictionaries_get_info"))
				{
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
					{
						DataReader reader = cmd.ExecuteReader();
						while (reader.Read())
						{
							CardInfoType dic = new CardInfoType();
							dic.InstanceID = reader.GetGuid("InstanceID");
							dic.CardTypeID = reader.GetGuid("CardTypeID");
							result.Add(dic);
						}
					}
				}

				return result.ToArray();
			}
		}
	}
}
