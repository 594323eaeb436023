namespace CalleFen.Platform.StorageServer.Methods
{
	using System;
	using System.Data;
	using System.Text;
	using Database;
	using Helpers;
	using CalleFen.Platform.StorageServer.Licensing;

	/// <summary>
	/// Методы работы с шаблонами преобразования.
	/// </summary>
	internal static class TransformationMethods
	{
		/// <summary>
		/// Метод создания шаблона.
		/// </summary>
		/// <param name="alias">Псевдоним шаблона.</param>
		/// <param name="name">Наименование шаблона.</param>
		/// <param name="transformType">Тип преобразования.</param>
		/// <param name="contentType">Тип данных шаблона.</param>
		/// <param name="cardTypeID">Идентификатор типа карточки, для которого применяется шаблон.</param>
		/// <param name="localeID">Идентификатор языка шаблона.</param>
		/// <param name="activeTransform">Шаблон по умолчанию.</param>
		/// <param name="data">Данные шаблона.</param>
		/// <returns>Идентификатор нового шаблона.</returns>
		public static Guid CreateTransform(string alias, string name, int transformType, int contentType, Guid cardTypeID, int localeID, bool activeTransform, string data)
		{
			// The outer counter covers licensing and parameter setup; the inner counter isolates
			// time spent in SQL.
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.TransformationProcessing))
			{
				// The license is read again on every call, so a license change applies to the next
				// created template.
				SignedLicense license = ApplicationHelper.GetSignedLicense(SessionRequest.Current.Session.Application);
				// A locale the license does not list is silently stored as 1033 (US English)
				// rather than rejected. For example, 1049 without that language in the license is
				// saved as 1033.
				localeID = license.Languages.ContainsKey(localeID) ? localeID : 1033;

				using (DatabaseCommand commmand = SessionRequest.Current.Connection.PrepareProcedure("dvsys_transform_write"))
				{
					commmand.SetParameter("Alias", alias);
					commmand.SetParameter("Name", name);
					commmand.SetParameter("TransformType", transformType);
					commmand.SetParameter("ContentType", contentType);
					commmand.SetParameter("CardTypeID", cardTypeID);
					commmand.SetParameter("LocaleID", localeID);
					commmand.SetParameter("Default", activeTransform);
					commmand.SetParameter("Data", data);
					// The procedure returns the new ID through this output parameter; it is
					// readable only after ExecuteNonQuery.
					commmand.SetParameter("TransformID", DbType.Guid, ParameterDirection.Output);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.TransformationSqlProcessing))
					{
						commmand.ExecuteNonQuery();
					}

					// Read after execution; if the procedure leaves the output unset, what is
					// returned depends on GetGuidParameter.
					return commmand.GetGuidParameter("TransformID");
				}
			}
		}

		/// <summary>
		/// Метод удаления шаблона.
		/// </summary>
		/// <param name="transformID">Идентификатор удаляемого шаблона.</param>
		public static void DeleteTransform(Guid transformID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.TransformationProcessing))
			{
				using (DatabaseCommand commmand = SessionRequest.Current.Connection.PrepareProcedure("dvsys_transform_delete"))
				{
					// Only the ID is sent, so what happens to a missing ID is decided by the
					// procedure.
					commmand.SetParameter("TransformID", transformID);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.TransformationSqlProcessing))
					{
						commmand.ExecuteNonQuery();
					}
				}
			}
		}

		/// <summary>
		/// Метод получения списка шаблонов для преобразования карточек указанного типа.
		/// </summary>
		/// <param name="cardTypeID">Идентификатор типа карточки, для которой загружается список шаблонов преобразования.</param>
		/// <returns>Ответ в формате XML.</returns>
		public static string GetTransformList(Guid cardTypeID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecurityProcessing))
			{
				using (DatabaseCommand commmand = SessionRequest.Current.Connection.PrepareProcedure("dvsys_transform_list"))
				{
					// Guid.Empty leaves the parameter unset so the procedure's own default
					// applies, which makes it the "no type filter" input.
					if (cardTypeID != Guid.Empty)
						commmand.SetParameter("CardTypeID", cardTypeID);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.TransformationSqlProcessing))
					{
						// The result is returned as XML text; the false argument is passed through
						// to ExecuteXml unchanged.
						return commmand.ExecuteXml(false);
					}
				}
			}
		}

		/// <summary>
		/// Устанавливает информацию о шаблоне преобразования.
		/// </summary>
		/// <param name="transformID">Идентификатор шаблона.</param>
		/// <param name="alias">Псевдоним шаблона.</param>
		/// <param name="name">Наименование шаблона.</param>
		/// <param name="transformType">Тип преобразования с шаблоном.</param>
		/// <param name="contentType">Тип данных шаблона.</param>
		/// <param name="localeID">Идентификатор языка шаблона.</param>
		/// <param name="activeTransform">Признак, что шаблон преобразования является шаблоном, используемым для карточек данного типа по умолчанию.</param>
		public static void SetTransformInfo(Guid transformID, string alias, string name, int transformType, int contentType, int localeID, bool activeTransform)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.TransformationProcessing))
			{
				SignedLicense license = ApplicationHelper.GetSignedLicense(SessionRequest.Current.Session.Application);
				// This is the same 1033 fallback as in CreateTransform, so updates never store an
				// unlicensed locale.
				localeID = license.Languages.ContainsKey(localeID) ? localeID : 1033;

				// The procedure is shared with SetTransformData; here Data is left unset and the
				// other fields are sent.
				using (DatabaseCommand commmand = SessionRequest.Current.Connection.PrepareProcedure("dvsys_transform_update"))
				{
					commmand.SetParameter("TransformID", transformID);
					commmand.SetParameter("Alias", alias);
					commmand.SetParameter("Name", name);
					commmand.SetParameter("TransformType", transformType);
					commmand.SetParameter("ContentType", contentType);
					commmand.SetParameter("LocaleID", localeID);
					commmand.SetParameter("Default", activeTransform);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.TransformationSqlProcessing))
					{
						commmand.ExecuteNonQuery();
					}
				}
			}
		}

		/// <summary>
		/// Устанавливает данные шаблона.
		/// </summary>
		/// <param name="transformID">Идентификатор шаблона.</param>
		/// <param name="data">Данные шаблона.</param>
		public static void SetTransformData(Guid transformID, string data)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.TransformationProcessing))
			{
				// Only ID and Data are set; the descriptive fields are left unset, so this update
				// relies on the procedure keeping their values when they are absent.
				using (DatabaseCommand commmand = SessionRequest.Current.Connection.PrepareProcedure("dvsys_transform_update"))
				{
					commmand.SetParameter("TransformID", transformID);
					commmand.SetParameter("Data", data);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.TransformationSqlProcessing))
					{
						commmand.ExecuteNonQuery();
					}
				}
			}
		}

		/// <summary>
		/// Метод получения данных шаблона.
		/// </summary>
		/// <param name="transformID">Идентификатор шаблона.</param>
		/// <param name="alias">Псевдоним шаблона.</param>
		/// <returns>Данные шаблона.</returns>
		public static string GetTransformData(Guid transformID, string alias)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.TransformationProcessing))
			{
				using (DatabaseCommand commmand = SessionRequest.Current.Connection.PrepareProcedure("dvsys_transform_read"))
				{
					// A non-empty alias wins and the ID is ignored; null or "" selects by ID.
					if (String.IsNullOrEmpty(alias))
						commmand.SetParameter("TransformID", transformID);
					else
						commmand.SetParameter("Alias", alias);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.TransformationSqlProcessing))
					{
						using (DataReader dataReader = commmand.ExecuteReader(CommandBehavior.SingleResult))
						{
							// No row for the ID or alias is reported as InvalidObject, never as null.
							if (!dataReader.Read())
								throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidObject);

							// Only the first column of the first row is returned as the template data.
							return dataReader.GetString(0);
						}
					}
				}
			}
		}
	}
}
