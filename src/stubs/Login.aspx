<%-- Stand-in for the sign-in service, which this project does not rebuild: Login.aspx?UserId=..&GroupId=..
     finds that user in the MF database and keeps it in the session. No password; an unknown user is refused. --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        DataTable user = FT.DataAccess.Query(FT.DataAccess.ConString("MF"),
            "SELECT suniqueid, sxplazagroupid FROM users WHERE suserid = @p0 AND sgroupid = @p1",
            Request["UserId"] ?? "", Request["GroupId"] ?? "").Tables[0];
        if (user.Rows.Count == 0)
        {
            Response.StatusCode = 403;
            Response.Write("Unknown user");
            return;
        }
        Session[FT.SessionManager.LoggedinUserKey] = new FT.LoggedinUser
        {
            UserId = Request["UserId"],
            GroupId = Request["GroupId"],
            UserUniqueId = user.Rows[0]["suniqueid"].ToString(),
            XPlazaGroupId = user.Rows[0]["sxplazagroupid"].ToString(),
            UserInfo = new FT.UserInfo { MFConString = FT.DataAccess.ConString("MF"), OFConString = FT.DataAccess.ConString("OF") }
        };
        Response.Write("Signed in " + Request["UserId"]);
    }
</script>
