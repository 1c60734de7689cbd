/*
 * Holds one mutual fund order and moves it to and from the orders table by reflection. Load copies
 * the first row of a result into the properties whose names match its columns, ignoring case.
 * Insert and Update build their SQL from the Stored name list, read the values in that same order,
 * and load the RETURNING row, so TransactionSeqNo, LastUpdateTime and MFTransactionID reflect what
 * was stored. InLeg derives the second order of a switch or STP from the first.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using FT.TradingBL;

namespace FT.MutualFundBL
{
    /// <summary>An order: what the screen sets, and what the orders table holds (a column a property, named alike).</summary>
    public class TransactionDetails
    {
        // The orders table's columns that the order's own values fill.
        private static readonly string[] Stored =
        {
            "OEUIMode", "UserId", "GroupId", "AdminWAUserId", "ClientIPAddress", "ServerIPAddress", "AllocationMode", "FolioNo",
            "ExchangeCode", "SchemeCode", "AMCCode", "TransactionType", "Remarks", "TransactionMode", "CloseAccount", "RedeemOption",
            "SwitchOption", "Units", "Amount", "BaseTransactionSeqNo", "InTransactionSeqNo", "Frequency", "EnrolmentPeriod",
            "RemainingDues", "StartingDate", "SIPInitialOrder", "Option", "InSchemeCode", "InTransactionType", "OrderType",
            "TriggerType", "AutoFundAllocation", "ExchCode", "IndexToken", "NAVIndex", "EUINCode", "EUINDeclaration", "BankId",
            "BankAccountNo", "BSEUCCMode", "MandateId", "SubTransactionType", "MandateBalAmount", "SIPFirstOrderToday"
        };

        /// <summary>
        /// Text to the microsecond from clock_timestamp, the actual time even inside a transaction;
        /// SubmitTransaction compares this text to detect a save between reading and editing.
        /// </summary>
        private const string Now = "to_char(clock_timestamp(), 'YYYY-MM-DD HH24:MI:SS.US')";

        public string OEUIMode { get; set; } = string.Empty;
        public string UserId { get; set; } = string.Empty;
        public string GroupId { get; set; } = string.Empty;
        public string AdminWAUserId { get; set; } = string.Empty;
        public string ClientIPAddress { get; set; } = string.Empty;
        public string ServerIPAddress { get; set; } = string.Empty;
        public string AllocationMode { get; set; } = string.Empty;
        public string FolioNo { get; set; } = string.Empty;
        public int ExchangeCode { get; set; }
        public string SchemeCode { get; set; } = string.Empty;
        public string AMCCode { get; set; } = string.Empty;
        public string TransactionType { get; set; } = string.Empty;
        public string Remarks { get; set; } = string.Empty;
        public string TransactionMode { get; set; } = string.Empty;
        public string CloseAccount { get; set; } = string.Empty;
        public string RedeemOption { get; set; } = string.Empty;
        public string SwitchOption { get; set; } = string.Empty;
        public double Units { get; set; }
        public double Amount { get; set; }
        /// <summary>
        /// Not in Stored: the database assigns it, and Insert and Update read it back.
        /// </summary>
        public string TransactionSeqNo { get; set; } = string.Empty;
        public string BaseTransactionSeqNo { get; set; } = string.Empty;
        /// <summary>
        /// Never written from the object; every save stamps it with Now.
        /// </summary>
        public string LastUpdateTime { get; set; } = string.Empty;
        /// <summary>
        /// For an out leg, the sequence number of its in leg, set by SubmitTransaction before the
        /// insert.
        /// </summary>
        public string InTransactionSeqNo { get; set; } = string.Empty;
        public string Frequency { get; set; } = string.Empty;
        public int EnrolmentPeriod { get; set; }
        public int RemainingDues { get; set; }
        /// <summary>dd-MM-yyyy.</summary>
        public string StartingDate { get; set; } = string.Empty;
        public bool SIPInitialOrder { get; set; }
        public string Option { get; set; } = string.Empty;
        public string InSchemeCode { get; set; } = string.Empty;
        public string InTransactionType { get; set; } = string.Empty;
        public string OrderType { get; set; } = string.Empty;
        public string TriggerType { get; set; } = string.Empty;
        public int AutoFundAllocation { get; set; }
        public int ExchCode { get; set; }
        public int IndexToken { get; set; }
        public double NAVIndex { get; set; }
        public string EUINCode { get; set; } = string.Empty;
        public string EUINDeclaration { get; set; } = string.Empty;
        public string BankId { get; set; } = string.Empty;
        public string BankAccountNo { get; set; } = string.Empty;
        public string BSEUCCMode { get; set; } = string.Empty;
        public string MandateId { get; set; } = string.Empty;
        public string SubTransactionType { get; set; } = string.Empty;
        public double MandateBalAmount { get; set; }
        public bool SIPFirstOrderToday { get; set; }
        /// <summary>The order number, once the order is recorded.</summary>
        public string MFTransactionID { get; set; } = string.Empty;

        /// <summary>
        /// Read-only, so Load's CanWrite check skips it even if a column had its name.
        /// </summary>
        public bool IsRTADirectTransferModePurAndSIP
        {
            get
            {
                return ExchangeCode == (int)Exchange.RTA
                    && (TransactionType == AllocationType.Purchase || TransactionType == AllocationType.SIP);
            }
        }

        public TransactionDetails()
        {
        }

        /// <summary>Loads the stored order seqNo.</summary>
        public TransactionDetails(string seqNo, string transType, string conString)
        {
            // seqNo must be a number; an unknown one leaves every property at its default.
            Load(DataAccess.Query(conString, "SELECT * FROM orders WHERE transactionseqno = @p0", Convert.ToInt32(seqNo)));
        }

        /// <summary>Loads the stored trigger order seqNo of that order and trigger type.</summary>
        public TransactionDetails(string seqNo, string transType, string conString, string orderType, string triggerType)
        {
            Load(DataAccess.Query(conString, "SELECT * FROM orders WHERE transactionseqno = @p0 AND ordertype = @p1 AND triggertype = @p2",
                Convert.ToInt32(seqNo), orderType, triggerType));
        }

        private void Load(DataSet order)
        {
            DataTable table = order.Tables[0];
            // No row leaves the object as constructed.
            if (table.Rows.Count == 0)
            {
                return;
            }
            foreach (DataColumn column in table.Columns)
            {
                PropertyInfo property = Property(column.ColumnName);
                object value = table.Rows[0][column];
                // Columns without a matching writable property, and NULL values, are skipped, so
                // those properties keep their defaults.
                if (property != null && property.CanWrite && value != DBNull.Value)
                {
                    // Converts to the property's type, e.g. an integer transactionseqno 57 becomes
                    // the string "57"; a value that cannot convert throws.
                    property.SetValue(this, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
                }
            }
        }

        private static PropertyInfo Property(string name)
        {
            // Case is ignored because PostgreSQL folds unquoted column names to lower case, so
            // transactionseqno finds TransactionSeqNo.
            return typeof(TransactionDetails).GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
        }

        private object[] Values(params object[] more)
        {
            // Values come in Stored order, then the extra ones, so value i fills @p{i}; every
            // Stored name must be a property here.
            return Stored.Select(name => Property(name).GetValue(this)).Concat(more).ToArray();
        }

        /// <summary>Inserts the order with its XPlaza status and sets TransactionSeqNo, LastUpdateTime and MFTransactionID.</summary>
        internal void Insert(string conString, string xplazaStatus)
        {
            // The 44 Stored names take @p0 to @p43, the XPlaza status @p44, and lastupdatetime
            // gets Now; RETURNING gives back the new sequence number and stamp.
            string sql = "INSERT INTO orders (" + string.Join(", ", Stored) + ", xplazastatus, lastupdatetime) VALUES ("
                + string.Join(", ", Stored.Select((name, i) => "@p" + i)) + ", @p" + Stored.Length + ", " + Now
                + ") RETURNING transactionseqno, lastupdatetime";
            Recorded(DataAccess.Query(conString, sql, Values(xplazaStatus)));
        }

        /// <summary>Updates the stored order TransactionSeqNo names with this order's values.</summary>
        internal void Update(string conString, string xplazaStatus)
        {
            // Same numbering as Insert, with the sequence number as @p45 in the WHERE; when no
            // order matches, no row returns and Load leaves the object unchanged.
            string sql = "UPDATE orders SET " + string.Join(", ", Stored.Select((name, i) => name + " = @p" + i))
                + ", xplazastatus = @p" + Stored.Length + ", lastupdatetime = " + Now
                + " WHERE transactionseqno = @p" + (Stored.Length + 1) + " RETURNING transactionseqno, lastupdatetime";
            Recorded(DataAccess.Query(conString, sql, Values(xplazaStatus, Convert.ToInt32(TransactionSeqNo))));
        }

        private void Recorded(DataSet result)
        {
            Load(result);
            // The order number shown to the user is the sequence number.
            MFTransactionID = TransactionSeqNo;
        }

        /// <summary>The in leg of a switch or STP: the in scheme, with the in transaction type.</summary>
        internal TransactionDetails InLeg()
        {
            // The copy starts with every value of this order: user, folio, amount and the rest.
            var inLeg = (TransactionDetails)MemberwiseClone();
            inLeg.SchemeCode = InSchemeCode;
            inLeg.TransactionType = InTransactionType;
            // Cleared so the in leg carries no in scheme or in type of its own.
            inLeg.InSchemeCode = string.Empty;
            inLeg.InTransactionType = string.Empty;
            return inLeg;
        }
    }
}
