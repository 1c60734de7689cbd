using System;
using System.Globalization;
using System.Linq;
using FT.GenericBL;

namespace FT.MutualFundBL
{
    public static class MFCommonMethods
    {
        private const string AMCWiseSchemeSql =
            "SELECT DISTINCT s.sschemename, s.nschemecode FROM scheme s JOIN xplaza_scheme x ON x.nschemecode = s.nschemecode " +
            "WHERE s.samccode = @p0 AND x.sxplazagroupid = @p1 AND s.nschemecode <> @p2 ORDER BY s.nschemecode";

        /// <summary>The schemes of an AMC and XPlaza group that a switch or STP can go into: all but the out scheme.</summary>
        public static GenericResponse GetAMCWiseSchemeList(string amcCode, string xplazaGroupId, string schemeCode, string transType, string conString)
        {
            return MFManager.Answer("GetAMCWiseSchemeList", () =>
                DataAccess.Query(conString, AMCWiseSchemeSql, amcCode.ToUpper(), xplazaGroupId, Convert.ToInt32(schemeCode)));
        }

        /// <summary>The days a systematic plan may start on: the stored list, or 1 to 28 where none is stored ("0").</summary>
        public static string GetAllowedDatesString(string startDates, string conString)
        {
            return startDates == "0" ? string.Join(",", Enumerable.Range(1, 28)) : startDates;
        }

        /// <summary>The BSE mode both the scheme and the client allow: "P", "D", "DP" (both) or "" (none).</summary>
        public static string GetBSETransMode(string schemeMode, string userMode)
        {
            bool demat = schemeMode.Contains("D") && userMode.Contains("D");
            bool physical = schemeMode.Contains("P") && userMode.Contains("P");
            return (demat ? "D" : string.Empty) + (physical ? "P" : string.Empty);
        }

        /// <summary>Physical BSE orders may be purchases, redemptions and SIPs only.</summary>
        public static bool ValidateBSEPhysicalTransType(string transType)
        {
            return transType == AllocationType.Purchase || transType == AllocationType.Redemption || transType == AllocationType.SIP;
        }

        /// <summary>"dd-MM-yyyy" to "yyyy-MM-dd".</summary>
        public static string ConvertToNormalDate(string date)
        {
            return DateTime.ParseExact(date, "dd-MM-yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
        }
    }
}
