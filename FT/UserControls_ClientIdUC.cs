using System;
using System.Data;
using System.Web.UI;
using FT;

/// <summary>
/// The client-id search control (UserControls/ClientIdSearchUC.ascx inherits it): checks a client's
/// UserId and GroupId; given an empty GroupId, it finds the client's group and keeps it in UserGroupId.
/// </summary>
public class UserControls_ClientIdUC : UserControl
{
    public string UserGroupId { get; private set; } = string.Empty;

    /// <summary>False for an unknown or inactive client.</summary>
    public bool ValidateClientIdInactive(string userId, string groupId)
    {
        DataRow client = FindClient(userId, groupId);
        return client != null && Convert.ToBoolean(client["bactive"]);
    }

    /// <summary>False for an unknown client.</summary>
    public bool ValidateClientId(string userId, string groupId)
    {
        return FindClient(userId, groupId) != null;
    }

    public bool ValidateProductAllowed(string userId, string groupId, int productType)
    {
        return DataAccess.Scalar(DataAccess.ConString("MF"),
            "SELECT 1 FROM client_product WHERE suserid = @p0 AND sgroupid = @p1 AND nproducttype = @p2",
            userId, groupId, productType) != null;
    }

    private DataRow FindClient(string userId, string groupId)
    {
        DataTable clients = DataAccess.Query(DataAccess.ConString("MF"),
            "SELECT sgroupid, bactive FROM users WHERE suserid = @p0 AND (sgroupid = @p1 OR @p1 = '') ORDER BY sgroupid",
            userId, groupId).Tables[0];
        if (clients.Rows.Count == 0)
        {
            return null;
        }
        UserGroupId = Convert.ToString(clients.Rows[0]["sgroupid"]);
        return clients.Rows[0];
    }
}
