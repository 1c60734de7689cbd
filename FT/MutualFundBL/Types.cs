/*
 * Gathers the string codes for mutual fund transaction types, the numbered kinds of redemption and
 * one appSettings value read from the application configuration.
 */
using System.Configuration;

namespace FT.MutualFundBL
{
    /// <summary>Transaction types, as the screen sends them and as orders are stored.</summary>
    public static class AllocationType
    {
        public const string Purchase = "P";
        public const string Redemption = "R";
        public const string Switch = "Switch";
        public const string SwitchOut = "SwitchOut";
        public const string SwitchIn = "SwitchIn";
        public const string SIP = "SIP";
        public const string SWP = "SWP";
        public const string STP = "STP";
        public const string STPOut = "STPOut";
        public const string STPIn = "STPIn";
    }

    /// <summary>
    /// Values start at 1, so a default (zero) RedeemAllocationType matches no named member.
    /// </summary>
    public enum RedeemAllocationType
    {
        Amount_Withdrawal = 1,
        Unit_Withdrawal = 2,
        Close_Account = 3
    }

    public static class MFConfigManager
    {
        public static string MF_BSE_STARMF_ONLINE_MODE
        {
            // Read on every access with no caching or default, so a missing key yields null.
            get { return ConfigurationManager.AppSettings["MF_BSE_STARMF_ONLINE_MODE"]; }
        }
    }
}
