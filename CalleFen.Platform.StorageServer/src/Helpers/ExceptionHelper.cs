/*
 * Converts exceptions thrown while serving storage requests into StorageServerException values
 * that carry an ErrorCodeEnum code, and records them. ProcessException and
 * CreateExceptionEventData unwrap reflection wrappers, write a trace entry through TraceError and
 * build XML details through GetErrorDetails. ProcessException also writes to the log through
 * LogError when session parameters are given. GetErrorCode picks the code by exception kind and
 * hands SqlException to GetSqlErrorCode, which gathers the SQL error numbers with GetSqlErrors and
 * tests them in a fixed priority order. The CreateException overloads are the common factory used
 * here and by request methods.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using CalleFen.Platform.StorageServer.Methods;
using CalleFen.Platform.Data;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.StorageServer.Helpers
{
	/// <summary>
	/// Предоставляет методы для обработки ошибок, возникающих в процессе обработки запросов сервером хранения.
	/// </summary>
	internal static class ExceptionHelper
	{
		/// <summary>
		/// Native socket error number compared against SocketException.NativeErrorCode in
		/// GetErrorCode.
		/// </summary>
		private const int Win32ConnRefused = 10061;

		/// <summary>
		/// SQL error numbers matched against SqlError.Number values in GetSqlErrorCode; several
		/// ErrorCodeEnum results are fed by more than one number.
		/// </summary>
		private const int SqlTimeout = -2;
		private const int SqlTimeout2 = 8645;
		private const int SqlServerUnavailable = 17;

		private const int SqlInvalidObjectName = 208;
		private const int SqlErrParseDateTimeFromBinary = 210;
		private const int SqlErrParseDateTimeFromString = 241;
		private const int SqlInvalidConversion = 245;
		private const int SqlInvalidConversion2 = 518;
		private const int SqlInvalidConversion3 = 8114;
		private const int SqlImplicitConversionNotAllowed = 257;
		private const int SqlErrParseSmallDateTimeFromString = 295;
		private const int SqlRowDataTooLarge = 511;
		private const int SqlInvalidObjectName2 = 7984;
		private const int SqlConstraintViolation = 547;
		private const int SqlDeadlock = 1205;
		private const int SqlUnableToFindObject = 2501;
		private const int SqlUnableToFindObject2 = 2506;
		private const int SqlUniqueConstraintViolation = 2627;
		private const int SqlInvalidStoredProc = 2812;
		private const int SqlInvalidStoredProc2 = 21343;
		private const int SqlInvalidDatabase = 4060;
		private const int SqlFiberModeNotSupportXmlProc = 6604;
		private const int SqlNoFullTextIndex = 7601;
		private const int SqlInvalidFullTextPredicate = 7615;
		private const int SqlFtOperationFailed = 7619;
		private const int SqlInvalidFtCondition = 7631;
		private const int SqlConversionOverflowError = 8115;
		private const int SqlInvalidParameter = 8145;
		private const int SqlErrParseGuidFromString = 8169;
		private const int SqlErrConvertGuidToString = 8170;
		private const int SqlTransactionLogIsFull = 9002;

		/// <summary>
		/// All eight numbers in this group map to ErrorCodeEnum.InvalidLogin.
		/// </summary>
		private const int SqlInvalidLogin = 18450;
		private const int SqlOnlyAdminAllowed = 18451;
		private const int SqlNotTrustedConnection = 18452;
		private const int SqlLoginFailed = 18456;
		private const int SqlLicenseLimit = 18458;
		private const int SqlWorkstationLimit = 18459;
		private const int SqlConcurrentLicenseLimit = 18460;
		private const int SqlServerInSingleUserMode = 18461;

		/// <summary>
		/// Builds the message from the Error_InternalException resource with the enum value as the
		/// argument, so the text carries the code as formatted by the enum, while the numeric value
		/// goes into ErrorCode.
		/// </summary>
		public static Exception CreateException(ErrorCodeEnum errorCode)
		{
			return new StorageServerException(string.Format(Resources.Error_InternalException, errorCode), (int)errorCode);
		}

		public static Exception CreateException(ErrorCodeEnum errorCode, string message)
		{
			return new StorageServerException(message, (int)errorCode);
		}

		/// <summary>
		/// format and args go straight to string.Format, so a format with more placeholders than
		/// args throws FormatException here instead of producing an exception object.
		/// </summary>
		public static Exception CreateException(ErrorCodeEnum errorCode, string format, params object[] args)
		{
			return new StorageServerException(string.Format(format, args), (int)errorCode);
		}

		/// <summary>
		/// Uses the same resource message as the first overload and keeps the original exception as
		/// the inner exception; ProcessException uses this to wrap anything that is not already a
		/// StorageServerException.
		/// </summary>
		public static Exception CreateException(ErrorCodeEnum errorCode, Exception innnerException)
		{
			return new StorageServerException(string.Format(Resources.Error_InternalException, errorCode), innnerException, (int)errorCode);
		}

		/// <summary>
		/// Traces and logs an exception, then either throws or returns a StorageServerException. It
		/// throws when the exception was unwrapped from TargetInvocationException or had to be
		/// wrapped, and returns only when ex already is a StorageServerException, leaving the throw
		/// to the caller. Example: a SqlException inside a TargetInvocationException is unwrapped,
		/// classified by GetErrorCode, wrapped and thrown.
		/// </summary>
		public static StorageServerException ProcessException(Exception ex, SessionParameters sessionParams, params object[] methodParams)
		{
			bool throwNewException = false;
			// Reflection-based invocation wraps the real failure, so the inner exception is what
			// gets traced, logged and classified.
			if (ex is TargetInvocationException && ex.InnerException != null)
			{
				ex = ex.InnerException;
				throwNewException = true;
			}

			// Failures while tracing or logging are swallowed so that reporting never replaces the
			// exception being processed.
			try
			{
				TraceError(ex, methodParams);
				// Without session parameters there is no session to open a request on, so only the
				// trace entry is written.
				if (sessionParams != null)
				{
					LogError(ex, sessionParams, methodParams);
				}
			}
			catch { }

			StorageServerException sse = ex as StorageServerException;
			if (sse == null)
			{
				sse = (StorageServerException)CreateException(GetErrorCode(ex), ex);
				throwNewException = true;
			}

			if (throwNewException)
			{
				throw sse;
			}

			return sse;
		}

		/// <summary>
		/// Returns the XML from GetErrorDetails, or an empty string if tracing or building the
		/// details fails; unlike ProcessException it neither logs nor throws.
		/// </summary>
		public static string CreateExceptionEventData(Exception ex, params object[] methodParams)
		{
			if (ex is TargetInvocationException && ex.InnerException != null)
			{
				ex = ex.InnerException;
			}

			var data = string.Empty;

			try
			{
				TraceError(ex, methodParams);
				data = GetErrorDetails(ex, methodParams);
			}
			catch { }

			return data;
		}

		/// <summary>
		/// Writes one multi-line Error trace entry holding the message, the StorageServer method
		/// from GetMethodName, each parameter, the stack trace and only the message of the direct
		/// inner exception.
		/// </summary>
		private static void TraceError(Exception ex, params object[] methodParams)
		{
			var errorInfo = new StringBuilder(ex.Message);
			errorInfo.AppendLine();
			errorInfo.Append("\tMethod name: ");
			errorInfo.Append(GetMethodName(ex));
			for (int i = 0; i < methodParams.Length; i++)
			{
				errorInfo.AppendLine();
				// Parameters are numbered from 1 here (Param1, Param2), while GetErrorDetails
				// names them from 0 (Param0). Invariant culture keeps numbers and dates
				// culture-independent, and a null argument gives an empty string.
				errorInfo.AppendFormat("\tParam{0}: {1}", i + 1, Convert.ToString(methodParams[i], CultureInfo.InvariantCulture));
			}
			errorInfo.AppendLine();
			errorInfo.Append("\tStack trace: ");
			errorInfo.Append(ex.StackTrace);
			if (ex.InnerException != null)
			{
				errorInfo.AppendLine();
				errorInfo.Append("\tInner exception: ");
				errorInfo.Append(ex.InnerException.Message);
			}

			StorageServerTrace.Runtime.TraceEvent(TraceEventType.Error, 0, errorInfo.ToString());
		}

		/// <summary>
		/// Writes an Internal log event with the mapped error code and empty GUIDs, inside a
		/// request scope started from sessionParams and disposed once the message is written.
		/// </summary>
		private static void LogError(Exception ex, SessionParameters sessionParams, params object[] methodParams)
		{
			var details = GetErrorDetails(ex, methodParams);

			using (sessionParams.StartRequest())
			{
				LogMethods.LogMessage(EventTypeEnum.Internal,
									  WellKnownLogOperations.System.Unspecified.Id,
									  (int)GetErrorCode(ex),
									  Guid.Empty,
									  Guid.Empty,
									  Guid.Empty,
									  Guid.Empty,
									  ex.Message,
									  details);
			}
		}

		/// <summary>
		/// Serializes the method name, parameters, stack trace and numeric error code as
		/// LogEventData XML; a null or empty methodParams simply adds no Param entries.
		/// </summary>
		private static string GetErrorDetails(Exception ex, params object[] methodParams)
		{
			var data = new LogEventData();
			data.AddDataEntry(new LogEventDataEntry { Name = "MethodName", Value = GetMethodName(ex) });
			if (methodParams != null && methodParams.Length > 0)
			{
				for (int i = 0; i < methodParams.Length; i++)
				{
					data.AddDataEntry(new LogEventDataEntry
					{
						Name = "Param" + i,
						Value = Convert.ToString(methodParams[i], CultureInfo.InvariantCulture)
					});
				}
			}
			data.AddDataEntry(new LogEventDataEntry { Name = "StackTrace", Value = ex.StackTrace });
			data.AddDataEntry(new LogEventDataEntry { Name = "ErrorCode", Value = ((int)GetErrorCode(ex)).ToString() });

			var dataBuilder = new StringBuilder();
			// The writer must be disposed before dataBuilder is read, because disposing flushes
			// its buffered output into the StringBuilder.
			using (XmlWriter xwr = XmlWriter.Create(dataBuilder))
				data.Save(xwr);

			return dataBuilder.ToString();
		}

		/// <summary>
		/// Walks the exception's frames from the throw point outward and returns
		/// "StorageServer.Method" for the first public method declared directly on StorageServer,
		/// or an empty string when no frame matches. Passing false skips file and line information.
		/// </summary>
		private static string GetMethodName(Exception ex)
		{
			var methodName = string.Empty;

			var frames = new StackTrace(ex, false);
			for (int i = 0; i < frames.FrameCount; i++)
			{
				MethodBase method = frames.GetFrame(i).GetMethod();
				if (method.DeclaringType == typeof(StorageServer) && method.IsPublic)
				{
					methodName = string.Format("{0}.{1}", method.DeclaringType.Name, method.Name);
					break;
				}
			}

			return methodName;
		}

		/// <summary>
		/// Exception kinds not matched below fall back to InternalFailure; a StorageServerException
		/// keeps its own code.
		/// </summary>
		internal static ErrorCodeEnum GetErrorCode(Exception ex)
		{
			var ret = ErrorCodeEnum.InternalFailure;

			var storageException = ex as StorageServerException;
			if (storageException != null)
			{
				ret = (ErrorCodeEnum)storageException.ErrorCode;
			}
			else if (ex is SqlException)
			{
				ret = GetSqlErrorCode((SqlException)ex);
			}
			else if (ex is COMException && ex.StackTrace.IndexOf("ObjectManager", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				ret = (ErrorCodeEnum)(((COMException)ex).ErrorCode & 0xFFFF);
			}
			else if (ex is SocketException && ((ex as SocketException).NativeErrorCode == Win32ConnRefused))
			{
				ret = ErrorCodeEnum.WorkflowUnavailable;
			}
			else if (ex is OutOfMemoryException)
			{
				ret = ErrorCodeEnum.OutOfMemory;
			}

			return ret;
		}

		/// <summary>
		/// All error numbers in the exception are tested at once, so the first branch that matches
		/// wins. Example: errors holding both SqlDeadlock and SqlConstraintViolation give Deadlock,
		/// because that branch comes earlier. From the uc_struct branch onward only the message
		/// text is checked, not error numbers.
		/// </summary>
		private static ErrorCodeEnum GetSqlErrorCode(SqlException ex)
		{
			var ret = ErrorCodeEnum.SQLFailure;

			var errors = GetSqlErrors(ex);

			if (errors.ContainsKey(SqlServerUnavailable))
			{
				ret = ErrorCodeEnum.CannotAcccessSQL;
			}
			else if (errors.ContainsKey(SqlInvalidDatabase))
			{
				ret = ErrorCodeEnum.InvalidDatabase;
			}
			else if (errors.ContainsKey(SqlInvalidLogin) ||
					 errors.ContainsKey(SqlOnlyAdminAllowed) ||
					 errors.ContainsKey(SqlNotTrustedConnection) ||
					 errors.ContainsKey(SqlLoginFailed) ||
					 errors.ContainsKey(SqlLicenseLimit) ||
					 errors.ContainsKey(SqlConcurrentLicenseLimit) ||
					 errors.ContainsKey(SqlWorkstationLimit) ||
					 errors.ContainsKey(SqlServerInSingleUserMode))
			{
				ret = ErrorCodeEnum.InvalidLogin;
			}
			else if (errors.ContainsKey(SqlInvalidObjectName) ||
					 errors.ContainsKey(SqlInvalidObjectName2) ||
					 errors.ContainsKey(SqlUnableToFindObject) ||
					 errors.ContainsKey(SqlUnableToFindObject2) ||
					 errors.ContainsKey(SqlInvalidStoredProc) ||
					 errors.ContainsKey(SqlInvalidStoredProc2) ||
					 errors.ContainsKey(SqlInvalidParameter))
			{
				ret = ErrorCodeEnum.InvalidSqlObject;
			}
			else if (errors.ContainsKey(SqlErrParseGuidFromString) ||
					 errors.ContainsKey(SqlErrConvertGuidToString))
			{
				ret = ErrorCodeEnum.InvalidGuidConversion;
			}
			else if (errors.ContainsKey(SqlDeadlock))
			{
				ret = ErrorCodeEnum.Deadlock;
			}
			else if (errors.ContainsKey(SqlFiberModeNotSupportXmlProc))
			{
				ret = ErrorCodeEnum.FiberModeNotSupported;
			}
			else if (errors.ContainsKey(SqlErrParseDateTimeFromBinary) ||
					 errors.ContainsKey(SqlErrParseDateTimeFromString) ||
					 errors.ContainsKey(SqlInvalidConversion) ||
					 errors.ContainsKey(SqlInvalidConversion2) ||
					 errors.ContainsKey(SqlInvalidConversion3) ||
					 errors.ContainsKey(SqlImplicitConversionNotAllowed) ||
					 errors.ContainsKey(SqlErrParseSmallDateTimeFromString) ||
					 errors.ContainsKey(SqlConversionOverflowError))
			{
				ret = ErrorCodeEnum.InvalidConversion;
			}
			else if (errors.ContainsKey(SqlTimeout) ||
					 errors.ContainsKey(SqlTimeout2))
			{
				ret = ErrorCodeEnum.Timeout;
			}
			else if (errors.ContainsKey(SqlTransactionLogIsFull))
			{
				ret = ErrorCodeEnum.TransactionLogIsFull;
			}
			else if (errors.ContainsKey(SqlRowDataTooLarge))
			{
				ret = ErrorCodeEnum.RowDataTooLarge;
			}
			else if (errors.ContainsKey(SqlNoFullTextIndex) ||
					 errors.ContainsKey(SqlInvalidFullTextPredicate))
			{
				ret = ErrorCodeEnum.FullTextSearchFailed;
			}
			else if (errors.ContainsKey(SqlFtOperationFailed) ||
					 errors.ContainsKey(SqlInvalidFtCondition))
			{
				ret = ErrorCodeEnum.InvalidFullTextQuery;
			}
			else if (errors.ContainsKey(SqlConstraintViolation) &&
					 ex.Message.IndexOf("COLUMN CHECK", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				ret = ErrorCodeEnum.InvalidEnumValue;
			}
			else if (errors.ContainsKey(SqlUniqueConstraintViolation) &&
					 ex.Message.IndexOf("dvsys_locks_pk", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				ret = ErrorCodeEnum.ObjectLocked;
			}
			else if (ex.Message.IndexOf("uc_struct", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				ret = ErrorCodeEnum.AddingSecondRowToStruct;
			}
			else if (ex.Message.IndexOf("uc_tree", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				ret = ErrorCodeEnum.TreeUniquenessViolated;
			}
			else if (ex.Message.IndexOf("uc_section", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				ret = ErrorCodeEnum.SectionUniquenessViolated;
			}
			else if (ex.Message.IndexOf("uc_card", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				ret = ErrorCodeEnum.CardUniquenessViolated;
			}
			else if (ex.Message.IndexOf("uc_global", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				ret = ErrorCodeEnum.GlobalUniquenessViolated;
			}
			else if (ex.Message.IndexOf("dvsys_links_fk_destinationcardid", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				ret = ErrorCodeEnum.InvalidCardLinkValue;
			}
			else if (ex.Message.IndexOf("fk_ParentRowID", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				ret = ErrorCodeEnum.InvalidParentRow;
			}
			else
			{
				ret = ErrorCodeEnum.SQLFailure;
			}

			return ret;
		}

		/// <summary>
		/// Indexes the errors by Number and keeps the first SqlError for a repeated number;
		/// GetSqlErrorCode uses only whether a key is present.
		/// </summary>
		private static Dictionary<int, SqlError> GetSqlErrors(SqlException ex)
		{
			var errors = new Dictionary<int, SqlError>(ex.Errors.Count);

			foreach (SqlError error in ex.Errors)
			{
				if (!errors.ContainsKey(error.Number))
				{
					errors.Add(error.Number, error);
				}
			}

			return errors;
		}
	}
}
