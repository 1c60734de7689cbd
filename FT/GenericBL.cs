using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;

namespace FT.GenericBL
{
    /// <summary>What a business method answers: its status, data, messages and codes.</summary>
    public class GenericResponse
    {
        public bool ResponseStatus { get; set; }
        public DataSet ResponseDataset { get; set; } = new DataSet();
        public List<string> Messages { get; set; } = new List<string>();
        public string ResponseString { get; set; } = string.Empty;
        public string ResponseCode { get; set; } = string.Empty;
    }

    public static class GenericConfigManager
    {
        /// <summary>True on the admin site, where the user enters the client's UserId and GroupId.</summary>
        public static bool IsAdminUser
        {
            get { return Convert.ToBoolean(ConfigurationManager.AppSettings["IsAdminUser"]); }
        }

        public static bool EXCEPTION_STACKTRACE_STATUS
        {
            get { return ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"] == "ON"; }
        }
    }

    public static class ConfigManager
    {
        public static string XPLAZA_STATUS
        {
            get { return ConfigurationManager.AppSettings["XPLAZA_STATUS"]; }
        }
    }
}
