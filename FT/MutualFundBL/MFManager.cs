/*
 * Reads mutual fund scheme and client data into multi-table DataSets, and checks and records
 * orders. Each reader builds one multi-statement SQL string and runs it with positional values
 * inside Answer, which turns any exception into ResponseStatus false plus an error-log entry.
 * Callers find each result by its table index, so the order of statements inside the SQL is part
 * of what they rely on. SubmitTransaction gathers refusal messages from CheckLimits and an
 * edit-time check, and only for a confirm stores the order through TransactionDetails.Insert or
 * Update, which fill in its sequence and order numbers.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using FT.GenericBL;
using FT.TradingBL;

namespace FT.MutualFundBL
{
    public static class MFManager
    {
        // @p0 exchange, @p1 scheme, @p2 XPlaza group.
        private const string SchemeSql =
            "SELECT s.snav, to_char(s.dtnavdate, 'DD-MM-YYYY') AS dtnavdate, s.srtacode, s.sschemename, s.scolordescription, " +
            "s.scolorhexcode, s.stransactionmode, e.sexchangename FROM scheme s JOIN exchange e ON e.nexchangecode = s.nexchangecode " +
            "JOIN xplaza_scheme x ON x.nschemecode = s.nschemecode WHERE s.nexchangecode = @p0 AND s.nschemecode = @p1 AND x.sxplazagroupid = @p2;";

        /// <summary>
        /// A tail, not a statement: callers put SELECT and any extra columns in front and their own
        /// joins and WHERE after; the self-join on sfamilycode yields every scheme row of s's
        /// family, s itself included.
        /// </summary>
        private const string PlanColumns =
            "p.nschemecode, p.nexchangecode, p.splancode, p.splanname, p.scolordescription, p.scolorhexcode, p.snav, " +
            "to_char(p.dtnavdate, 'DD-MM-YYYY') AS dtnavdate FROM scheme s JOIN scheme p ON p.sfamilycode = s.sfamilycode ";

        // @p4 user, @p5 group, @p6 AMC.
        private const string ClientSql =
            "SELECT f.sclientaccountno, COALESCE(h.nunits, 0) AS nunits, round(COALESCE(h.nunits, 0) * COALESCE(s.snav, 0), 2) AS nholdingsvalue, " +
            "CASE WHEN h.nunits > 0 THEN 1 ELSE 0 END AS nfreshoraddln, f.stransactionmode FROM folio f " +
            "LEFT JOIN holding h ON h.sclientaccountno = f.sclientaccountno AND h.nschemecode = @p1 " +
            "LEFT JOIN scheme s ON s.nschemecode = @p1 AND s.nexchangecode = @p0 " +
            "WHERE f.suserid = @p4 AND f.sgroupid = @p5 AND f.samccode = @p6 ORDER BY f.sclientaccountno;" +
            "SELECT DISTINCT s.sschemename, s.nschemecode FROM scheme s JOIN xplaza_scheme x ON x.nschemecode = s.nschemecode " +
            "WHERE s.samccode = @p6 AND x.sxplazagroupid = @p2 AND s.nschemecode <> @p1 ORDER BY s.nschemecode;" +
            "SELECT sdefaultdp AS defaultdp FROM users WHERE suserid = @p4 AND sgroupid = @p5 AND sdefaultdp <> '';" +
            "SELECT e.nexchangecode, e.sexchangename, CASE WHEN c.bprefexch THEN 'Y' ELSE 'N' END AS prefexch FROM client_exchange c " +
            "JOIN exchange e ON e.nexchangecode = c.nexchangecode WHERE c.suserid = @p4 AND c.sgroupid = @p5 ORDER BY e.nexchangecode;" +
            "SELECT " + PlanColumns + "JOIN client_exchange c ON c.nexchangecode = p.nexchangecode AND c.suserid = @p4 AND c.sgroupid = @p5 " +
            "WHERE s.nschemecode = @p1 AND s.nexchangecode = @p0 ORDER BY p.nexchangecode, p.nschemecode;" +
            "SELECT 1 AS unused WHERE false; SELECT 1 AS unused WHERE false; SELECT 1 AS unused WHERE false; SELECT 1 AS unused WHERE false;" +
            "SELECT nexchangecode, seuincode, ndefault FROM euin WHERE suserid = @p4 AND sgroupid = @p5 ORDER BY nexchangecode, seuincode;" +
            "SELECT sbankid, saccountno, sbankname, bdefault FROM bank WHERE suserid = @p4 AND sgroupid = @p5 ORDER BY sbankid;" +
            "SELECT nbrokeragetype, npercentage, nflatvalue FROM brokerage WHERE suserid = @p4 AND sgroupid = @p5;" +
            "SELECT ngatewaystatus FROM exchange WHERE nexchangecode = @p0;" +
            "SELECT smandatetype, smandateid, nbalamount FROM mandate WHERE suserid = @p4 AND sgroupid = @p5 ORDER BY smandateid;";

        /// <summary>The scheme's settings for a transaction type (@p0 exchange, @p1 scheme, @p3 type); none for a switch.</summary>
        private static string SettingsSql(string transType)
        {
            // Every type yields exactly one statement, so the table count stays fixed: any type
            // other than purchase or redemption, a switch included, falls to the systematic query
            // filtered by @p3, which may return no rows.
            switch (transType)
            {
                case AllocationType.Purchase:
                    return "SELECT nschemecode, nminpurchaseamountfornewinvestors, npurchasemultiplesamountfornewinvestors, " +
                        "naddininvestmentamountforexistinginvestors, nadditionallinvestmentmultiplesforexistinginvestors " +
                        "FROM purchase_setting WHERE nschemecode = @p1 AND nexchangecode = @p0;";
                case AllocationType.Redemption:
                    return "SELECT nschemecode, nminredeemamount, nredeemmultiplesamount, nminredeemunits, nredeemmultiplesunits " +
                        "FROM redeem_setting WHERE nschemecode = @p1 AND nexchangecode = @p0;";
                default:
                    return "SELECT startdate, frequency, mininstallmentamount, minnoofinstallment FROM systematic_setting " +
                        "WHERE nschemecode = @p1 AND nexchangecode = @p0 AND stranstype = @p3 ORDER BY frequency;";
            }
        }

        /// <summary>Runs a read; ResponseStatus is false (and the error logged) when it fails.</summary>
        internal static GenericResponse Answer(string method, Func<DataSet> read)
        {
            // A new response starts with ResponseStatus false and an empty DataSet, which is what
            // a failed read returns.
            var response = new GenericResponse();
            try
            {
                response.ResponseDataset = read();
                response.ResponseStatus = true;
            }
            catch (Exception error)
            {
                // The error is logged and not rethrown; the caller sees only ResponseStatus false.
                ErrorLog.WriteLog("MFManager", method, GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, error);
            }
            return response;
        }

        /// <summary>Tables: 0 the scheme, 1 its settings for transType, 2 the plans of its family.</summary>
        public static GenericResponse GetSchemeDetails(int exchangeId, string schemeCode, string transType, string mfConString, string xplazaGroupId)
        {
            // Values bind as @p0 exchange, @p1 scheme as an integer, @p2 group, @p3 type; table 2
            // keeps only family plans on the same exchange that are mapped to the group.
            return Answer("GetSchemeDetails", () => DataAccess.Query(mfConString, SchemeSql + SettingsSql(transType) +
                "SELECT p.sderivedplan AS derivedplan, " + PlanColumns + "JOIN xplaza_scheme x ON x.nschemecode = p.nschemecode " +
                "AND x.sxplazagroupid = @p2 WHERE s.nschemecode = @p1 AND s.nexchangecode = @p0 AND p.nexchangecode = s.nexchangecode ORDER BY p.nschemecode;",
                exchangeId, Convert.ToInt32(schemeCode), xplazaGroupId, transType));
        }

        /// <summary>The client's whole picture for an AMC and scheme: sixteen tables, at their TradeTableIndex places.</summary>
        public static GenericResponse GetUserAMCDetails(string userId, string groupId, int exchangeId, string schemeCode, string amcCode,
            string folioNo, string allocationMode, string flag, string transType, string seqNo, string mfConString)
        {
            return Answer("GetUserAMCDetails", () =>
            {
                // The XPlaza group is looked up from the user, not passed in; with no user row
                // Convert.ToString turns the null into an empty string, which the group filters
                // then compare against.
                object xplazaGroupId = DataAccess.Scalar(mfConString,
                    "SELECT sxplazagroupid FROM users WHERE suserid = @p0 AND sgroupid = @p1", userId, groupId);
                // The seven values fill @p0 to @p6 as SchemeSql and ClientSql expect; the AMC code
                // is upper-cased before comparing.
                return DataAccess.Query(mfConString, SchemeSql + SettingsSql(transType) + ClientSql, exchangeId, Convert.ToInt32(schemeCode),
                    Convert.ToString(xplazaGroupId), transType, userId, groupId, amcCode.ToUpper());
            });
        }

        public static GenericResponse CheckODINUser(string userId, string groupId, string mfConString)
        {
            return Answer("CheckODINUser", () => DataAccess.Query(mfConString,
                "SELECT bodinuser FROM users WHERE suserid = @p0 AND sgroupid = @p1", userId, groupId));
        }

        public static GenericResponse GetODINIndexList(string exchCode, string ofConString)
        {
            // exchCode and token arrive as strings; Convert.ToInt32 throws on a non-number, which
            // Answer reports as a failed read.
            return Answer("GetODINIndexList", () => DataAccess.Query(ofConString,
                "SELECT ntoken, sindexname FROM odin_index WHERE nexchangecode = @p0 ORDER BY ntoken", Convert.ToInt32(exchCode)));
        }

        public static GenericResponse GetODINIndexValue(string exchCode, string ofConString, string token)
        {
            return Answer("GetODINIndexValue", () => DataAccess.Query(ofConString,
                "SELECT ncurrentindexvalue FROM odin_index WHERE nexchangecode = @p0 AND ntoken = @p1",
                Convert.ToInt32(exchCode), Convert.ToInt32(token)));
        }
    

        /// <summary>
        /// Checks an order and, when its OEUIMode is "C" (confirm), records it; "S" (submit) only checks.
        /// Messages say why it is refused, or sum it up. A recorded BSE StAR "MFD" order answers its payment page in ResponseString.
        /// </summary>
        public static GenericResponse SubmitTransaction(TransactionDetails details, string xplazaStatus)
        {
            // Unlike the readers, this runs outside Answer, so a database error reaches the caller
            // as an exception.
            var response = new GenericResponse();
            string conString = DataAccess.ConString("MF");
            // Null when the scheme is not on the order's exchange; the limits are then not
            // checked, since there is no setting row to check against.
            object schemeName = DataAccess.Scalar(conString, "SELECT sschemename FROM scheme WHERE nschemecode = @p0 AND nexchangecode = @p1",
                Convert.ToInt32(details.SchemeCode), details.ExchangeCode);
            if (schemeName == null)
            {
                response.Messages.Add("Scheme " + details.SchemeCode + " is not offered on this exchange.");
            }
            else
            {
                CheckLimits(details, conString, response.Messages);
            }
            // Edit check: the stored lastupdatetime must equal, as text, the value the screen read
            // with the order; every save restamps it to the microsecond, so a save in between
            // makes the edit refused.
            if (details.TransactionMode == ((int)BasePage.TransactionMode.EDIT).ToString()
                && Convert.ToString(DataAccess.Scalar(conString, "SELECT lastupdatetime FROM orders WHERE transactionseqno = @p0",
                    Convert.ToInt32(details.TransactionSeqNo))) != details.LastUpdateTime)
            {
                response.Messages.Add("Order " + details.TransactionSeqNo + " has changed since it was read: reload it before editing.");
            }
            // True only with no message; all checks run first, so a refused order lists every
            // reason at once.
            response.ResponseStatus = response.Messages.Count == 0;
            if (!response.ResponseStatus)
            {
                return response;
            }

            // The quantity is units when set, else "all units" for a close-account order, else the
            // amount; e.g. Units 0, CloseAccount "N", Amount 5000 gives "... of 5000.00 in" and
            // the scheme name.
            string summary = details.TransactionType + " of " + (details.Units > 0 ? details.Units + " units" : details.CloseAccount == "Y"
                ? "all units" : details.Amount.ToString("0.00")) + " in " + schemeName + (details.FolioNo.Length > 0 ? ", folio " + details.FolioNo : "")
                + (details.InSchemeCode.Length > 0 ? ", into scheme " + details.InSchemeCode : "");
            // Any OEUIMode other than "C" stops with the summary only: nothing stored,
            // ResponseStatus still true.
            if (details.OEUIMode == "C")
            {
                if (details.TransactionMode == ((int)BasePage.TransactionMode.EDIT).ToString())
                {
                    details.Update(conString, xplazaStatus);
                }
                else
                {
                    // For a switch or STP the in leg is stored first, so its new sequence number
                    // is in InTransactionSeqNo when the out leg is inserted below.
                    if (details.InTransactionType.Length > 0)
                    {
                        TransactionDetails inLeg = details.InLeg();
                        inLeg.Insert(conString, xplazaStatus);
                        details.InTransactionSeqNo = inLeg.TransactionSeqNo;
                    }
                    details.Insert(conString, xplazaStatus);
                }
                // MFTransactionID was set by Insert or Update.
                summary = "Order No. " + details.MFTransactionID + " placed: " + summary;
                if (details.ExchangeCode == (int)Exchange.BSEStAR && details.BSEUCCMode == "MFD")
                {
                    // The configured MF_BSE_PAYMENT_URL followed by the order number; a missing
                    // setting leaves just the number.
                    response.ResponseString = ConfigurationManager.AppSettings["MF_BSE_PAYMENT_URL"] + details.MFTransactionID;
                }
            }
            response.Messages.Add(summary);
            return response;
        }

        /// <summary>The scheme's minimums for the order's type, and the folio's units for a redemption or switch.</summary>
        private static void CheckLimits(TransactionDetails details, string conString, List<string> messages)
        {
            string type = details.TransactionType;
            if (type == AllocationType.Purchase)
            {
                DataTable minimum = DataAccess.Query(conString, "SELECT nminpurchaseamountfornewinvestors, naddininvestmentamountforexistinginvestors " +
                    "FROM purchase_setting WHERE nschemecode = @p0 AND nexchangecode = @p1", Convert.ToInt32(details.SchemeCode), details.ExchangeCode).Tables[0];
                // The new-investor minimum without a folio, the additional one with a folio.
                object least = minimum.Rows.Count > 0 ? minimum.Rows[0][details.FolioNo.Length == 0 ? 0 : 1] : null;
                // With no setting row there is no minimum, and the purchase passes this check.
                if (least != null && details.Amount < Convert.ToDouble(least))
                {
                    messages.Add("The amount is below the scheme's minimum of " + least + ".");
                }
            }
            else if (type == AllocationType.SIP || type == AllocationType.SWP || type == AllocationType.STPOut)
            {
                DataTable minimum = DataAccess.Query(conString, "SELECT mininstallmentamount, minnoofinstallment FROM systematic_setting " +
                    "WHERE nschemecode = @p0 AND nexchangecode = @p1 AND stranstype = @p2 AND frequency = @p3", Convert.ToInt32(details.SchemeCode),
                    details.ExchangeCode, type == AllocationType.STPOut ? AllocationType.STP : type, details.Frequency).Tables[0];
                if (minimum.Rows.Count == 0)
                {
                    messages.Add("The frequency " + details.Frequency + " is not offered for this scheme.");
                }
                else if (details.Amount < Convert.ToDouble(minimum.Rows[0][0]) || details.EnrolmentPeriod < Convert.ToInt32(minimum.Rows[0][1]))
                {
                    messages.Add("The instalment is below the scheme's minimum of " + minimum.Rows[0][0] + " for " + minimum.Rows[0][1] + " instalments.");
                }
            }
            // Amount 0 skips this; a redemption by units is checked against the holdings below.
            if (type == AllocationType.Redemption && details.Amount > 0)
            {
                object minimum = DataAccess.Scalar(conString, "SELECT nminredeemamount FROM redeem_setting WHERE nschemecode = @p0 AND nexchangecode = @p1",
                    Convert.ToInt32(details.SchemeCode), details.ExchangeCode);
                if (minimum != null && details.Amount < Convert.ToDouble(minimum))
                {
                    messages.Add("The amount is below the scheme's minimum redemption of " + minimum + ".");
                }
            }
            if ((type == AllocationType.Redemption || type == AllocationType.SwitchOut) && details.Units > 0)
            {
                // Sums units over the folio's holdings of the scheme, limited to the order's user
                // and group, so a folio of another client counts as zero; e.g. 120 held and 150
                // asked is refused.
                double held = Convert.ToDouble(DataAccess.Scalar(conString, "SELECT COALESCE(SUM(h.nunits), 0) FROM holding h JOIN folio f " +
                    "ON f.sclientaccountno = h.sclientaccountno WHERE f.sclientaccountno = @p0 AND f.suserid = @p1 AND f.sgroupid = @p2 AND h.nschemecode = @p3",
                    details.FolioNo, details.UserId, details.GroupId, Convert.ToInt32(details.SchemeCode)));
                if (details.Units > held)
                {
                    messages.Add("The folio holds " + held + " units, fewer than the " + details.Units + " asked.");
                }
            }
        }
    }
}
