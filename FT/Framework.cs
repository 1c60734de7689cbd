/*
 * Shared plumbing for the site's pages and business code: request and session access, an error log
 * and a message catalogue kept in App_Data, client and server IP lookup, and PostgreSQL access.
 * Business classes get a connection string from DataAccess.ConString, run SQL through Query or
 * Scalar with values bound by position, and write failures through ErrorLog. MsgManager keeps its
 * catalogue in a static field after the first call, so edits to the file are seen only once the
 * application domain is loaded again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using Npgsql;

namespace FT
{
    /// <summary>Base of the site's pages.</summary>
    public class BasePage : Page
    {
        /// <summary>
        /// TransMode of an order; a new order sends any other value (0). It hides Page.TransactionMode (COM+
        /// transactions, unused here), so that in a page the name stands for these modes.
        /// </summary>
        public new enum TransactionMode
        {
            EDIT = 1,
            CXL = 2
        }
    }

    /// <summary>Numbers of the values an AJAX request carries as N=value|N=value.</summary>
    public enum ParamIndex
    {
        /// <summary>
        /// These numbers are the keys N in an AJAX request's N=value pairs, so each value must
        /// match what the client sends; 23 and 36 to 38 have no member, so the members cannot
        /// simply be renumbered in sequence.
        /// </summary>
        RequestType = 1, UserId = 2, GroupId = 3, ExchangeId = 4, TransType = 5, FolioNo = 6,
        AllocationMode = 7, SeqNo = 8, TransMode = 9, OrderType = 10, TriggerType = 11, Remarks = 12,
        LastUpdateTime = 13, Token = 14, OEUI = 15, Amount = 16, RedOption = 17, InTransNo = 18,
        Frequency = 19, PeriodOfEnrolment = 20, StartDate = 21, Option = 22,
        InSchemeCode = 24, AutoFundAlloc = 25, Trigger = 26, EUINCode = 27, EUINDeclaration = 28,
        BankId = 29, BankAccountNo = 30, BSEUCCMode = 31, MandateId = 32, TransactionType = 33,
        MandateBalAmount = 34, SIPFirstOrderToday = 35, AMCCode = 39, SchemeCode = 40
    }

    public static class RequestManager
    {
        /// <summary>The request's values: the query string, else the form; null when it carries none.</summary>
        public static NameValueCollection GetNameValueCollection()
        {
            HttpRequest request = HttpContext.Current.Request;
            // The query string wins whenever it has any value; the form is read only when the
            // query string is empty, so the two are never merged.
            if (request.QueryString.Count > 0)
            {
                return request.QueryString;
            }
            return request.Form.Count > 0 ? request.Form : null;
        }
    }

    public class UserInfo
    {
        public string MFConString { get; set; }
        public string OFConString { get; set; }
    }

    /// <summary>The signed-in user, as sign-in keeps it in the session.</summary>
    [Serializable]
    public class LoggedinUser
    {
        public string UserId { get; set; }
        public string GroupId { get; set; }
        public string UserUniqueId { get; set; }
        public string XPlazaGroupId { get; set; }
        public UserInfo UserInfo { get; set; }
    }

    public static class SessionManager
    {
        public const string LoggedinUserKey = "LoggedinUser";

        public static LoggedinUser GetLoggedinUser
        {
            // Null when sign-in has not stored a user under this key; a value of another type
            // throws InvalidCastException.
            get { return (LoggedinUser)HttpContext.Current.Session[LoggedinUserKey]; }
        }
    }

    public static class ErrorLog
    {
        /// <summary>Appends the error to App_Data/ErrorLog.txt, with the stack trace when the setting is on.</summary>
        public static void WriteLog(string page, string method, bool stackTraceStatus, Exception error)
        {
            string folder = Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data");
            // CreateDirectory does nothing when the folder already exists, so every call can run
            // it before appending.
            Directory.CreateDirectory(folder);
            // One entry per error: local time, page, method and message joined by " | ", then the
            // stack trace on its own line only when stackTraceStatus is true.
            string entry = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " | " + page + " | " + method + " | " + error.Message
                + (stackTraceStatus ? Environment.NewLine + error.StackTrace : string.Empty) + Environment.NewLine;
            File.AppendAllText(Path.Combine(folder, "ErrorLog.txt"), entry);
        }
    }

    public static class MsgManager
    {
        private static Dictionary<string, string> catalogue;

        /// <summary>The text of a message code, from App_Data/MsgCatalogue.txt (CODE=text a line).</summary>
        public static string GetMsgCodeValue(string code)
        {
            // The catalogue is read once per application domain; later calls only look up the
            // cached dictionary.
            if (catalogue == null)
            {
                var messages = new Dictionary<string, string>();
                foreach (string line in File.ReadAllLines(Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", "MsgCatalogue.txt")))
                {
                    // The split is at the first '=', so the text may itself contain '='; a line
                    // with no '=', or one starting with '=' (split 0), is skipped, and a code
                    // listed twice keeps its last text.
                    int split = line.IndexOf('=');
                    if (split > 0)
                    {
                        messages[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                    }
                }
                // The field is set only after the whole file is parsed, so no caller sees a
                // half-filled catalogue.
                catalogue = messages;
            }
            string text;
            // An unknown code comes back as itself, so a missing entry shows the code instead of
            // failing.
            return catalogue.TryGetValue(code, out text) ? text : code;
        }
    }

    public static class Utility
    {
        public static string GetClientIpAddress(Page page)
        {
            return page.Request.UserHostAddress;
        }

        public static string GetWebServerIPAddress()
        {
            return HttpContext.Current.Request.ServerVariables["LOCAL_ADDR"];
        }
    }

    /// <summary>Runs SQL against PostgreSQL; the values are bound as @p0, @p1, ... in order.</summary>
    public static class DataAccess
    {
        public static string ConString(string name)
        {
            return ConfigurationManager.ConnectionStrings[name].ConnectionString;
        }

        public static DataSet Query(string conString, string sql, params object[] values)
        {
            using (var connection = new NpgsqlConnection(conString))
            using (var command = Command(connection, sql, values))
            {
                var data = new DataSet();
                // Fill opens and closes the connection itself; each statement of a multi-statement
                // sql adds one table (Table, Table1, ...) in statement order.
                new NpgsqlDataAdapter(command).Fill(data);
                return data;
            }
        }

        public static object Scalar(string conString, string sql, params object[] values)
        {
            using (var connection = new NpgsqlConnection(conString))
            using (var command = Command(connection, sql, values))
            {
                // ExecuteScalar needs an open connection, unlike the adapter; it returns the first
                // column of the first row, or null when there is no row.
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        private static NpgsqlCommand Command(NpgsqlConnection connection, string sql, object[] values)
        {
            var command = new NpgsqlCommand(sql, connection);
            // Value i becomes parameter p{i}, so it fills every @p{i} in the SQL; a statement may
            // use a number more than once or not at all.
            for (int i = 0; i < values.Length; i++)
            {
                // A null value is sent as DBNull.Value, the ADO.NET form of SQL NULL.
                command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
            }
            return command;
        }
    }
}
