/*
 * Defines a fixed catalogue of log operations. Each one is a shared LogOperation object with a
 * constant Guid Id and a Name equal to its field name, grouped into nested static classes: session
 * security, system, cards, rows, rights changes, files, numerators and shortcuts. Field
 * initializers build the objects, and each class's static constructor then attaches a
 * LocalizedString display name read from Resources for the UI culture current on first use. Each
 * GetAll returns a fresh array of its own class's operations in declaration order. The row, card
 * and file rights-change operations are declared twice, once in their subject class and once in
 * System.Security, as distinct objects with equal Id and Name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;


namespace CalleFen.Platform.Data.Metadata.CardModel
{
	/// <summary>
	/// Because this class declares a nested class named System, the simple name System inside it
	/// refers to that nested class rather than the namespace, so any namespace-qualified reference
	/// added here needs global::System. Every field is static readonly, which fixes the reference
	/// but not the object: Id, Name and DisplayName are settable, so a change made through any
	/// caller is seen by every other caller.
	/// </summary>
	public static class WellKnownLogOperations
	{
		/// <summary>
		/// Session-level operations. This is a different class from System.Security, which holds
		/// rights changes; inside WellKnownLogOperations.System the simple name Security resolves
		/// to the nested one, not this one.
		/// </summary>
		public static class Security
		{
			/// <summary>
			/// Вход в систему.
			/// </summary>
			public static readonly LogOperation Logon = new LogOperation
			{
				Id = new Guid("AAAAAAAA-AAAA-0001-AAAA-000000000000"),
				Name = "Logon"
			};

			/// <summary>
			/// Выход из системы.
			/// </summary>
			public static readonly LogOperation Logout = new LogOperation
			{
				Id = new Guid("AAAAAAAA-AAAA-0002-AAAA-000000000000"),
				Name = "Logout"
			};

			/// <summary>
			/// Проверка прав доступа на карточку, файл, строку, объект или т.д.
			/// </summary>
			public static readonly LogOperation AccessCheck = new LogOperation
			{
				Id = new Guid("AAAAAAAA-AAAA-0003-AAAA-000000000000"),
				Name = "AccessCheck"
			};

			/// <summary>
			/// Завершение сессии.
			/// </summary>
			public static readonly LogOperation SessionTerminate = new LogOperation
			{
				Id = new Guid("AAAAAAAA-AAAA-0046-AAAA-000000000000"),
				Name = "SessionTerminate"
			};

			/// <summary>
			/// Runs once, after the field initializers have created the four objects and before any
			/// member of Security is first used. Each display name therefore holds a single entry,
			/// for the CultureInfo.CurrentUICulture of whichever thread first touched the class,
			/// and a later change of UI culture adds no further localization. If a resource lookup
			/// here throws, the type initializer fails and every later access to Security throws
			/// TypeInitializationException.
			/// </summary>
			static Security()
			{
				// Each operation gets its own LocalizedString, which must exist before
				// AddLocalization is called on it; the same two-step pattern repeats for every
				// field in every class below.
				Logon.DisplayName = new LocalizedString();
				Logon.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SecurityOperations_Login);
				Logout.DisplayName = new LocalizedString();
				Logout.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SecurityOperations_Logout);
				AccessCheck.DisplayName = new LocalizedString();
				AccessCheck.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SecurityOperations_AccessCheck);
				SessionTerminate.DisplayName = new LocalizedString();
				SessionTerminate.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SecurityOperations_SessionTerminate);
			}

			/// <summary>
			/// Calling this static method first runs the static constructor if needed, so the
			/// returned objects already carry display names. A new array is built on every call, in
			/// the order Logon, Logout, AccessCheck, SessionTerminate; changing the array leaves
			/// the fields untouched, but its elements are the shared instances.
			/// </summary>
			public static LogOperation[] GetAll()
			{
				// The list serves only as a builder; the returned array holds exactly the four
				// entries added below.
				List<LogOperation> operations;

				operations = new List<LogOperation>();
				operations.Add(Logon);
				operations.Add(Logout);
				operations.Add(AccessCheck);
				operations.Add(SessionTerminate);

				return operations.ToArray();
			}
		}

		/// <summary>
		/// Operations recorded by the platform itself. Its two direct fields are localized by its
		/// own static constructor, while each nested class (Cards, Rows, Security, Files,
		/// Numerators, Shortcuts) has its own static constructor that runs only when that nested
		/// class is first used, not when System is.
		/// </summary>
		public static class System
		{
			/// <summary>
			/// Неопределено.
			/// </summary>
			public static readonly LogOperation Unspecified = new LogOperation
			{
				Id = new Guid("BBBBBBBB-BBBB-0000-BBBB-000000000000"),
				Name = "Unspecified"
			};
			/// <summary>
			/// Очистка журнала.
			/// </summary>
			public static readonly LogOperation LogClear = new LogOperation
			{
				Id = new Guid("BBBBBBBB-BBBB-0047-BBBB-000000000000"),
				Name = "LogClear"
			};

			/// <summary>
			/// Sets display names for Unspecified and LogClear only, using the UI culture current
			/// on first access to System; the nested classes localize their own fields separately.
			/// </summary>
			static System()
			{
				Unspecified.DisplayName = new LocalizedString();
				Unspecified.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Unspecified);
				LogClear.DisplayName = new LocalizedString();
				LogClear.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_LogClear);
			}

			/// <summary>
			/// Card lifecycle operations. CardRightsChanged here and
			/// System.Security.CardRightsChanged are two separate objects with the same Id and
			/// Name.
			/// </summary>
			public static class Cards
			{

				/// <summary>
				/// Создание карточки.
				/// </summary>
				public static readonly LogOperation CreateCard = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0003-BBBB-000000000000"),
					Name = "CreateCard"
				};

				/// <summary>
				/// Пометка карточки на удаление.
				/// </summary>
				public static readonly LogOperation MarkCardAsDeleted = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0004-BBBB-000000000000"),
					Name = "MarkCardAsDeleted"
				};

				/// <summary>
				/// Пометка карточки как прочитанной.
				/// </summary>
				public static readonly LogOperation MarkCardAsRead = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0005-BBBB-000000000000"),
					Name = "MarkCardAsRead"
				};

				/// <summary>
				/// Удаление карточки.
				/// </summary>
				public static readonly LogOperation DeleteCard = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0006-BBBB-000000000000"),
					Name = "DeleteCard"
				};

				/// <summary>
				/// Копирование карточки.
				/// </summary>
				public static readonly LogOperation CopyCard = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0007-BBBB-000000000000"),
					Name = "CopyCard"
				};

				/// <summary>
				/// Изменение прав на карточку.
				/// </summary>
				public static readonly LogOperation CardRightsChanged = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0020-BBBB-000000000000"),
					Name = "CardRightsChanged"
				};

				/// <summary>
				/// Добавление карточки в поисковую связку.
				/// </summary>
				public static readonly LogOperation AddToTopicChain = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0027-BBBB-000000000000"),
					Name = "AddToTopicChain"
				};

				/// <summary>
				/// Перемещение карточки в архив.
				/// </summary>
				public static readonly LogOperation ArchiveCard = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0032-BBBB-000000000000"),
					Name = "ArchiveCard"
				};

				/// <summary>
				/// Перемещение карточки из архива.
				/// </summary>
				public static readonly LogOperation DearchiveCard = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0033-BBBB-000000000000"),
					Name = "DearchiveCard"
				};

				/// <summary>
				/// Открытие карточки.
				/// </summary>
				public static readonly LogOperation OpenCard = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0040-BBBB-000000000000"),
					Name = "OpenCard"
				};

				/// <summary>
				/// Экспортирование карточки.
				/// </summary>
				public static readonly LogOperation ExportCard = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0041-BBBB-000000000000"),
					Name = "ExportCard"
				};

				/// <summary>
				/// Reads resource keys formed from SystemOperations_Cards_ plus the field name.
				/// System.Security reads the same CardRightsChanged key for its own copy, so both
				/// copies show the same resource text.
				/// </summary>
				static Cards()
				{
					CreateCard.DisplayName = new LocalizedString();
					CreateCard.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Cards_CreateCard);
					MarkCardAsDeleted.DisplayName = new LocalizedString();
					MarkCardAsDeleted.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Cards_MarkCardAsDeleted);
					MarkCardAsRead.DisplayName = new LocalizedString();
					MarkCardAsRead.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Cards_MarkCardAsRead);
					DeleteCard.DisplayName = new LocalizedString();
					DeleteCard.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Cards_DeleteCard);
					CopyCard.DisplayName = new LocalizedString();
					CopyCard.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Cards_CopyCard);
					CardRightsChanged.DisplayName = new LocalizedString();
					CardRightsChanged.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Cards_CardRightsChanged);
					AddToTopicChain.DisplayName = new LocalizedString();
					AddToTopicChain.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Cards_AddToTopicChain);
					ArchiveCard.DisplayName = new LocalizedString();
					ArchiveCard.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Cards_ArchiveCard);
					DearchiveCard.DisplayName = new LocalizedString();
					DearchiveCard.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Cards_DearchiveCard);
					OpenCard.DisplayName = new LocalizedString();
					OpenCard.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Cards_OpenCard);
					ExportCard.DisplayName = new LocalizedString();
					ExportCard.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Cards_ExportCard);
				}

				/// <summary>
				/// Returns a new array of all eleven card operations in declaration order,
				/// CardRightsChanged included.
				/// </summary>
				public static LogOperation[] GetAll()
				{
					// The collection initializer calls Add once per entry in the written order, so
					// the array order matches this listing; the trailing comma adds no element.
					return new List<LogOperation>
					{
						CreateCard, 
						MarkCardAsDeleted, 
						MarkCardAsRead, 
						DeleteCard, 
						CopyCard,
						CardRightsChanged, 
						AddToTopicChain, 
						ArchiveCard, 
						DearchiveCard, 
						OpenCard, 
						ExportCard,
					}.ToArray();
				}
			}

			/// <summary>
			/// Row operations. RowRightsChanged is declared again in System.Security with the same
			/// Id and Name, but as a separate object.
			/// </summary>
			public static class Rows
			{
				/// <summary>
				/// Добавление строки.
				/// </summary>
				public static readonly LogOperation AddRow = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0008-BBBB-000000000000"),
					Name = "AddRow"
				};

				/// <summary>
				/// Обновление строки.
				/// </summary>
				public static readonly LogOperation UpdateRow = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0009-BBBB-000000000000"),
					Name = "UpdateRow"
				};

				/// <summary>
				/// Удаление строки.
				/// </summary>
				public static readonly LogOperation DeleteRow = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0010-BBBB-000000000000"),
					Name = "DeleteRow"
				};

				/// <summary>
				/// Перемещение строки.
				/// </summary>
				public static readonly LogOperation MoveRow = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0011-BBBB-000000000000"),
					Name = "MoveRow"
				};

				/// <summary>
				/// Копирование строки.
				/// </summary>
				public static readonly LogOperation CopyRow = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0012-BBBB-000000000000"),
					Name = "CopyRow"
				};

				/// <summary>
				/// Изменение прав на строку.
				/// </summary>
				public static readonly LogOperation RowRightsChanged = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0013-BBBB-000000000000"),
					Name = "RowRightsChanged"
				};

				/// <summary>
				/// Display names come from SystemOperations_Rows_ resource keys; System.Security's
				/// RowRightsChanged reads the same key in its own constructor.
				/// </summary>
				static Rows()
				{
					AddRow.DisplayName = new LocalizedString();
					AddRow.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Rows_AddRow);
					UpdateRow.DisplayName = new LocalizedString();
					UpdateRow.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Rows_UpdateRow);
					DeleteRow.DisplayName = new LocalizedString();
					DeleteRow.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Rows_DeleteRow);
					MoveRow.DisplayName = new LocalizedString();
					MoveRow.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Rows_MoveRow);
					CopyRow.DisplayName = new LocalizedString();
					CopyRow.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Rows_CopyRow);
					RowRightsChanged.DisplayName = new LocalizedString();
					RowRightsChanged.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Rows_RowRightsChanged);
				}

				/// <summary>
				/// Returns a new six-element array in declaration order.
				/// </summary>
				public static LogOperation[] GetAll()
				{
					return new List<LogOperation>
					{
						AddRow, 
						UpdateRow, 
						DeleteRow, 
						MoveRow,
						CopyRow,
						RowRightsChanged, 
					}.ToArray();
				}
			}

			/// <summary>
			/// Rights-change operations gathered in one class. RowRightsChanged, CardRightsChanged
			/// and FileRightsChanged repeat the Id and Name of the fields in Rows, Cards and Files
			/// but are created here separately. Code that concatenates this GetAll with theirs
			/// therefore sees each of those three Ids twice, and any comparison by reference tells
			/// the copies apart.
			/// </summary>
			public static class Security
			{
				/// <summary>
				/// Изменение прав на строку.
				/// </summary>
				public static readonly LogOperation RowRightsChanged = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0013-BBBB-000000000000"),
					Name = "RowRightsChanged"
				};

				/// <summary>
				/// Изменение прав на карточку.
				/// </summary>
				public static readonly LogOperation CardRightsChanged = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0020-BBBB-000000000000"),
					Name = "CardRightsChanged"
				};

				/// <summary>
				/// Изменение прав на файл.
				/// </summary>
				public static readonly LogOperation FileRightsChanged = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0021-BBBB-000000000000"),
					Name = "FileRightsChanged"
				};

				/// <summary>
				/// Изменение прав на объект.
				/// </summary>
				public static readonly LogOperation ObjectRightsChanged = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0022-BBBB-000000000000"),
					Name = "ObjectRightsChanged"
				};

				/// <summary>
				/// Изменение прав на отчет.
				/// </summary>
				public static readonly LogOperation ReportRightsChanged = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0023-BBBB-000000000000"),
					Name = "ReportRightsChanged"
				};

				/// <summary>
				/// Изменение прав на тип объекта.
				/// </summary>
				public static readonly LogOperation TypeRightsChanged = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0026-BBBB-000000000000"),
					Name = "TypeRightsChanged"
				};

				/// <summary>
				/// The first three display names reuse the Rows, Cards and Files resource keys of
				/// their counterparts. Only ObjectRightsChanged, ReportRightsChanged and
				/// TypeRightsChanged read keys from the SystemOperations_Security_ group.
				/// </summary>
				static Security()
				{
					// This copy is localized only here, independently of Rows. Whichever class is
					// used first, each copy gets its display name from its own static constructor.
					RowRightsChanged.DisplayName = new LocalizedString();
					RowRightsChanged.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Rows_RowRightsChanged);
					CardRightsChanged.DisplayName = new LocalizedString();
					CardRightsChanged.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Cards_CardRightsChanged);
					FileRightsChanged.DisplayName = new LocalizedString();
					FileRightsChanged.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Files_FileRightsChanged);
					ObjectRightsChanged.DisplayName = new LocalizedString();
					ObjectRightsChanged.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Security_ObjectsRightsChanged);
					ReportRightsChanged.DisplayName = new LocalizedString();
					ReportRightsChanged.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Security_ReportRightsChanged);
					TypeRightsChanged.DisplayName = new LocalizedString();
					TypeRightsChanged.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Security_TypeRightsChanged);
				}

				/// <summary>
				/// Returns a new six-element array: the three shared-Id copies first, then the
				/// object, report and type rights changes.
				/// </summary>
				public static LogOperation[] GetAll()
				{
					return new List<LogOperation>
					{
						RowRightsChanged, 
						CardRightsChanged, 
						FileRightsChanged, 
						ObjectRightsChanged, 
						ReportRightsChanged, 
						TypeRightsChanged, 
					}.ToArray();
				}
			}

			/// <summary>
			/// File operations. FileRightsChanged also exists in System.Security as a separate
			/// object with the same Id and Name.
			/// </summary>
			public static class Files
			{
				/// <summary>
				/// Создание файла.
				/// </summary>
				public static readonly LogOperation CreateFile = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0014-BBBB-000000000000"),
					Name = "CreateFile"
				};

				/// <summary>
				/// Открытие файла.
				/// </summary>
				public static readonly LogOperation OpenFile = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0015-BBBB-000000000000"),
					Name = "OpenFile"
				};

				/// <summary>
				/// Запись в файл.
				/// </summary>
				public static readonly LogOperation WriteFile = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0016-BBBB-000000000000"),
					Name = "WriteFile"
				};

				/// <summary>
				/// Закрытие файла.
				/// </summary>
				public static readonly LogOperation CloseFile = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0017-BBBB-000000000000"),
					Name = "CloseFile"
				};

				/// <summary>
				/// Уделение файла.
				/// </summary>
				public static readonly LogOperation DeleteFile = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0018-BBBB-000000000000"),
					Name = "DeleteFile"
				};

				/// <summary>
				/// Изменение прав на файл.
				/// </summary>
				public static readonly LogOperation FileRightsChanged = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0021-BBBB-000000000000"),
					Name = "FileRightsChanged"
				};

				/// <summary>
				/// Копирование файла.
				/// </summary>
				public static readonly LogOperation CopyFile = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0024-BBBB-000000000000"),
					Name = "CopyFile"
				};

				/// <summary>
				/// Замена файла.
				/// </summary>
				public static readonly LogOperation ReplaceFile = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0025-BBBB-000000000000"),
					Name = "ReplaceFile"
				};

				/// <summary>
				/// Перемещение файла в оффлайн-хранилище.
				/// </summary>
				public static readonly LogOperation TakeFileOffLine = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0028-BBBB-000000000000"),
					Name = "TakeFileOffLine"
				};

				/// <summary>
				/// Перемещение файла в онлайн-хранилище.
				/// </summary>
				public static readonly LogOperation BringFileOnLine = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0029-BBBB-000000000000"),
					Name = "BringFileOnLine"
				};

				/// <summary>
				/// Перемещение файла в архив.
				/// </summary>
				public static readonly LogOperation ArchiveFile = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0030-BBBB-000000000000"),
					Name = "ArchiveFile"
				};

				/// <summary>
				/// Перемещение файла из архива.
				/// </summary>
				public static readonly LogOperation DearchiveFile = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0031-BBBB-000000000000"),
					Name = "DearchiveFile"
				};

				/// <summary>
				/// Localizes all twelve file operations from SystemOperations_Files_ resource keys.
				/// </summary>
				static Files()
				{
					CreateFile.DisplayName = new LocalizedString();
					CreateFile.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Files_CreateFile);
					OpenFile.DisplayName = new LocalizedString();
					OpenFile.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Files_OpenFile);
					WriteFile.DisplayName = new LocalizedString();
					WriteFile.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Files_WriteFile);
					CloseFile.DisplayName = new LocalizedString();
					CloseFile.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Files_CloseFile);
					DeleteFile.DisplayName = new LocalizedString();
					DeleteFile.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Files_DeleteFile);
					// This is the Files copy of FileRightsChanged; System.Security localizes its
					// own copy from this same key in its own static constructor.
					FileRightsChanged.DisplayName = new LocalizedString();
					FileRightsChanged.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Files_FileRightsChanged);
					CopyFile.DisplayName = new LocalizedString();
					CopyFile.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Files_CopyFile);
					ReplaceFile.DisplayName = new LocalizedString();
					ReplaceFile.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Files_ReplaceFile);
					TakeFileOffLine.DisplayName = new LocalizedString();
					// The resource keys spell Offline and Online with a lower-case l, unlike the
					// field names TakeFileOffLine and BringFileOnLine; use that spelling when
					// looking the keys up in the resources.
					TakeFileOffLine.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Files_TakeFileOffline);
					BringFileOnLine.DisplayName = new LocalizedString();
					BringFileOnLine.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Files_BringFileOnline);
					ArchiveFile.DisplayName = new LocalizedString();
					ArchiveFile.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Files_ArchiveFile);
					DearchiveFile.DisplayName = new LocalizedString();
					DearchiveFile.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Files_DearchiveFile);
				}

				/// <summary>
				/// Returns a new twelve-element array in declaration order.
				/// </summary>
				public static LogOperation[] GetAll()
				{
					return new List<LogOperation>
					{
						CreateFile, 
						OpenFile, 
						WriteFile, 
						CloseFile, 
						DeleteFile, 
						FileRightsChanged, 
						CopyFile, 
						ReplaceFile, 
						TakeFileOffLine, 
						BringFileOnLine, 
						ArchiveFile, 
						DearchiveFile, 
					}.ToArray();
				}
			}

			/// <summary>
			/// Numerator operations: changes to the left and right bounds, and allocation or
			/// release of either one number or a block of numbers, each logged as a separate
			/// operation.
			/// </summary>
			public static class Numerators
			{
				/// <summary>
				/// Изменение левой границы нумератора.
				/// </summary>
				public static readonly LogOperation NumeratorChangeLeftBound = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0034-BBBB-000000000000"),
					Name = "NumeratorChangeLeftBound"
				};

				/// <summary>
				/// Изменение правой границы нумератора.
				/// </summary>
				public static readonly LogOperation NumeratorChangeRightBound = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0035-BBBB-000000000000"),
					Name = "NumeratorChangeRightBound"
				};

				/// <summary>
				/// Резервирование одного номера.
				/// </summary>
				public static readonly LogOperation NumeratorAllocateNumber = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0036-BBBB-000000000000"),
					Name = "NumeratorAllocateNumber"
				};

				/// <summary>
				/// Резервирование блока номеров.
				/// </summary>
				public static readonly LogOperation NumeratorAllocateNumbers = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0037-BBBB-000000000000"),
					Name = "NumeratorAllocateNumbers"
				};

				/// <summary>
				/// Освобождение номера.
				/// </summary>
				public static readonly LogOperation NumeratorReleaseNumber = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0038-BBBB-000000000000"),
					Name = "NumeratorReleaseNumber"
				};

				/// <summary>
				/// Освобождение блока номеров.
				/// </summary>
				public static readonly LogOperation NumeratorReleaseNumbers = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0039-BBBB-000000000000"),
					Name = "NumeratorReleaseNumbers"
				};

				/// <summary>
				/// Localizes the six numerator operations from SystemOperations_Numerators_
				/// resource keys.
				/// </summary>
				static Numerators()
				{
					NumeratorChangeLeftBound.DisplayName = new LocalizedString();
					NumeratorChangeLeftBound.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Numerators_NumeratorChangeLeftBound);
					NumeratorChangeRightBound.DisplayName = new LocalizedString();
					NumeratorChangeRightBound.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Numerators_NumeratorChangeRightBound);
					NumeratorAllocateNumber.DisplayName = new LocalizedString();
					NumeratorAllocateNumber.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Numerators_NumeratorAllocateNumber);
					NumeratorAllocateNumbers.DisplayName = new LocalizedString();
					NumeratorAllocateNumbers.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Numerators_NumeratorAllocateNumbers);
					NumeratorReleaseNumber.DisplayName = new LocalizedString();
					NumeratorReleaseNumber.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Numerators_NumeratorReleaseNumber);
					NumeratorReleaseNumbers.DisplayName = new LocalizedString();
					NumeratorReleaseNumbers.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Numerators_NumeratorReleaseNumbers);
				}

				/// <summary>
				/// Returns a new six-element array: bound changes first, then the allocate pair,
				/// then the release pair.
				/// </summary>
				public static LogOperation[] GetAll()
				{
					return new List<LogOperation>
					{
						NumeratorChangeLeftBound, 
						NumeratorChangeRightBound, 
						NumeratorAllocateNumber, 
						NumeratorAllocateNumbers, 
						NumeratorReleaseNumber, 
						NumeratorReleaseNumbers, 
					}.ToArray();
				}
			}

			/// <summary>
			/// Shortcut operations: create, delete, move and copy.
			/// </summary>
			public static class Shortcuts
			{
				/// <summary>
				/// Создание ярлыка.
				/// </summary>
				public static readonly LogOperation CreateShortcut = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0042-BBBB-000000000000"),
					Name = "CreateShortcut"
				};

				/// <summary>
				/// Удаление ярлыка.
				/// </summary>
				public static readonly LogOperation DeleteShortcut = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0043-BBBB-000000000000"),
					Name = "DeleteShortcut"
				};

				/// <summary>
				/// Перенос ярлыка.
				/// </summary>
				public static readonly LogOperation MoveShortcut = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0044-BBBB-000000000000"),
					Name = "MoveShortcut"
				};

				/// <summary>
				/// Копирование ярлыка.
				/// </summary>
				public static readonly LogOperation CopyShortcut = new LogOperation
				{
					Id = new Guid("BBBBBBBB-BBBB-0045-BBBB-000000000000"),
					Name = "CopyShortcut"
				};

				/// <summary>
				/// Localizes the four shortcut operations from SystemOperations_Shortcuts_ resource
				/// keys.
				/// </summary>
				static Shortcuts()
				{
					CreateShortcut.DisplayName = new LocalizedString();
					CreateShortcut.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Shortcuts_CreateShortcut);
					DeleteShortcut.DisplayName = new LocalizedString();
					DeleteShortcut.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Shortcuts_DeleteShortcut);
					MoveShortcut.DisplayName = new LocalizedString();
					MoveShortcut.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Shortcuts_MoveShortcut);
					CopyShortcut.DisplayName = new LocalizedString();
					CopyShortcut.DisplayName.AddLocalization(CultureInfo.CurrentUICulture, Resources.SystemOperations_Shortcuts_CopyShortcut);
				}

				/// <summary>
				/// Unlike the other GetAll methods, this one is declared as
				/// IEnumerable&lt;LogOperation&gt;, although the object returned is still a new
				/// four-element array. Callers that need indexing must convert it or cast.
				/// </summary>
				public static IEnumerable<LogOperation> GetAll()
				{
					return new List<LogOperation>
					{
						CreateShortcut, 
						DeleteShortcut, 
						MoveShortcut, 
						CopyShortcut, 
					}.ToArray();
				}

			}
		}
	}
}
