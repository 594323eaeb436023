/*
 * Builds StorageServerException instances that carry an integer error code, and maps arbitrary
 * exceptions back to ErrorCodeEnum values. The creator overloads differ only in how the message is
 * formed: a resource format filled with the numeric code, a given message, or a caller's format
 * and arguments; one also keeps an inner exception. GetErrorCode picks a code by exception type
 * and passes SqlException on to GetSqlErrorCode, which compares SqlException.Number against the
 * constants in a fixed order where the first match wins. For a COMException whose stack trace
 * mentions ObjectManager, only the low 16 bits of the HRESULT are kept, so 0x80040005 becomes 5.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using CalleFen.Platform.Tools;
using CalleFen.Platform.Data;
using CalleFen.Platform.StorageServer.Constants;
using CalleFen.Platform.StorageServer.Database;

namespace CalleFen.Platform.StorageServer.Helpers
{
	/// <summary>
	/// Вспомогательный класс для создания исключений
	/// </summary>
	internal static class ExceptionHelper
	{
		#region Description constants

		/// <summary>
		/// Winsock error number for a refused connection, compared against
		/// SocketException.NativeErrorCode in GetErrorCode.
		/// </summary>
		private const int Win32ConnRefused = 10061;

		/// <summary>
		/// SqlClient reports a client-side command timeout with Number -2; it is mapped to Timeout
		/// together with 8645.
		/// </summary>
		const int SqlTimeout = -2;
		const int SqlTimeout2 = 8645;
		const int SqlServerUnavailable = 17;
		const int SqlInvalidObjectName = 208;
		const int SqlErrParseDateTimeFromBinary = 210;
		const int SqlErrParseDateTimeFromString = 241;
		const int SqlInvalidConversion = 245;
		const int SqlInvalidConversion2 = 518;
		const int SqlInvalidConversion3 = 8114;
		const int SqlImplicitConversionNotAllowed = 257;
		const int SqlErrParseSmallDateTimeFromString = 295;
		const int SqlRowDataTooLarge = 511;
		const int SqlInvalidObjectName2 = 7984;
		const int SqlConstraintViolation = 547;
		const int SqlDeadlock = 1205;
		const int SqlUnableToFindObject = 2501;
		const int SqlUnableToFindObject2 = 2506;
		const int SqlUniqueConstraintViolation = 2627;
		const int SqlInvalidStoredProc = 2812;
		const int SqlInvalidStoredProc2 = 21343;
		const int SqlInvalidDatabase = 4060;
		const int SqlFiberModeNotSupportXmlProc = 6604;
		const int SqlFtOperationFailed = 7619;
		const int SqlInvalidFtCondition = 7631;
		const int SqlConversionOverflowError = 8115;
		const int SqlInvalidParameter = 8145;
		const int SqlErrParseGuidFromString = 8169;
		const int SqlErrConvertGuidToString = 8170;
		const int SqlTransactionLogIsFull = 9002;
		/// <summary>
		/// The login constants are used as two inclusive ranges, 18450–18452 and 18456–18461, so
		/// values between them such as 18451 or 18458 also map to InvalidLogin.
		/// </summary>
		const int SqlInvalidLogin = 18450;
		const int SqlNotTrustedConnection = 18452;
		const int SqlLoginFailed = 18456;
		const int SqlServerInSingleUserMode = 18461;

		#endregion

		#region Exception creator methods

		/// <summary>
		/// Формирует исключение текущего хранилища
		/// </summary>
		/// <param name="errorCode">Код ошибки</param>
		/// <returns>Сгенерированое исключением</returns>
		public static Exception CreateException(ErrorCodeEnum errorCode)
		{
			// The resource format receives the numeric code as its first argument, and the same
			// number is stored as the exception's error code.
			return new StorageServerException
				(String.Format(Resources.Error_InternalException, (int)errorCode), (int)errorCode);
		}

		/// <summary>
		/// Формирует исключение текущего хранилища
		/// </summary>
		/// <param name="errorCode">Код ошибки</param>
		/// <param name="message">Сообщение</param>
		/// <returns>Сгенерированое исключением</returns>
		public static Exception CreateException(ErrorCodeEnum errorCode, string message)
		{
			// The message is used as given; only the code is converted to int.
			return new StorageServerException(message, (int)errorCode);
		}

		/// <summary>
		/// Формирует исключение текущего хранилища
		/// </summary>
		/// <param name="errorCode">Код ошибки</param>
		/// <param name="format">Формат ошибки</param>
		/// <param name="args">Параметры сообщения</param>
		/// <returns>Сгенерированое исключением</returns>
		public static Exception CreateException(ErrorCodeEnum errorCode, string format, params object[] args)
		{
			// String.Format throws FormatException if the format refers to more arguments than
			// args supplies.
			return new StorageServerException(String.Format(format, args), (int)errorCode);
		}

		/// <summary>
		/// Формирует исключение текущего хранилища
		/// </summary>
		/// <param name="errorCode">Код ошибки</param>
		/// <param name="innnerException">Вложенное исключение</param>
		/// <returns>Сгенерированое исключением</returns>
		public static Exception CreateException(
			ErrorCodeEnum errorCode, Exception innnerException)
		{
			// Same message as the code-only overload, but the original exception is kept as the
			// inner exception.
			return new StorageServerException(
				String.Format(Resources.Error_InternalException, (int)errorCode),
				innnerException, (int)errorCode);
		}

		#endregion

		#region Exception analysis methods (private)

		//! <summary>
		//! Получает код ошибки по исключению
		//! </summary>
		//! <param name="ex">Исключение</param>
		//! <returns>Код ошибки</returns>
		private static ErrorCodeEnum GetErrorCode(Exception ex)
		{
			// Exceptions of any type not matched below keep InternalFailure.
			var code = ErrorCodeEnum.InternalFailure;

			if (ex is StorageServerException)
			{
				// The stored integer is cast back without validation, so a number with no named
				// enum member passes through unchanged.
				code = (ErrorCodeEnum)((StorageServerException) ex).ErrorCode;
			}
			else if (ex is SqlException)
			{
				// SQL errors are classified by error number and message text in GetSqlErrorCode.
				code = GetSqlErrorCode((SqlException) ex);
			}
			else if ((ex is COMException) &&
				ex.StackTrace.IndexOf("ObjectManager", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				// COM Interop с OBJECT manager
				code = (ErrorCodeEnum)(((COMException)ex).ErrorCode & 0xFFFF);
			}
			else if ((ex is SocketException) && ((ex as SocketException).NativeErrorCode == Win32ConnRefused))
			{
				// Не удалось подключиться к серверу
				code = ErrorCodeEnum.WorkflowUnavailable;
			}
			else if (ex is OutOfMemoryException)
			{
				code = ErrorCodeEnum.OutOfMemory;
			}

			return code;
		}

		/// <summary>
		/// Получает код ошибки Sql по исключению
		/// </summary>
		/// <param name="ex">Исключение</param>
		/// <returns>Код ошибки</returns>
		private static ErrorCodeEnum GetSqlErrorCode(SqlException ex)
		{
			// Any SQL error that no branch below recognises ends as SQLFailure; the final else
			// sets it again explicitly.
			var code = ErrorCodeEnum.SQLFailure;
			// Number is the number of the first error in the exception's Errors collection, so
			// later errors in the same batch do not affect the result.
			int errorCode = ex.Number;

			// Branches are tested in order and the first match wins; the branches that read the
			// message text are only reached when every number check above them fails.
			if (errorCode == SqlServerUnavailable)
			{
				code = ErrorCodeEnum.CannotAcccessSQL;
			}
			else if (errorCode == SqlInvalidDatabase)
			{
				code = ErrorCodeEnum.InvalidDatabase;
			}
			else if (errorCode >= SqlInvalidLogin && errorCode <= SqlNotTrustedConnection ||
				errorCode >= SqlLoginFailed && errorCode <= SqlServerInSingleUserMode)
			{
				// Example: Number 18458 satisfies 18456 <= 18458 <= 18461 and becomes
				// InvalidLogin.
				code = ErrorCodeEnum.InvalidLogin;
			}
			else if (errorCode == SqlInvalidObjectName
				|| errorCode == SqlInvalidObjectName2
				|| errorCode == SqlInvalidStoredProc
				|| errorCode == SqlInvalidStoredProc2
				|| errorCode == SqlInvalidParameter
				|| errorCode == SqlUnableToFindObject
				|| errorCode == SqlUnableToFindObject2)
			{
				// Seven different numbers for unknown objects, procedures or parameters collapse
				// into this one code.
				code = ErrorCodeEnum.InvalidSqlObject;
			}
			else if (errorCode == SqlErrParseGuidFromString
				|| errorCode == SqlErrConvertGuidToString)
			{
				// Both directions of GUID and string conversion failure share this code.
				code = ErrorCodeEnum.InvalidGuidConversion;
			}
			else if (errorCode == SqlDeadlock)
			{
				code = ErrorCodeEnum.Deadlock;
			}
			else if (errorCode == SqlFiberModeNotSupportXmlProc)
			{
				code = ErrorCodeEnum.FiberModeNotSupported;
			}
			else if (errorCode == SqlErrParseDateTimeFromBinary
				|| errorCode == SqlErrParseDateTimeFromString
				|| errorCode == SqlErrParseSmallDateTimeFromString
				|| errorCode == SqlImplicitConversionNotAllowed
				|| errorCode == SqlInvalidConversion
				|| errorCode == SqlInvalidConversion2
				|| errorCode == SqlInvalidConversion3
				|| errorCode == SqlConversionOverflowError)
			{
				// Ошибки конвертирования
				// Не все, а только часто возникающие
				code = ErrorCodeEnum.InvalidConversion;
			}
			else if (errorCode == SqlTimeout || errorCode == SqlTimeout2)
			{
				// The client-side timeout (-2) and 8645 both become Timeout.
				code = ErrorCodeEnum.Timeout;
			}
			else if (errorCode == SqlTransactionLogIsFull)
			{
				code = ErrorCodeEnum.TransactionLogIsFull;
			}
			else if (errorCode == SqlRowDataTooLarge)
			{
				code = ErrorCodeEnum.RowDataTooLarge;
			}
			else if (errorCode == SqlFtOperationFailed
				|| errorCode == SqlInvalidFtCondition)
			{
				// After this branch the tests read ex.Message case-insensitively: 547 counts as
				// InvalidEnumValue only with COLUMN CHECK, 2627 as ObjectLocked only with
				// pk_dvsys_locks, and the unique and fk substrings match for any number, so a 2627
				// whose message names uniquecard but not pk_dvsys_locks becomes
				// CardUniquenessViolated.
				code = ErrorCodeEnum.InvalidFullTextQuery;
			}
			else if (errorCode == SqlConstraintViolation &&
				ex.Message.IndexOf("COLUMN CHECK", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				// Не верно указанное значение enum
				code = ErrorCodeEnum.InvalidEnumValue;
			}
			else if (errorCode == SqlUniqueConstraintViolation &&
				ex.Message.IndexOf("pk_dvsys_locks", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				// Объект заблокирован
				code = ErrorCodeEnum.ObjectLocked;
			}
			else if (ex.Message.IndexOf("uniquestruct", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				// На структуру накладывается ограничение - в ней может быть только одна строка
				code = ErrorCodeEnum.AddingSecondRowToStruct;
			}
			else if (ex.Message.IndexOf("uniquetree", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				// Нарушение уникальности в дереве (не допускается наличие родительской и дочерней строки
				// с одинаковыми значениями)
				code = ErrorCodeEnum.TreeUniquenessViolated;
			}
			else if (ex.Message.IndexOf("uniquesection", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				// Нарушение уникальности в секциях
				code = ErrorCodeEnum.SectionUniquenessViolated;
			}
			else if (ex.Message.IndexOf("uniquecard", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				// Нарушение уникальности в карточке
				code = ErrorCodeEnum.CardUniquenessViolated;
			}
			else if (ex.Message.IndexOf("uniqueglobal", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				// Нарушение глобальной уникальности
				code = ErrorCodeEnum.GlobalUniquenessViolated;
			}
			else if (ex.Message.IndexOf("fk_DestinationCardID_dvsys_links",
				StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				// Нарушение ссылочной целостности, в таблице dvsys_links, недопустимое значение CardID
				code = ErrorCodeEnum.InvalidCardLinkValue;
			}
			else if (ex.Message.IndexOf("fk_ParentRowID", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				// Нарушение ссылочной целостности, недопустимое значение ParentRowID
				code = ErrorCodeEnum.InvalidParentRow;
			}
			else
			{
				// Другие ошибки Sql
				code = ErrorCodeEnum.SQLFailure;
			}

			// The substring checks depend on the constraint names appearing in the server's
			// message, so renaming those constraints makes such errors fall through to SQLFailure.
			return code;
		}

		#endregion
	}
}
