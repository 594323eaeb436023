/*
 * Serves report metadata and report data to the current session. ListReports reads every report's
 * ID and XML description for the session's locale, keeps only those the session may read and wraps
 * them in a Root element. GetReportInfo returns one report's XML description from an output
 * parameter. GetReportData runs the report's data procedure with caller-supplied parameters and
 * returns the rows as a cursor. Each method runs under a ReportProcessing counter with a nested
 * ReportSqlProcessing counter around the database call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using CalleFen.Platform.StorageServer.Security;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Helpers;

namespace CalleFen.Platform.StorageServer.Methods
{
    internal static class ReportMethods
    {
        /// <summary>
        /// Получить список ID доступных отчетов для текущей сессии, а также XML описание каждого из отчетов.
        /// </summary>
        /// <returns>XML данные со списком ID и описанием каждого из отчетов.</returns>
        public static string ListReports()
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ReportProcessing))
            {
                // Rows are buffered in this list, so the per-report access checks run after the
                // reader and command are closed.
                List<KeyValuePair<Guid, string>> list = new List<KeyValuePair<Guid, string>>();

                using (DatabaseCommand listReport = SessionRequest.Current.Connection.PrepareProcedure("dvsys_report_list"))
                {
                    listReport.SetParameter("LocaleID", SessionRequest.Current.Session.LocaleID);
                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ReportSqlProcessing))
                    using (DataReader r = listReport.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            list.Add(new KeyValuePair<Guid, string>(r.GetGuid("ID"), r.GetXmlData(false)));
                        }
                    }
                    listReport.CheckError();
                }

                // If there are no reports or none is readable, the result is <Root></Root>;
                // descriptions are joined in reader order, exactly as returned.
                StringBuilder buf = new StringBuilder("<Root>");
                // Проверка доступа
                foreach (KeyValuePair<Guid, string> report in list)
                    if (SecurityMethods.AccessCheckReport(report.Key, AccessRights.READ, false))
                        buf.Append(report.Value);
                buf.Append("</Root>");
                return buf.ToString();
            }
        }

        /// <summary>
        /// Получить XML описание указанного отчета.
        /// </summary>
        /// <param name="reportID">Идентификатор отчета.</param>
        /// <returns>XML данные с описанием отчета.</returns>
        public static string GetReportInfo(Guid reportID)
        {
            // The access check below passes true and discards its result, unlike ListReports,
            // which passes false and filters on the returned value.
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ReportProcessing))
            {
                // Проверяем права доступа
                SecurityMethods.AccessCheckReport(reportID, AccessRights.READ, true);

                string xmlInfo;

                using (DatabaseCommand getReportInfo = SessionRequest.Current.Connection.PrepareProcedure("dvsys_report_get_info"))
                {
                    getReportInfo.SetParameter("ID", reportID);
                    getReportInfo.SetParameter("LocaleID", SessionRequest.Current.Session.LocaleID);
                    // The description comes back in a String output parameter declared with size
                    // 4000.
                    getReportInfo.SetParameter("Params", DbType.String, ParameterDirection.Output, 4000);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ReportSqlProcessing))
                        getReportInfo.ExecuteNonQuery();

                    xmlInfo = getReportInfo.GetStringParameter("Params");
                }  
                return xmlInfo;
            }
        }

        /// <summary>
        /// Получить курсор с данными для указанного отчета.
        /// </summary>
        /// <param name="reportID">Идентификатор отчета.</param>
        /// <param name="methodCallInfo">Описание параметров вызова метода получения курсора.</param>
        /// <returns>Созданный курсор.</returns>
        public static CursorInfo GetReportData(Guid reportID, MethodCallInfo methodCallInfo)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ReportProcessing))
            {
                //Проверка прав доступа
                SecurityMethods.AccessCheckReport(reportID, AccessRights.READ, true);

                CursorBuilder builder = new CursorBuilder();

                using (DatabaseCommand reportData = SessionRequest.Current.Connection.PrepareProcedure("dvreport_get_data", reportID))
                {
                    // A null methodCallInfo runs the procedure with no parameters; otherwise each
                    // parameter is bound as input with its own name, DbType and value, and size 0.
                    if (methodCallInfo != null)
                        foreach (MethodParameterInfo param in methodCallInfo.Parameters)
                            reportData.SetParameter(param.Name, param.DbType, ParameterDirection.Input, 0, param.Value);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ReportSqlProcessing))
                    using (DataReader dataReader = reportData.ExecuteReader())
                    {
                        // Built the same way as the numerator status cursor: the schema first,
                        // then one row per record, with the error check after the reader is
                        // closed.
                        builder.AppendSchema(dataReader.GetXmlSchema());

                        while (dataReader.Read())
                        {
                            builder.AppendRow(dataReader.GetXmlData(true));
                        }
                    }
                    reportData.CheckError();
                }
                return builder.CreateCursorObject();
            }
        }
    }
}
