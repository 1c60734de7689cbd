/*
 * Loads one client's name and BSE settings with a parameterised query by user id and group id, and
 * keeps the property defaults when no row matches.
 */
using System;
using System.Data;

namespace FT.UserBL
{
    public enum ProductType
    {
        Equity = 1,
        MutualFunds = 2
    }

    /// <summary>A client, read from the users table through the MF connection string in web.config.</summary>
    public class User
    {
        public string FirstName { get; private set; } = string.Empty;
        public string LastName { get; private set; } = string.Empty;
        /// <summary>"P" physical, "D" demat, "DP" both.</summary>
        public string BSETransactionMode { get; private set; } = string.Empty;
        public int BSEUCCMode { get; private set; }

        public User(string userId, string groupId)
        {
            DataTable user = DataAccess.Query(DataAccess.ConString("MF"),
                "SELECT sfirstname, slastname, sbsetransactionmode, nbseuccmode FROM users WHERE suserid = @p0 AND sgroupid = @p1",
                userId, groupId).Tables[0];
            // With no row, callers see empty strings and BSEUCCMode 0, the same as a user whose
            // columns are blank.
            if (user.Rows.Count > 0)
            {
                FirstName = Convert.ToString(user.Rows[0]["sfirstname"]);
                LastName = Convert.ToString(user.Rows[0]["slastname"]);
                BSETransactionMode = Convert.ToString(user.Rows[0]["sbsetransactionmode"]);
                // Convert.ToString turns a DBNull column into an empty string, but Convert.ToInt32
                // throws on DBNull.
                BSEUCCMode = Convert.ToInt32(user.Rows[0]["nbseuccmode"]);
            }
        }
    }
}
