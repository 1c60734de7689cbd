/*
 * Answers the order-entry screen's AJAX calls. Page_Load hands the single param value to
 * ProcessRequest, which splits it into integer-keyed pairs in dicTrans and dispatches on the
 * request-type entry to one of seven handlers. Handlers read dicTrans and the logged-in session,
 * call MFManager and MFCommonMethods, and build the reply text with StringBuilder helpers; each
 * helper returns an empty string when its table has no rows, so that section is left out. Several
 * steps write back into dicTrans before later calls read it (SetRetailsUserId, the group-id
 * lookup, GetOrderDetailsJSONString), so their order matters. Submit and confirm both go through
 * SubmitToBL, which maps dicTrans onto a TransactionDetails object, and any handler exception is
 * logged and replaced by a fixed error reply.
 */
using FT;
using FT.GenericBL;
using FT.MutualFundBL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Collections.Specialized;
using System.Web.UI;
using FT.UserBL;
using FT.TradingBL;
using System.Linq;
using System.Web;

public partial class MF_frmOrderEntryAJAX : FT.BasePage
{
    #region Dictionay Mapping

    /// <summary>
    /// Holds every value parsed from param, keyed by the integer before '='. ProcessRequest fills
    /// it, and handlers then both read and overwrite entries, so a later read in the same request
    /// can see a replaced value. It is an instance field and WebForms creates a new page instance
    /// per request, so nothing carries over between requests. Any key the client omits makes the
    /// indexer throw KeyNotFoundException when a handler reads it.
    /// </summary>
    Dictionary<int, string> dicTrans = new Dictionary<int, string>();

    #endregion

    #region Page Events

    /// <summary>
    /// Entry point for each AJAX call; all work, including writing the response, happens in
    /// ProcessRequest. When RequestManager returns no collection, this class writes nothing.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        NameValueCollection reqQuery = FT.RequestManager.GetNameValueCollection();


        if (reqQuery != null)
        {
            // Only the entry named param is used; every other entry in the collection is ignored
            // by this page.
            string param = reqQuery["param"];
            ProcessRequest(param);
        }
    }
    #endregion

    /// <summary>
    /// Turns the raw param text into dicTrans entries and dispatches on the request-type entry.
    /// Parsing sits before the try block, so a pair whose key is not an integer, or a new key
    /// without '=', throws out of this method without the error body. Only failures inside a
    /// handler reach the catch below.
    /// </summary>
    private void ProcessRequest(string strParam)
    {
        string strResult = string.Empty;
        // Only one trailing '|' is dropped. Without this step the split would yield an empty last
        // piece, and Convert.ToInt32 on it would throw. Example: "5=A|6=B|" becomes "5=A|6=B".
        if (strParam.EndsWith("|"))
        {
            strParam = strParam.Substring(0, strParam.LastIndexOf("|"));
        }
        //Parameter combination format eg: (if params=39=MF01|40=204040)
        string[] allParams = strParam.Split("|".ToCharArray());
        //(eg: 39=MF01)
        string[] singleParam = null;

        for (int j = 0; j < allParams.Length; j++)
        {
            singleParam = allParams[j].Split("=".ToCharArray());

            // Splitting on '=' keeps only the text between the first and second '=' as the value,
            // so values cannot contain '='. A repeated key keeps its first value: "5=A|5=B" stores
            // 5 as "A". Values are trimmed; keys are not, but Convert.ToInt32 accepts surrounding
            // spaces.
            if (!dicTrans.ContainsKey(Convert.ToInt32(singleParam[0])))
            {
                dicTrans.Add(Convert.ToInt32(singleParam[0]), singleParam[1].Trim());
            }
        }
        try
        {

            // The request type must be one of the strings "1" to "7". Any other value matches no
            // case, leaves strResult empty and so writes an empty body. A missing request-type key
            // throws here, inside the try, and yields the error body.
            switch (dicTrans[(int)ParamIndex.RequestType])
            {
                case "1":
                    strResult = this.GetSchemeDetails();
                    break;
                case "2":
                    strResult = this.OnGetDetailsClick();
                    break;
                case "3":
                    strResult = this.GetUserAMCDetails();
                    break;
                case "4":
                    strResult = this.OnSubmitClick();
                    break;
                case "5":
                    strResult = this.OnConfirmClick();
                    break;
                case "6":
                    strResult = this.GetIndexList();
                    break;
                case "7":
                    strResult = this.GetIndexValue();
                    break;
            }
        }
        catch (Exception error)
        {
            // Any handler exception is logged and replaced with a fixed body whose ErrorFlag is
            // "0". The handlers use the same flag with 1 for success and 0 for failure, because
            // Convert.ToInt16 of a bool gives 1 or 0. MsgList carries the text MsgManager returns
            // for code MF126.
            ErrorLog.WriteLog("frmOrderEntryAjax.aspx", "ProcessRequest", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, error);
            StringBuilder strResponse = new StringBuilder();
            strResponse.Append("{");
            strResponse.Append("\"ErrorFlag\": \"0\",");
            strResponse.Append("\"MsgList\": \"" + MsgManager.GetMsgCodeValue("MF126") + "\"");
            strResponse.Append("}");

            strResult = strResponse.ToString();
        }
        finally
        {
            // Runs after both success and failure, so the client always receives strResult, which
            // may be empty. CompleteRequest tells ASP.NET to skip the remaining pipeline events
            // for this request.
            Response.Write(strResult);
            Response.Flush();

            //End of Processing request
            this.Context.ApplicationInstance.CompleteRequest();
        }
    }
    #region ODIN
    /// <summary>
    /// Gets the Index list
    /// </summary>
    /// <returns></returns>
    private string GetIndexList()
    {
        // Key 23 is read directly rather than through ParamIndex, and it must be present. The
        // lookup uses the OFConString connection string, not the MFConString used by the other
        // handlers. Tables[0] is taken without checking the table count, so a dataset with no
        // tables throws, and ProcessRequest returns the error body.
        string exchCode = dicTrans[23];

        GenericResponse response = MFManager.GetODINIndexList(exchCode, SessionManager.GetLoggedinUser.UserInfo.OFConString);
        DataTable dtIndexListDetails = response.ResponseDataset.Tables[0];

        StringBuilder IndexListString = new StringBuilder();
        // With no rows the method returns an empty string, so the client receives an empty body
        // rather than an empty list. With two rows the output is {IndexList: [{"Token":
        // "t1","IndexName": "n1"},{"Token": "t2","IndexName": "n2"}]}.
        if (dtIndexListDetails != null && dtIndexListDetails.Rows.Count > 0)
        {
            StringBuilder strDetailsString = new StringBuilder();

            strDetailsString.Append("{");
            strDetailsString.Append("IndexList: [");
            for (int i = 0; i < dtIndexListDetails.Rows.Count; i++)
            {
                strDetailsString.Append("{");
                strDetailsString.Append("\"Token\": \"" + dtIndexListDetails.Rows[i]["nToken"].ToString() + "\",");
                strDetailsString.Append("\"IndexName\": \"" + dtIndexListDetails.Rows[i]["sIndexName"].ToString() + "\"");
                // The last row closes both its object and the array and then leaves the loop.
                // Every earlier row is followed by "},", so separators appear only between
                // elements.
                if (i == (dtIndexListDetails.Rows.Count - 1))
                {
                    strDetailsString.Append("}]");
                    break;
                }
                strDetailsString.Append("},");
            }
            strDetailsString.Append("}");
            IndexListString.Append(strDetailsString.ToString());
        }
        return IndexListString.ToString();
    }

    /// <summary>
    /// Gets the Selected Index value
    /// </summary>
    /// <returns></returns>
    private string GetIndexValue()
    {
        // Takes the exchange code from key 23 and the index id from the Token entry; both must be
        // present. Like GetIndexList, it queries with OFConString and returns an empty string when
        // no rows come back.
        string exchCode = dicTrans[23];
        string indexId = dicTrans[(int)ParamIndex.Token];

        GenericResponse response = MFManager.GetODINIndexValue(exchCode, SessionManager.GetLoggedinUser.UserInfo.OFConString, indexId);
        DataTable dtIndexValueDetails = response.ResponseDataset.Tables[0];

        StringBuilder IndexValueString = new StringBuilder();
        if (dtIndexValueDetails != null && dtIndexValueDetails.Rows.Count > 0)
        {
            StringBuilder strDetailsString = new StringBuilder();

            strDetailsString.Append("{");
            strDetailsString.Append("IndexValue: [");
            for (int i = 0; i < dtIndexValueDetails.Rows.Count; i++)
            {
                strDetailsString.Append("{");
                strDetailsString.Append("\"Index\": \"" + Convert.ToDouble(dtIndexValueDetails.Rows[i]["nCurrentIndexValue"]) + "\"");
                if (i == (dtIndexValueDetails.Rows.Count - 1))
                {
                    strDetailsString.Append("}]");
                    break;
                }
                strDetailsString.Append("},");
            }
            strDetailsString.Append("}");
            IndexValueString.Append(strDetailsString.ToString());
        }
        return IndexValueString.ToString();
    }
    #endregion ODIN
    /// <summary>
    /// To Get the Details on Get Details Click Event
    /// </summary>
    /// <returns></returns>
    private string OnGetDetailsClick()
    {
        // Builds the investor snapshot for the order screen: validation result, group id, default
        // DP, client name, BSE mode flags, gateway status, and the optional folio, exchange, plan,
        // EUIN and mandate lists. A failed check only clears blnValidRoute and sets strMsg; the
        // method still loads and returns all the data, and the client reads ErrorFlag. When
        // several checks fail, the last message assigned wins.
        bool blnValidRoute = true;
        string strMsg = string.Empty;
        // Runs first so that, for non-admin users, the session's UserId and GroupId replace
        // whatever the client sent before any of them is read below.
        SetRetailsUserId();
        string sGroupId = dicTrans[(int)ParamIndex.GroupId];
        //varable for 248132//
        Page page = new Page();
        // A throwaway Page hosts the client-id user control only so its validation methods can be
        // called. The control is never added to the page that is responding.
        UserControls_ClientIdUC ucUserControls = ((UserControls_ClientIdUC)page.LoadControl("~/UserControls/ClientIdSearchUC.ascx"));

        // To Validate the Client is inactive or not
        if (!ucUserControls.ValidateClientIdInactive(dicTrans[(int)ParamIndex.UserId], dicTrans[(int)ParamIndex.GroupId]))
        {
            blnValidRoute = false;
            strMsg = MsgManager.GetMsgCodeValue("WA287");
        }
        else
        {
            // An empty group id is filled from the control's UserGroupId and written back into
            // dicTrans. The GetUserAMCDetails and CheckODINUser calls below read the group from
            // dicTrans, not from sGroupId.
            if (sGroupId.Length == 0)
            {
                // retrieve the Group Id
                sGroupId = ucUserControls.UserGroupId;
                dicTrans[(int)ParamIndex.GroupId] = sGroupId;
            }
            if (!ucUserControls.ValidateProductAllowed(dicTrans[(int)ParamIndex.UserId], sGroupId, (int)ProductType.MutualFunds))
            {
                blnValidRoute = false;
                strMsg = MsgManager.GetMsgCodeValue("WA291");
            }
        }
        //End varable for 248132//

        // Retrieve the Investor Details and the Scheme Details

        GenericResponse response = FT.MutualFundBL.MFManager.GetUserAMCDetails(dicTrans[(int)ParamIndex.UserId], dicTrans[(int)ParamIndex.GroupId],
            Convert.ToInt32(dicTrans[(int)ParamIndex.ExchangeId]), dicTrans[(int)ParamIndex.SchemeCode],
            dicTrans[(int)ParamIndex.AMCCode], dicTrans[(int)ParamIndex.FolioNo], dicTrans[(int)ParamIndex.AllocationMode],
            "Y", dicTrans[(int)ParamIndex.TransType], dicTrans[(int)ParamIndex.SeqNo],
            SessionManager.GetLoggedinUser.UserInfo.MFConString);

        // To Get the Folio Number List JSON for the Input Investor Details

        string sFolioNoListJSON = GetFolioListJSONString(response.ResponseDataset.Tables[(int)TradeTableIndex.UserFolioAllocationList]);

        // To Get the Exchange JSON for the Investor

        string sExchangeListJSON = "";
        // Each list section starts as an empty string and stays empty when its table is absent or
        // has no rows; an empty string later means the section is left out of the reply. The
        // GetUserAMCDetails response above is fetched even when validation failed.
        string sExchPlanList = "";
        string strEUINExchList = "";
        string strMandateDets = "";

        // The user exchange and plan tables are read only when the dataset has more than eight
        // tables. Having no exchange rows is an error only when the requested exchange is not RTA;
        // for RTA the route stays valid without an exchange list.
        if (response.ResponseDataset.Tables.Count > 8)
        {
            DataTable dtUserExchange = response.ResponseDataset.Tables[(int)TradeTableIndex.UserExchanges];
            DataTable dtPlanDetails = response.ResponseDataset.Tables[(int)TradeTableIndex.ExchAndPlanDetails];

            if (dtUserExchange.Rows.Count > 0)
            {
                sExchangeListJSON = GetExchangeDetailsForUserJSONString(dtUserExchange);
            }
            else if (Convert.ToInt32(dicTrans[(int)ParamIndex.ExchangeId]) != (int)Exchange.RTA)
            {
                blnValidRoute = false;
                strMsg = "Transaction in BSE/NSE Exchange is not allowed to user";
            }

            if (dtPlanDetails.Rows.Count > 0)
            {
                sExchPlanList = GetExchangePlanDetailsForUserJSONString(dtPlanDetails);
            }
        }

        // The count check guards the EUIN table index, so a shorter dataset simply leaves
        // EUINExchList out.
        if (response.ResponseDataset.Tables.Count > (int)TradeTableIndex.EUINExchangeList && response.ResponseDataset.Tables[(int)TradeTableIndex.EUINExchangeList].Rows.Count > 0)
        {
            strEUINExchList = GetEUINDetailsForUserJSONString(response.ResponseDataset.Tables[(int)TradeTableIndex.EUINExchangeList]);
        }
        //Checking ODIN USER AVAILABLE NOT
        GenericResponse response1 = FT.MutualFundBL.MFManager.CheckODINUser(dicTrans[(int)ParamIndex.UserId], dicTrans[(int)ParamIndex.GroupId], SessionManager.GetLoggedinUser.UserInfo.MFConString);
        // iODIN becomes 1 only when the first row's bODINUser text equals "true" ignoring case.
        // For example, a boolean column holding true prints "True" and matches. No rows, or any
        // other text, leaves it at 0.
        int iODIN = 0;
        if (response1.ResponseDataset.Tables[0].Rows.Count > 0)
        {
            if (response1.ResponseDataset.Tables[0].Rows[0]["bODINUser"].ToString().ToUpper() == "TRUE")
            {
                iODIN = 1;
            }
            else
            {
                iODIN = 0;
            }
        }
        //Over Checking ODIN USER AVAILABLE NOT
        string sDefaultDP = string.Empty;
        // DefaultDP comes from the first row of its table, or stays empty when that table has no
        // rows.
        if (response.ResponseDataset.Tables[(int)TradeTableIndex.DefaultDP] != null && response.ResponseDataset.Tables[(int)TradeTableIndex.DefaultDP].Rows.Count > 0)
        {
            sDefaultDP = response.ResponseDataset.Tables[(int)TradeTableIndex.DefaultDP].Rows[0]["DefaultDP"].ToString();
        }

        // The client name is rebuilt from the User record for the resolved group: trimmed first
        // and last names joined by one space.
        User objUser = new User(dicTrans[(int)ParamIndex.UserId], sGroupId);
        string ClientName = objUser.FirstName.Trim() + " " + objUser.LastName.Trim();
        // Row 0 of the scheme master table must exist; an empty table throws, and ProcessRequest
        // turns that into the error body. Its sTransactionMode feeds the BSE mode decision below.
        string transMode = response.ResponseDataset.Tables[(int)TradeTableIndex.MFSchemeMaster].Rows[0]["sTransactionMode"].ToString();
        // verify whether the Route is valid for the BSE Trans Mode
        bool blnIsBSEPhysical = true;
        string strBSEMode = string.Empty;

        // The BSE mode is computed only when the requested exchange text equals the BSEStAR enum
        // value as text; otherwise nBSETransMode stays empty and bBSEPhysicalTransMode stays 1.
        // Trace: mode "DP" with a transaction type that ValidateBSEPhysicalTransType rejects falls
        // back to "D" with the flag at 1. Mode "P" with a rejected type keeps "P" and sends the
        // flag as 0.
        if (dicTrans[(int)ParamIndex.ExchangeId] == Convert.ToString((int)Exchange.BSEStAR))
        {
            strBSEMode = MFCommonMethods.GetBSETransMode(transMode, objUser.BSETransactionMode);
            if (strBSEMode == "P" || strBSEMode == "DP")
            {
                blnIsBSEPhysical = MFCommonMethods.ValidateBSEPhysicalTransType(dicTrans[(int)ParamIndex.TransType]);
                if ((!blnIsBSEPhysical) && strBSEMode == "DP")
                {
                    strBSEMode = "D";
                    blnIsBSEPhysical = true;
                }
            }
        }
        // Mandate details come from the table at position 15, addressed by number rather than
        // through TradeTableIndex. They need at least sixteen tables and at least one row.
        if (response.ResponseDataset.Tables.Count >= 16 && response.ResponseDataset.Tables[15].Rows.Count > 0)
        {
            strMandateDets = GetMandateDetailsForUserJSONString(response.ResponseDataset.Tables[15]);
        }
        // nGatewayStatus is -1 unless the online-mode setting is exactly "ON". In that case row 0
        // of table 14 must exist and hold a numeric nGatewayStatus.
        int iGatewayStatus = -1;
        int iBSEUCC = (int)objUser.BSEUCCMode;
        if (MFConfigManager.MF_BSE_STARMF_ONLINE_MODE == "ON")
        {
            iGatewayStatus = Convert.ToInt32(response.ResponseDataset.Tables[14].Rows[0]["nGatewayStatus"]);
        }

        StringBuilder strJSon = new StringBuilder();
        strJSon.Append("{");
        // The fixed fields come first, with no comma after the last one. Each optional section
        // below is appended with its own leading comma, so an empty helper result never leaves a
        // stray separator. Example: blnValidRoute true gives "ErrorFlag": "1".
        strJSon.Append("\"ErrorFlag\": \"" + Convert.ToInt16(blnValidRoute) + "\",");
        strJSon.Append("\"MsgList\": \"" + strMsg + "\",");
        strJSon.Append("\"GroupId\": \"" + sGroupId + "\",");
        strJSon.Append("\"DefaultDP\": \"" + sDefaultDP + "\",");
        strJSon.Append("\"IsODINUser\": \"" + iODIN + "\",");
        strJSon.Append("\"ClientName\": \"" + ClientName + "\",");
        strJSon.Append("\"bBSEPhysicalTransMode\": \"" + Convert.ToInt32(blnIsBSEPhysical) + "\",");
        strJSon.Append("\"nBSETransMode\": \"" + strBSEMode + "\",");
        strJSon.Append("\"nGatewayStatus\": \"" + iGatewayStatus + "\",");
        strJSon.Append("\"nBSEUCC\": \"" + iBSEUCC + "\"");
        if (sFolioNoListJSON.Length > 0)
        {
            strJSon.Append("," + sFolioNoListJSON);
        }
        if (sExchangeListJSON.Length > 0)
        {
            strJSon.Append("," + sExchangeListJSON);
        }
        if (sExchPlanList.Length > 0)
        {
            strJSon.Append("," + sExchPlanList);
        }
        if (strEUINExchList.Length > 0)
        {
            strJSon.Append("," + strEUINExchList);
        }
        if (strMandateDets.Length > 0)
        {
            strJSon.Append("," + strMandateDets);
        }

        strJSon.Append("}");


        return strJSon.ToString();
    }

    /// <summary>
    /// To prepare the JSON collection of Users Folio lISt
    /// </summary>
    /// <param name="dtFolioList">Folio Details of the user</param>
    /// <returns>user Folio List elements in JSON Collection</returns>
    private string GetFolioListJSONString(DataTable dtFolioList)
    {
        // Returns an empty string for a null or empty table so the caller can omit FolioList;
        // otherwise it writes one object per folio row, and the final row closes the array. Each
        // value is the column's ToString output placed between quotes as is.
        StringBuilder sbFolioJson = new StringBuilder();

        if (dtFolioList != null && dtFolioList.Rows.Count > 0)
        {
            sbFolioJson.Append("FolioList: [");
            for (int i = 0; i < dtFolioList.Rows.Count; i++)
            {
                sbFolioJson.Append("{");
                sbFolioJson.Append("\"Name\": \"" + dtFolioList.Rows[i]["sClientAccountNo"].ToString() + "\",");
                sbFolioJson.Append("\"Units\": \"" + dtFolioList.Rows[i]["nUnits"].ToString() + "\",");
                sbFolioJson.Append("\"HoldingsValue\": \"" + dtFolioList.Rows[i]["nHoldingsValue"].ToString() + "\",");
                sbFolioJson.Append("\"FreshOrAddln\": \"" + dtFolioList.Rows[i]["nFreshOrAddln"].ToString() + "\",");
                sbFolioJson.Append("\"TransactionMode\": \"" + dtFolioList.Rows[i]["sTransactionMode"].ToString() + "\"");
                if (i == (dtFolioList.Rows.Count - 1))
                {
                    sbFolioJson.Append("}]");
                    break;
                }
                sbFolioJson.Append("},");
            }
        }
        return sbFolioJson.ToString();
    }

    /// <summary>
    /// To Retrieve the Scheme Data
    /// </summary>
    /// <returns>JSON String</returns>
    private string GetSchemeDetails()
    {
        // Returns the scheme, plan and exchange sections for the requested scheme, exchange and
        // transaction type. blnValidRoute takes the business-layer status; for STP and Switch it
        // is then replaced by the in-scheme lookup status. The sections are built only when it
        // stays true. strMsg is never assigned here, so MsgList is always empty from this handler.
        bool blnValidRoute = true;
        string strMsg = string.Empty;
        string strSchemeDetails = string.Empty;
        string strPlanDetails = string.Empty;
        string strExchangeDetails = string.Empty;
        DataTable dtSchemeDetails = null;
        DataTable dtSchemeTransDetails = null;
        DataTable dtSchemePlanDetails = null;
        DataTable dtInSchemeList = null;

        // Retrieve the Scheme Details
        GenericResponse response = FT.MutualFundBL.MFManager.GetSchemeDetails(
            Convert.ToInt32(dicTrans[(int)ParamIndex.ExchangeId]), dicTrans[(int)ParamIndex.SchemeCode],
            dicTrans[(int)ParamIndex.TransType],
            SessionManager.GetLoggedinUser.UserInfo.MFConString, SessionManager.GetLoggedinUser.XPlazaGroupId);

        blnValidRoute = response.ResponseStatus;
        // Construct the JSON String
        if (response.ResponseStatus && response.ResponseDataset.Tables.Count > 0)
        {
            dtSchemeDetails = response.ResponseDataset.Tables[0];
            dtSchemeTransDetails = response.ResponseDataset.Tables[1];
            //Pick Derived Plan, if present
            if (response.ResponseDataset.Tables.Count > 2)
            {
                // If any plan row has DerivedPlan "Yes", the whole table is kept unfiltered,
                // including rows for other scheme codes.
                for (int i = 0; i < response.ResponseDataset.Tables[2].Rows.Count; i++)
                {
                    if (Convert.ToString(response.ResponseDataset.Tables[2].Rows[i]["DerivedPlan"]) == "Yes")
                    {
                        dtSchemePlanDetails = response.ResponseDataset.Tables[2];
                        break;
                    }
                }

                //If derived plan is not present then retain records of requested SchCd alone
                if (dtSchemePlanDetails == null)
                {
                    // Without a derived plan, rows whose nSchemeCode text differs from the
                    // requested code are removed. The loop runs backwards so RemoveAt does not
                    // shift rows not yet visited. Example: codes 10, 20, 10 with request "10":
                    // index 2 is kept, index 1 removed, index 0 kept, leaving two rows. The
                    // comparison is on strings, so "010" would not match "10".
                    for (int i = response.ResponseDataset.Tables[2].Rows.Count - 1; i >= 0; i--)
                    {
                        if (Convert.ToString(response.ResponseDataset.Tables[2].Rows[i]["nSchemeCode"]) != dicTrans[(int)ParamIndex.SchemeCode])
                        {
                            //Purne the row if requested schcd alone is not found
                            response.ResponseDataset.Tables[2].Rows.RemoveAt(i);
                        }
                    }
                    dtSchemePlanDetails = response.ResponseDataset.Tables[2];
                }
            }
        }

        GenericResponse response1;
        if (blnValidRoute)
        {
            // Only STP and Switch, matched here as literal strings, need the list of schemes that
            // can receive the units. The lookup's status overwrites blnValidRoute, so a failed
            // lookup hides every section even though the scheme lookup succeeded.
            if (dicTrans[(int)ParamIndex.TransType] == "STP" || dicTrans[(int)ParamIndex.TransType] == "Switch")
            {
                response1 = MFCommonMethods.GetAMCWiseSchemeList(dicTrans[(int)ParamIndex.AMCCode], FT.SessionManager.GetLoggedinUser.XPlazaGroupId, dicTrans[(int)ParamIndex.SchemeCode], dicTrans[(int)ParamIndex.TransType], SessionManager.GetLoggedinUser.UserInfo.MFConString);
                if (response1.ResponseStatus && response1.ResponseDataset.Tables.Count > 0)
                {
                    dtInSchemeList = response1.ResponseDataset.Tables[0];
                }
                blnValidRoute = response1.ResponseStatus;
            }
        }
        // When the route is invalid, no section is built and the reply holds only ErrorFlag "0"
        // and an empty MsgList. A valid route with no plan table leaves dtSchemePlanDetails null;
        // the plan helper then returns an empty string, so PlanDetails is omitted.
        if (blnValidRoute)
        {
            strSchemeDetails = this.GetSchemeDetailsJSONString(dtSchemeDetails, dtSchemeTransDetails, dtInSchemeList);
            strPlanDetails = this.GetPlanDetailsJSONString(dtSchemePlanDetails);
            strExchangeDetails = this.GetExchangeDetailsJSONString(Convert.ToInt32(dicTrans[(int)ParamIndex.ExchangeId]));
        }

        // To Prepare the Response String
        StringBuilder strJSon = new StringBuilder();

        strJSon.Append("{");
        strJSon.Append("\"ErrorFlag\": \"" + Convert.ToInt16(blnValidRoute) + "\",");
        strJSon.Append("\"MsgList\": \"" + strMsg + "\"");
        if (strSchemeDetails.Length > 0)
        {
            strJSon.Append("," + strSchemeDetails);
        }
        if (strPlanDetails.Length > 0)
        {
            strJSon.Append("," + strPlanDetails);
        }
        if (strExchangeDetails.Length > 0)
        {
            strJSon.Append("," + strExchangeDetails);
        }

        strJSon.Append("}");
        return strJSon.ToString();
    }

    /// <summary>
    /// To Preapre the JSON Collection of Scheme Details elements
    /// </summary>
    ///<param name="dtSchemeDetails">table contains Sceme details</param>
    ///<param name="dtSchemeTransDetails">table contains Sceme Transaction settings</param>
    ///<param name="dtInSchemeList">table contains Sceme Switch In scheme list </param>
    /// <returns>scheme details in JSON Collection</returns>
    private string GetSchemeDetailsJSONString(DataTable dtSchemeDetails, DataTable dtSchemeTransDetails
        , DataTable dtInSchemeList)
    {
        // Builds SchDetails from row 0 of the scheme table only, then adds arrays specific to the
        // transaction type from the settings table, and the in-scheme list for STP or Switch.
        // Returns an empty string when the scheme table is null or empty. The transaction type is
        // read from dicTrans rather than passed in, so both callers rely on that entry.
        StringBuilder strSchemeJson = new StringBuilder();

        if (dtSchemeDetails != null && dtSchemeDetails.Rows.Count > 0)
        {

            DataRow drSchemeDetails = dtSchemeDetails.Rows[0];

            strSchemeJson.Append("SchDetails:");
            strSchemeJson.Append("{");

            strSchemeJson.Append("\"NAV\": \"" + drSchemeDetails["sNAV"].ToString() + "\",");
            strSchemeJson.Append("\"NAVDate\": \"" + drSchemeDetails["dtNAVDate"].ToString() + "\",");
            strSchemeJson.Append("\"RTACode\": \"" + drSchemeDetails["sRTACode"].ToString() + "\",");
            strSchemeJson.Append("\"SchName\": \"" + drSchemeDetails["sSchemeName"].ToString() + "\",");
            strSchemeJson.Append("\"ColorDescription\": \"" + drSchemeDetails["sColorDescription"].ToString() + "\",");
            strSchemeJson.Append("\"ColorHexCode\": \"" + drSchemeDetails["sColorHexCode"].ToString() + "\",");
            strSchemeJson.Append("\"AllocationMode\": \"" + drSchemeDetails["sTransactionMode"].ToString() + "\"");
            // Purchase and Redemption are exclusive branches. The systematic and in-scheme blocks
            // below are separate ifs, so STP gets both SysDetails and InSchemeList.
            if (dicTrans[(int)ParamIndex.TransType] == AllocationType.Purchase)
            {
                StringBuilder strPurchase = new StringBuilder();
                strPurchase.Append("PurDetails: [");
                for (int i = 0; i < dtSchemeTransDetails.Rows.Count; i++)
                {
                    DataRow drPurDetails = dtSchemeTransDetails.Rows[i];
                    // A comma is written before every element except the first, so a settings
                    // table with no rows yields the empty array "PurDetails: []".
                    if (i != 0)
                    {
                        strPurchase.Append(",");
                    }
                    strPurchase.Append("{");
                    strPurchase.Append("\"IntAmt\": \"" + drPurDetails["nMinPurchaseAmountForNewInvestors"].ToString() + "\",");
                    strPurchase.Append("\"IntAmtMult\": \""
                        + drPurDetails["nPurchaseMultiplesAmountForNewInvestors"].ToString() + "\",");
                    strPurchase.Append("\"AddInAmt\": \""
                        + drPurDetails["nAddInInvestmentAmountForExistingInvestors"].ToString() + "\",");
                    strPurchase.Append("\"AddInAmtMult\": \""
                        + drPurDetails["nAdditionAllInvestmentMultiplesForExistingInvestors"].ToString() + "\",");

                    strPurchase.Append("\"SchemeCode\": \"" + drPurDetails["nSchemeCode"].ToString() + "\"");
                    strPurchase.Append("}");

                }
                strPurchase.Append("]");
                strSchemeJson.Append("," + strPurchase.ToString());
            }

            else if (dicTrans[(int)ParamIndex.TransType] == AllocationType.Redemption)
            {
                StringBuilder strRedeem = new StringBuilder();
                strRedeem.Append("RdmDetails: [");
                for (int i = 0; i < dtSchemeTransDetails.Rows.Count; i++)
                {
                    DataRow drRedeem = dtSchemeTransDetails.Rows[i];
                    if (i != 0)
                    {
                        strRedeem.Append(",");
                    }
                    strRedeem.Append("{");
                    // Each redemption entry carries the minimum amount and units with their
                    // multiples, each as the raw column text.
                    strRedeem.Append("\"MinAmt\": \"" + drRedeem["nMinRedeemAmount"].ToString() + "\",");
                    strRedeem.Append("\"MinAmtMult\": \"" + drRedeem["nRedeemMultiplesAmount"].ToString() + "\",");
                    strRedeem.Append("\"MinUnits\": \"" + drRedeem["nMinRedeemUnits"].ToString() + "\",");
                    strRedeem.Append("\"MinUnitsMult\": \"" + drRedeem["nRedeemMultiplesUnits"].ToString() + "\",");
                    strRedeem.Append("\"SchemeCode\": \"" + drRedeem["nSchemeCode"].ToString() + "\"");
                    strRedeem.Append("}");

                }
                strRedeem.Append("]");
                strSchemeJson.Append("," + strRedeem.ToString());
            }
            if (dicTrans[(int)ParamIndex.TransType] == AllocationType.SIP || dicTrans[(int)ParamIndex.TransType] == AllocationType.SWP
                || dicTrans[(int)ParamIndex.TransType] == AllocationType.STP)
            {
                // SysDetails is added only when the settings table has rows; as in the other list
                // builders, the last row closes the array.
                if (dtSchemeTransDetails != null && dtSchemeTransDetails.Rows.Count > 0)
                {
                    StringBuilder strSIPStartDates = new StringBuilder();
                    string strStartDate = string.Empty;
                    strSIPStartDates.Append("SysDetails: [");
                    for (int i = 0; i < dtSchemeTransDetails.Rows.Count; i++)
                    {
                        //assign current date if start date is empty in database for only BSE SIP Trans mode
                        if (Convert.ToString(dtSchemeTransDetails.Rows[i]["StartDate"]) == string.Empty
                            && Convert.ToString(drSchemeDetails["sExchangeName"]) == "BSE"
                            && dtSchemeTransDetails.Rows[i]["Frequency"].ToString() == "D")
                        {
                            // An empty start date becomes today's day of month as two digits, such
                            // as "07", only when the scheme's exchange name is "BSE" and the
                            // frequency is "D". Any other empty start date becomes "0" below. The
                            // chosen text goes to GetAllowedDatesString to produce the Dates
                            // value.
                            strStartDate = DateTime.Now.Date.ToString("dd");
                        }
                        else
                        {
                            // A non-empty StartDate column is used unchanged.
                            strStartDate = Convert.ToString(dtSchemeTransDetails.Rows[i]["StartDate"]) == string.Empty ? "0" :
                                Convert.ToString(dtSchemeTransDetails.Rows[i]["StartDate"]);
                        }
                        strSIPStartDates.Append("{");
                        strSIPStartDates.Append("\"Freq\": \"" + dtSchemeTransDetails.Rows[i]["Frequency"].ToString() + "\",");
                        strSIPStartDates.Append("\"Dates\": \"" + MFCommonMethods.GetAllowedDatesString(strStartDate, SessionManager.GetLoggedinUser.UserInfo.MFConString) + "\",");
                        strSIPStartDates.Append("\"Amount\": \"" + dtSchemeTransDetails.Rows[i]["MinInstallmentAmount"].ToString() + "\",");
                        strSIPStartDates.Append("\"Dues\": \"" + dtSchemeTransDetails.Rows[i]["MinNoOfInstallment"].ToString() + "\"");

                        if (i == (dtSchemeTransDetails.Rows.Count - 1))
                        {
                            strSIPStartDates.Append("}]");
                            break;
                        }
                        strSIPStartDates.Append("},");
                    }
                    strSchemeJson.Append("," + strSIPStartDates.ToString());
                }

            }
            if (dicTrans[(int)ParamIndex.TransType] == AllocationType.STP || dicTrans[(int)ParamIndex.TransType] == AllocationType.Switch)
            {
                // The in-scheme list is emitted only for STP or Switch, and only when the table is
                // non-null and has rows.
                if (dtInSchemeList != null && dtInSchemeList.Rows.Count > 0)
                {
                    StringBuilder strInSchemeList = new StringBuilder();
                    strInSchemeList.Append("InSchemeList: [");
                    for (int i = 0; i < dtInSchemeList.Rows.Count; i++)
                    {
                        strInSchemeList.Append("{");
                        strInSchemeList.Append("\"SchName\": \"" + dtInSchemeList.Rows[i]["sSchemeName"].ToString() + "\",");
                        strInSchemeList.Append("\"SchCode\": \"" + dtInSchemeList.Rows[i]["nSchemeCode"].ToString() + "\"");

                        if (i == (dtInSchemeList.Rows.Count - 1))
                        {
                            strInSchemeList.Append("}]");
                            break;
                        }

                        strInSchemeList.Append("},");

                    }

                    strSchemeJson.Append("," + strInSchemeList.ToString());

                }

            }
            // Closes the SchDetails object after all the optional arrays have been appended inside
            // it.
            strSchemeJson.Append("}");
        }
        return strSchemeJson.ToString();
    }

    /// <summary>
    /// To Prepare the JSON collection of Scheme Plan elements
    /// </summary>
    ///<param name="dtSchemePlanDetails">Scheme Details</param>
    /// <returns>Scheme Plan Details elements in JSON Collection</returns>
    private string GetPlanDetailsJSONString(DataTable dtSchemePlanDetails)
    {
        // Returns an empty string for a null or empty table so the caller can omit PlanDetails. A
        // comma follows every element except the last, checked with i + 1 < Rows.Count.
        StringBuilder strPlanJson = new StringBuilder();

        if (dtSchemePlanDetails != null && dtSchemePlanDetails.Rows.Count > 0)
        {
            strPlanJson.Append("PlanDetails:");

            strPlanJson.Append("[");

            for (int i = 0; i < dtSchemePlanDetails.Rows.Count; i++)
            {
                DataRow drPlanDetails = dtSchemePlanDetails.Rows[i];
                strPlanJson.Append("{");

                strPlanJson.Append("\"ExchId\": \"" + drPlanDetails["nExchangeCode"].ToString() + "\",");
                strPlanJson.Append("\"PlanCode\": \"" + drPlanDetails["sPlanCode"].ToString() + "\",");
                strPlanJson.Append("\"PlanName\": \"" + drPlanDetails["sPlanName"].ToString() + "\",");
                strPlanJson.Append("\"ColorDescription\": \"" + drPlanDetails["sColorDescription"].ToString() + "\",");
                strPlanJson.Append("\"ColorHexCode\": \"" + drPlanDetails["sColorHexCode"].ToString() + "\",");
                // When sNAV is present, the object also carries NAV and NAVDate. SchemeCode is
                // written in both branches, and the last field of each branch has no trailing
                // comma.
                if (drPlanDetails["sNAV"] != null)
                {
                    strPlanJson.Append("\"SchemeCode\": \"" + drPlanDetails["nSchemeCode"].ToString() + "\",");
                    strPlanJson.Append("\"NAV\": \"" + drPlanDetails["sNAV"].ToString() + "\",");
                    strPlanJson.Append("\"NAVDate\": \"" + drPlanDetails["dtNAVDate"].ToString() + "\"");
                }
                else
                {
                    strPlanJson.Append("\"SchemeCode\": \"" + drPlanDetails["nSchemeCode"].ToString() + "\"");
                }

                strPlanJson.Append("}");

                if ((i + 1) < dtSchemePlanDetails.Rows.Count)
                {
                    strPlanJson.Append(",");
                }
            }

            strPlanJson.Append("]");
        }

        return strPlanJson.ToString();
    }

    /// <summary>
    /// To Prepare the JSON collection of Exchange Details elements
    /// </summary>
    /// <param name="nExchangeId">Exchange Identifier</param>
    /// <returns>Exchange Details elements in JSON Collection</returns>
    private string GetExchangeDetailsJSONString(int nExchangeId)
    {
        // Uses no data from the database and describes only the requested exchange, as a
        // one-element ExchangeDetails array. RTA and NSEFPO map to their own entries; any other
        // id, for example 99, is reported as BSEStAR with the name "BSE".
        // GetExchangeDetailsForUserJSONString writes the same key, but the two serve different
        // handlers, so one reply never holds both.
        StringBuilder strExchangeJson = new StringBuilder();

        strExchangeJson.Append("ExchangeDetails:");

        strExchangeJson.Append("[");
        if (nExchangeId == (int)Exchange.RTA)
        {
            strExchangeJson.Append("{");
            strExchangeJson.Append("\"ExchId\": \"" + ((int)Exchange.RTA).ToString() + "\",");
            strExchangeJson.Append("\"ExchName\": \"RTA\"");

            strExchangeJson.Append("}");
        }
        else if (nExchangeId == (int)Exchange.NSEFPO)
        {
            strExchangeJson.Append("{");
            strExchangeJson.Append("\"ExchId\": \"" + ((int)Exchange.NSEFPO).ToString() + "\",");
            strExchangeJson.Append("\"ExchName\": \"NSE\"");

            strExchangeJson.Append("}");
        }
        else
        {
            strExchangeJson.Append("{");
            strExchangeJson.Append("\"ExchId\": \"" + ((int)Exchange.BSEStAR).ToString() + "\",");
            strExchangeJson.Append("\"ExchName\": \"BSE\"");

            strExchangeJson.Append("}");
        }
        strExchangeJson.Append("]");

        return strExchangeJson.ToString();
    }

    /// <summary>
    /// To prepare the JSON collection of User based Exchange details
    /// </summary>
    /// <param name="dtExchange">Exchange details for the User</param>
    /// <returns>User based Exchange detials in JSON Collection</returns>
    private string GetExchangeDetailsForUserJSONString(DataTable dtExchange)
    {
        // Unlike GetExchangeDetailsJSONString, lists every exchange row for the user together with
        // its PrefExch value. Callers pass only tables with rows; an empty table would still yield
        // "ExchangeDetails:[]".
        StringBuilder strExchangeJson = new StringBuilder();

        strExchangeJson.Append("ExchangeDetails:");

        strExchangeJson.Append("[");

        for (int i = 0; i < dtExchange.Rows.Count; i++)
        {
            if (i > 0)
            {
                strExchangeJson.Append(",");
            }
            strExchangeJson.Append("{");
            strExchangeJson.Append("\"ExchId\": \"" + dtExchange.Rows[i]["nExchangeCode"].ToString() + "\",");
            strExchangeJson.Append("\"ExchName\": \"" + dtExchange.Rows[i]["sExchangeName"].ToString() + "\",");
            strExchangeJson.Append("\"PrefExch\": \"" + dtExchange.Rows[i]["PrefExch"].ToString() + "\"");
            strExchangeJson.Append("}");
        }

        strExchangeJson.Append("]");

        return strExchangeJson.ToString();
    }

    /// <summary>
    /// To prepare the JSON collection of User based Exchange Plan details
    /// </summary>
    /// <param name="dtExchange">Exchange details for the User</param>
    /// <returns>User based Exchange detials in JSON Collection</returns>
    private string GetExchangePlanDetailsForUserJSONString(DataTable dtExchange)
    {
        // Writes the same PlanDetails key and field layout as GetPlanDetailsJSONString, but from
        // the user's exchange-and-plan table, and places each comma before every element after the
        // first. OnGetDetailsClick and GetUserAMCDetails use this version; GetSchemeDetails uses
        // the other.
        StringBuilder strExchangePlanJson = new StringBuilder();

        strExchangePlanJson.Append("PlanDetails:");

        strExchangePlanJson.Append("[");

        for (int i = 0; i < dtExchange.Rows.Count; i++)
        {
            if (i > 0)
            {
                strExchangePlanJson.Append(",");
            }
            strExchangePlanJson.Append("{");
            strExchangePlanJson.Append("\"ExchId\": \"" + dtExchange.Rows[i]["nExchangeCode"].ToString() + "\",");
            strExchangePlanJson.Append("\"PlanCode\": \"" + dtExchange.Rows[i]["sPlanCode"].ToString() + "\",");
            strExchangePlanJson.Append("\"PlanName\": \"" + dtExchange.Rows[i]["sPlanName"].ToString() + "\",");
            strExchangePlanJson.Append("\"ColorDescription\": \"" + dtExchange.Rows[i]["sColorDescription"].ToString() + "\",");
            strExchangePlanJson.Append("\"ColorHexCode\": \"" + dtExchange.Rows[i]["sColorHexCode"].ToString() + "\",");
            if (dtExchange.Rows[i]["sNAV"] != null)
            {
                strExchangePlanJson.Append("\"SchemeCode\": \"" + dtExchange.Rows[i]["nSchemeCode"].ToString() + "\",");
                strExchangePlanJson.Append("\"NAV\": \"" + dtExchange.Rows[i]["sNAV"].ToString() + "\",");
                strExchangePlanJson.Append("\"NAVDate\": \"" + dtExchange.Rows[i]["dtNAVDate"].ToString() + "\"");
            }
            else
            {
                strExchangePlanJson.Append("\"SchemeCode\": \"" + dtExchange.Rows[i]["nSchemeCode"].ToString() + "\"");
            }

            strExchangePlanJson.Append("}");
        }

        strExchangePlanJson.Append("]");

        return strExchangePlanJson.ToString();
    }

    /// <summary>
    /// Lists each EUIN row with its exchange code and nDefault value as EUINExchList. A table
    /// without rows would give an empty array, but callers pass only non-empty tables.
    /// </summary>
    private string GetEUINDetailsForUserJSONString(DataTable dtEUINDetails)
    {
        StringBuilder strEUINExchJSON = new StringBuilder();

        strEUINExchJSON.Append("EUINExchList:");

        strEUINExchJSON.Append("[");

        for (int i = 0; i < dtEUINDetails.Rows.Count; i++)
        {
            if (i > 0)
            {
                strEUINExchJSON.Append(",");
            }
            strEUINExchJSON.Append("{");
            strEUINExchJSON.Append("\"ExchId\": \"" + dtEUINDetails.Rows[i]["nExchangeCode"].ToString() + "\",");
            strEUINExchJSON.Append("\"EUINCode\": \"" + dtEUINDetails.Rows[i]["sEUINCode"].ToString() + "\",");
            strEUINExchJSON.Append("\"Default\": \"" + dtEUINDetails.Rows[i]["nDefault"].ToString() + "\"");
            strEUINExchJSON.Append("}");
        }

        strEUINExchJSON.Append("]");

        return strEUINExchJSON.ToString();
    }

    /// <summary>
    /// Lists the user's bank rows as BankList, keeping the database column names as the keys. Only
    /// GetUserAMCDetails adds this section.
    /// </summary>
    private string GetBankDetailsForUserJSONString(DataTable dtUserBanks)
    {
        StringBuilder strUserBankJSON = new StringBuilder();

        strUserBankJSON.Append("BankList:");

        strUserBankJSON.Append("[");

        for (int i = 0; i < dtUserBanks.Rows.Count; i++)
        {
            if (i > 0)
            {
                strUserBankJSON.Append(",");
            }
            strUserBankJSON.Append("{");
            strUserBankJSON.Append("\"sBankId\": \"" + dtUserBanks.Rows[i]["sBankId"].ToString() + "\",");
            strUserBankJSON.Append("\"sAccountNo\": \"" + dtUserBanks.Rows[i]["sAccountNo"].ToString() + "\",");
            strUserBankJSON.Append("\"sBankName\": \"" + dtUserBanks.Rows[i]["sBankName"].ToString() + "\",");
            strUserBankJSON.Append("\"bDefault\": \"" + dtUserBanks.Rows[i]["bDefault"].ToString() + "\"");
            strUserBankJSON.Append("}");
        }

        strUserBankJSON.Append("]");

        return strUserBankJSON.ToString();
    }

    /// <summary>
    /// Reads only the first row; any further rows are ignored. nBrokerageType goes through
    /// Convert.ToInt16, so a non-numeric or out-of-range value throws, while the percentage and
    /// flat value are copied as text. Callers pass only tables with at least one row.
    /// </summary>
    private string GetBrokerageForUserJSONString(DataTable dtUserBrokerage)
    {
        StringBuilder strBrokerageJSON = new StringBuilder();

        strBrokerageJSON.Append("Brokerage:");
        strBrokerageJSON.Append("{");
        strBrokerageJSON.Append("\"nBrokerageType\": \"" + Convert.ToInt16(dtUserBrokerage.Rows[0]["nBrokerageType"]) + "\",");
        strBrokerageJSON.Append("\"nPercentage\": \"" + dtUserBrokerage.Rows[0]["nPercentage"].ToString() + "\",");
        strBrokerageJSON.Append("\"nFlatValue\": \"" + dtUserBrokerage.Rows[0]["nFlatValue"].ToString() + "\"");
        strBrokerageJSON.Append("}");

        return strBrokerageJSON.ToString();
    }

    /// <summary>
    /// Returns OrdDetails for an existing order only when the transaction mode is EDIT or CXL;
    /// otherwise it returns an empty string. It also writes Remarks and LastUpdateTime into
    /// dicTrans, and for STP or Switch it replaces the SchemeCode entry with the stored order's
    /// scheme code. It must therefore run before any code in the same request that reads those
    /// entries.
    /// </summary>
    private string GetOrderDetailsJSONString()
    {
        StringBuilder strOrderDetailJSON = new StringBuilder();
        TransactionDetails objTranDetails;

        if (dicTrans[(int)ParamIndex.TransMode] == ((int)TransactionMode.EDIT).ToString()
            || dicTrans[(int)ParamIndex.TransMode] == ((int)TransactionMode.CXL).ToString())
        {
            // TRIGGER orders are loaded with the order type and trigger type as extra constructor
            // arguments; every other order type uses the three-argument form.
            if (dicTrans[(int)ParamIndex.OrderType] == "TRIGGER")
                objTranDetails = new TransactionDetails(dicTrans[(int)ParamIndex.SeqNo],
                    dicTrans[(int)ParamIndex.TransType], SessionManager.GetLoggedinUser.UserInfo.MFConString,
                    dicTrans[(int)ParamIndex.OrderType], dicTrans[(int)ParamIndex.TriggerType]);
            else
                objTranDetails = new TransactionDetails(dicTrans[(int)ParamIndex.SeqNo],
                    dicTrans[(int)ParamIndex.TransType], SessionManager.GetLoggedinUser.UserInfo.MFConString);

            strOrderDetailJSON.Append("OrdDetails:");
            strOrderDetailJSON.Append("{");
            dicTrans[(int)ParamIndex.Remarks] = objTranDetails.Remarks.Trim();
            dicTrans[(int)ParamIndex.LastUpdateTime] = objTranDetails.LastUpdateTime.Trim();
            strOrderDetailJSON.Append("\"Remarks\": \"" + objTranDetails.Remarks.Trim() + "\",");
            strOrderDetailJSON.Append("\"OrdTime\": \"" + objTranDetails.LastUpdateTime.Trim() + "\",");
            strOrderDetailJSON.Append("\"FolioNo\": \"" + objTranDetails.FolioNo.Trim() + "\",");
            if (dicTrans[(int)ParamIndex.TransType] == "STP" || dicTrans[(int)ParamIndex.TransType] == "Switch")
            {
                // Overwriting SchemeCode makes the GetUserAMCDetails business call that follows
                // look up the stored order's scheme rather than the one the client sent.
                dicTrans[(int)ParamIndex.SchemeCode] = objTranDetails.SchemeCode.Trim();
                strOrderDetailJSON.Append("\"SchCode\": \"" + objTranDetails.SchemeCode.Trim() + "\",");
            }
            // For "R" and "Switch", AmountOrUnit shows Units when the stored redeem option equals
            // the Unit_Withdrawal value as text, and Amount otherwise. All other types send a
            // single space as RdmOpt, together with the Amount.
            if (dicTrans[(int)ParamIndex.TransType] == "R" || dicTrans[(int)ParamIndex.TransType] == "Switch")
            {
                strOrderDetailJSON.Append("\"RdmOpt\": \"" + objTranDetails.RedeemOption.Trim() + "\",");
                if (objTranDetails.RedeemOption == ((int)RedeemAllocationType.Unit_Withdrawal).ToString())
                {
                    strOrderDetailJSON.Append("\"AmountOrUnit\": \"" + objTranDetails.Units + "\",");
                }
                else
                {
                    strOrderDetailJSON.Append("\"AmountOrUnit\": \"" + objTranDetails.Amount + "\",");
                }
            }
            else
            {
                strOrderDetailJSON.Append("\"RdmOpt\": \"" + ' ' + "\",");
                strOrderDetailJSON.Append("\"AmountOrUnit\": \"" + objTranDetails.Amount + "\",");
            }
            // StartDate is sent only when one is stored, and only as an unpadded day of month: a
            // date normalised to the 5th yields "5", unlike the two-digit "dd" used for SIP
            // defaults. Convert.ToDateTime parses the normalised text with the current culture.
            if (objTranDetails.StartingDate.Trim().Length > 0)
            {
                DateTime datStartDate = Convert.ToDateTime(MFCommonMethods.ConvertToNormalDate(objTranDetails.StartingDate.Trim()));
                strOrderDetailJSON.Append("\"StartDate\": \"" + datStartDate.Day + "\",");
            }
            strOrderDetailJSON.Append("\"Freq\": \"" + objTranDetails.Frequency.Trim() + "\",");
            strOrderDetailJSON.Append("\"NofoInst\": \"" + objTranDetails.EnrolmentPeriod + "\",");
            strOrderDetailJSON.Append("\"InSchemeCode\": \"" + objTranDetails.InSchemeCode.Trim() + "\",");

            strOrderDetailJSON.Append("\"sysOpt\": \"" + objTranDetails.Option.Trim() + "\",");

            strOrderDetailJSON.Append("\"TriggerVal\": \"" + objTranDetails.NAVIndex + "\",");

            strOrderDetailJSON.Append("\"UserId\": \"" + objTranDetails.UserId + "\",");
            strOrderDetailJSON.Append("\"GroupID\": \"" + objTranDetails.GroupId + "\",");
            strOrderDetailJSON.Append("\"FolioNo\": \"" + objTranDetails.FolioNo + "\",");
            strOrderDetailJSON.Append("\"ExchCode\": \"" + objTranDetails.ExchCode + "\",");
            strOrderDetailJSON.Append("\"IndexToken\": \"" + objTranDetails.IndexToken + "\",");
            strOrderDetailJSON.Append("\"TriggerType\": \"" + objTranDetails.TriggerType + "\",");
            strOrderDetailJSON.Append("\"InTransNo\": \"" + objTranDetails.InTransactionSeqNo.Trim() + "\",");
            strOrderDetailJSON.Append("\"AutoFund\": \"" + objTranDetails.AutoFundAllocation + "\",");
            strOrderDetailJSON.Append("\"EUINCode\": \"" + objTranDetails.EUINCode + "\",");
            strOrderDetailJSON.Append("\"EUINDeclaration\": \"" + objTranDetails.EUINDeclaration + "\"");

            strOrderDetailJSON.Append("}");
        }

        return strOrderDetailJSON.ToString();
    }

    /// <summary>
    /// Lists the mandate type, id and balance amount of each row as MandateDets. Both detail
    /// handlers take the source table from position 15.
    /// </summary>
    private string GetMandateDetailsForUserJSONString(DataTable dtMandate)
    {
        StringBuilder strMandateJSON = new StringBuilder();

        strMandateJSON.Append("MandateDets:");

        strMandateJSON.Append("[");

        for (int i = 0; i < dtMandate.Rows.Count; i++)
        {
            if (i > 0)
            {
                strMandateJSON.Append(",");
            }
            strMandateJSON.Append("{");
            strMandateJSON.Append("\"MandTyp\": \"" + dtMandate.Rows[i]["sMandateType"].ToString() + "\",");
            strMandateJSON.Append("\"MandId\": \"" + dtMandate.Rows[i]["sMandateId"].ToString() + "\",");
            strMandateJSON.Append("\"BalAmt\": \"" + dtMandate.Rows[i]["nBalAmount"].ToString() + "\"");

            strMandateJSON.Append("}");
        }

        strMandateJSON.Append("]");

        return strMandateJSON.ToString();
    }

    /// <summary>
    /// Get Details on Blur of AMC Code
    /// </summary>
    /// <returns>Folio NUmber List, Schemes, Plan, Exchange, Cart</returns>
    private string GetUserAMCDetails()
    {
        // A fuller variant of OnGetDetailsClick. It adds scheme details, order details for edit or
        // cancel, the bank list and brokerage, but performs no client validation and returns no
        // GroupId. Order details are built before the business call because
        // GetOrderDetailsJSONString may replace the SchemeCode entry that the call reads.
        bool blnValidRoute = true;
        string strMsg = string.Empty;
        string sFolioNoListJSON = string.Empty;
        string strSchemeDetails = string.Empty;
        string strOrderDetailsJSON = string.Empty;

        SetRetailsUserId();

        strOrderDetailsJSON = GetOrderDetailsJSONString();

        // Retrieve the Investor Details and the Scheme Details
        GenericResponse response = FT.MutualFundBL.MFManager.GetUserAMCDetails(dicTrans[(int)ParamIndex.UserId],
            dicTrans[(int)ParamIndex.GroupId], Convert.ToInt32(dicTrans[(int)ParamIndex.ExchangeId]),
            dicTrans[(int)ParamIndex.SchemeCode], dicTrans[(int)ParamIndex.AMCCode],
            dicTrans[(int)ParamIndex.FolioNo], dicTrans[(int)ParamIndex.AllocationMode],
            "Y", dicTrans[(int)ParamIndex.TransType], dicTrans[(int)ParamIndex.SeqNo],
            SessionManager.GetLoggedinUser.UserInfo.MFConString);

        // A failed status sets ErrorFlag 0 and a fixed message, yet the method carries on. Later
        // reads of the dataset may then throw, and ProcessRequest replaces the whole reply with
        // its error body.
        if (!response.ResponseStatus)
        {
            blnValidRoute = false;
            strMsg = "An error occured";
        }

        // The folio and scheme sections come from the same response, with the scheme master,
        // transaction settings and in-scheme tables addressed through TradeTableIndex.
        if (response.ResponseStatus && response.ResponseDataset.Tables.Count > 0)
        {
            sFolioNoListJSON = GetFolioListJSONString(response.ResponseDataset.Tables[(int)TradeTableIndex.UserFolioAllocationList]);
            strSchemeDetails = this.GetSchemeDetailsJSONString(response.ResponseDataset.Tables[(int)TradeTableIndex.MFSchemeMaster],
                response.ResponseDataset.Tables[(int)TradeTableIndex.SchemeTransactionSettings]
                , response.ResponseDataset.Tables[(int)TradeTableIndex.InSchemeList]);
        }
        string sDefaultDP = string.Empty;
        if (response.ResponseDataset.Tables[(int)TradeTableIndex.DefaultDP] != null && response.ResponseDataset.Tables[(int)TradeTableIndex.DefaultDP].Rows.Count > 0)
        {
            sDefaultDP = response.ResponseDataset.Tables[(int)TradeTableIndex.DefaultDP].Rows[0]["DefaultDP"].ToString();
        }
        //Checking ODIN USER AVAILABLE NOT
        GenericResponse response1 = FT.MutualFundBL.MFManager.CheckODINUser(dicTrans[(int)ParamIndex.UserId], dicTrans[(int)ParamIndex.GroupId], SessionManager.GetLoggedinUser.UserInfo.MFConString);
        int iODIN;
        // Same rule as in OnGetDetailsClick, folded into one condition: 1 only when the first
        // row's bODINUser equals "TRUE" ignoring case, otherwise 0.
        if (response1.ResponseDataset.Tables[0].Rows.Count > 0 && response1.ResponseDataset.Tables[0].Rows[0]["bODINUser"].ToString().ToUpper() == "TRUE")
        {
            iODIN = 1;
        }
        else
        {
            iODIN = 0;
        }
        //Over Checking ODIN USER AVAILABLE NOT

        // To Get the Exchange JSON for the Investor
        string sExchangeListJSON = "";
        string sExchPlanList = "";
        string strEUINExchList = "";
        string strBankList = "";
        string strBrokerage = "";
        string strMandateDets = "";

        // Same exchange rule as OnGetDetailsClick: having no exchange rows invalidates any route
        // except RTA, and its message replaces an earlier failure message.
        if (response.ResponseDataset.Tables.Count > 8)
        {
            DataTable dtUserExchange = response.ResponseDataset.Tables[(int)TradeTableIndex.UserExchanges];
            DataTable dtPlanDetails = response.ResponseDataset.Tables[(int)TradeTableIndex.ExchAndPlanDetails];

            if (dtUserExchange.Rows.Count > 0)
            {
                sExchangeListJSON = GetExchangeDetailsForUserJSONString(dtUserExchange);
            }
            else if (Convert.ToInt32(dicTrans[(int)ParamIndex.ExchangeId]) != (int)Exchange.RTA)
            {
                blnValidRoute = false;
                strMsg = "Transaction in BSE/NSE Exchange is not allowed to user";
            }

            if (dtPlanDetails.Rows.Count > 0)
            {
                sExchPlanList = GetExchangePlanDetailsForUserJSONString(dtPlanDetails);
            }
        }

        if (response.ResponseDataset.Tables.Count > (int)TradeTableIndex.EUINExchangeList && response.ResponseDataset.Tables[(int)TradeTableIndex.EUINExchangeList].Rows.Count > 0)
        {
            strEUINExchList = GetEUINDetailsForUserJSONString(response.ResponseDataset.Tables[(int)TradeTableIndex.EUINExchangeList]);
        }

        // The bank and brokerage sections each need their table index to exist and to hold rows;
        // otherwise they are left out.
        if (response.ResponseDataset.Tables.Count > (int)TradeTableIndex.UserBankInfoList && response.ResponseDataset.Tables[(int)TradeTableIndex.UserBankInfoList].Rows.Count > 0)
        {
            strBankList = GetBankDetailsForUserJSONString(response.ResponseDataset.Tables[(int)TradeTableIndex.UserBankInfoList]);
        }

        if (response.ResponseDataset.Tables.Count > (int)TradeTableIndex.UserBrokerageInfo && response.ResponseDataset.Tables[(int)TradeTableIndex.UserBrokerageInfo].Rows.Count > 0)
        {
            strBrokerage = GetBrokerageForUserJSONString(response.ResponseDataset.Tables[(int)TradeTableIndex.UserBrokerageInfo]);
        }

        // Uses the GroupId entry from dicTrans, which SetRetailsUserId may have replaced for
        // non-admin users. No group lookup happens here, so an empty group from an admin request
        // stays empty.
        User objUser = new User(dicTrans[(int)ParamIndex.UserId], dicTrans[(int)ParamIndex.GroupId]);
        string ClientName = objUser.FirstName.Trim() + " " + objUser.LastName.Trim();
        string transMode = response.ResponseDataset.Tables[(int)TradeTableIndex.MFSchemeMaster].Rows[0]["sTransactionMode"].ToString();
        // verify whether the Route is valid for the BSE Trans Mode
        bool blnIsBSEPhysical = true;
        string strBSEMode = string.Empty;

        if (dicTrans[(int)ParamIndex.ExchangeId] == Convert.ToString((int)Exchange.BSEStAR))
        {
            strBSEMode = MFCommonMethods.GetBSETransMode(transMode, objUser.BSETransactionMode);
            if (strBSEMode == "P" || strBSEMode == "DP")
            {
                blnIsBSEPhysical = MFCommonMethods.ValidateBSEPhysicalTransType(dicTrans[(int)ParamIndex.TransType]);
                if ((!blnIsBSEPhysical) && strBSEMode == "DP")
                {
                    strBSEMode = "D";
                    blnIsBSEPhysical = true;
                }
            }
        }
        // The mandate, gateway and UCC values follow the same rules as in OnGetDetailsClick.
        // Mandates come from table 15; the gateway status comes from table 14 row 0, and only when
        // online mode is "ON".
        if (response.ResponseDataset.Tables.Count >= 16 && response.ResponseDataset.Tables[15].Rows.Count > 0)
        {
            strMandateDets = GetMandateDetailsForUserJSONString(response.ResponseDataset.Tables[15]);
        }
        int iGatewayStatus = -1;
        int iBSEUCC = (int)objUser.BSEUCCMode;
        if (MFConfigManager.MF_BSE_STARMF_ONLINE_MODE == "ON")
        {
            iGatewayStatus = Convert.ToInt32(response.ResponseDataset.Tables[14].Rows[0]["nGatewayStatus"]);
        }
        // To Prepare the Response String
        StringBuilder strJSon = new StringBuilder();
        // Unlike OnGetDetailsClick, the fixed part has no GroupId. The optional sections follow in
        // the order folio, scheme, order, exchange, plan, EUIN, bank, brokerage, mandate, each
        // only when non-empty.
        strJSon.Append("{");
        strJSon.Append("\"ErrorFlag\": \"" + Convert.ToInt16(blnValidRoute) + "\",");
        strJSon.Append("\"MsgList\": \"" + strMsg + "\",");
        strJSon.Append("\"DefaultDP\": \"" + sDefaultDP + "\",");
        strJSon.Append("\"IsODINUser\": \"" + iODIN + "\",");
        strJSon.Append("\"ClientName\": \"" + ClientName + "\",");
        strJSon.Append("\"bBSEPhysicalTransMode\": \"" + Convert.ToInt32(blnIsBSEPhysical) + "\",");
        strJSon.Append("\"nBSETransMode\": \"" + strBSEMode + "\",");
        strJSon.Append("\"nGatewayStatus\": \"" + iGatewayStatus + "\",");
        strJSon.Append("\"nBSEUCC\": \"" + iBSEUCC + "\"");
        if (sFolioNoListJSON.Length > 0)
        {
            strJSon.Append("," + sFolioNoListJSON);
        }
        if (strSchemeDetails.Length > 0)
        {
            strJSon.Append("," + strSchemeDetails);
        }
        if (strOrderDetailsJSON.Length > 0)
        {
            strJSon.Append("," + strOrderDetailsJSON);
        }
        if (sExchangeListJSON.Length > 0)
        {
            strJSon.Append("," + sExchangeListJSON);
        }
        if (sExchPlanList.Length > 0)
        {
            strJSon.Append("," + sExchPlanList);
        }
        if (strEUINExchList.Length > 0)
        {
            strJSon.Append("," + strEUINExchList);
        }
        if (strBankList.Length > 0)
        {
            strJSon.Append("," + strBankList);
        }
        if (strBrokerage.Length > 0)
        {
            strJSon.Append("," + strBrokerage);
        }
        if (strMandateDets.Length > 0)
        {
            strJSon.Append("," + strMandateDets);
        }
        strJSon.Append("}");

        return strJSon.ToString();
    }

    /// <summary>
    /// To set the Retial UserId
    /// </summary>
    private void SetRetailsUserId()
    {
        // To get User Id & to Verify entered UserId/Folio No is valid

        // Retail User - need not pass the UserId
        if (!GenericConfigManager.IsAdminUser)
        {
            // For non-admin sessions, the client's UserId and GroupId are replaced by the
            // logged-in user's, so the values sent in param are never used for such sessions.
            // Admin requests keep the submitted values. The indexer assignment adds either key
            // when the request omitted it.
            dicTrans[(int)ParamIndex.UserId] = SessionManager.GetLoggedinUser.UserId;
            dicTrans[(int)ParamIndex.GroupId] = SessionManager.GetLoggedinUser.GroupId;
        }
    }

    #region Place Order
    /// <summary>
    /// Places an order. Admins first have their UserId and GroupId pair validated and the product
    /// checked; non-admins take the session group. SubmitToBL runs only while the route is still
    /// valid. The reply carries ErrorFlag, the formatted business messages or the validation
    /// message, and the resolved GroupId.
    /// </summary>
    private string OnSubmitClick()
    {
        string sGroupId = string.Empty;
        bool blnValidRoute = true;
        string strMsg = string.Empty;

        SetRetailsUserId();

        // To Verify the AdminUser
        if (GenericConfigManager.IsAdminUser)
        {
            //variable for 248132//
            Page page = new Page();
            // Admins are checked here with ValidateClientId, while OnGetDetailsClick uses
            // ValidateClientIdInactive. An empty group is again filled from the control and
            // written back, so SubmitToBL sends it.
            UserControls_ClientIdUC ucUserControls = ((UserControls_ClientIdUC)page.LoadControl("~/UserControls/ClientIdSearchUC.ascx"));
            sGroupId = dicTrans[(int)ParamIndex.GroupId];
            // To Validate the UserId + GroupId Combination
            if (!ucUserControls.ValidateClientId(dicTrans[(int)ParamIndex.UserId], dicTrans[(int)ParamIndex.GroupId]))
            {
                blnValidRoute = false;
                strMsg = MsgManager.GetMsgCodeValue("WA287");
            }
            else
            {
                if (sGroupId.Length == 0)
                {
                    // retrieve the Group Id
                    sGroupId = ucUserControls.UserGroupId;
                    dicTrans[(int)ParamIndex.GroupId] = sGroupId;
                }
                if (!ucUserControls.ValidateProductAllowed(dicTrans[(int)ParamIndex.UserId], sGroupId, (int)ProductType.MutualFunds))
                {
                    blnValidRoute = false;
                    strMsg = MsgManager.GetMsgCodeValue("WA291");
                }
            }
            //End variable for 248132//
        }
        else
        {
            sGroupId = SessionManager.GetLoggedinUser.GroupId;
        }

        TransactionDetails objTransactionDetails;
        GenericResponse objResponse;
        if (blnValidRoute)
        {
            // The transaction details from SubmitToBL are not used further here; the reply depends
            // only on the response messages and status. strMsg is replaced even when the message
            // list is empty.
            objResponse = SubmitToBL(out objTransactionDetails);
            strMsg = PrepareDisplayMessage(objResponse.Messages);
            blnValidRoute = objResponse.ResponseStatus;
        }

        StringBuilder strJSon = new StringBuilder();
        strJSon.Append("{");
        strJSon.Append("\"ErrorFlag\": \"" + Convert.ToInt16(blnValidRoute) + "\",");
        strJSon.Append("\"MsgList\": \"" + strMsg + "\",");
        strJSon.Append("\"GroupId\": \"" + sGroupId + "\"");

        strJSon.Append("}");

        return strJSon.ToString();
    }

    /// <summary>
    /// Confirms an order by calling SubmitToBL directly, with no client validation step; for
    /// non-admin sessions the identity still comes from SetRetailsUserId. The reply adds
    /// sPGExchURL, which stays empty unless the conditions below hold.
    /// </summary>
    private string OnConfirmClick()
    {
        bool blnValidRoute = true;
        string strMsg = string.Empty;
        SetRetailsUserId();
        string strBSEPaymentURL = string.Empty;  //BSE-ECOM
        TransactionDetails objTransactionDetails;
        GenericResponse objResponse = SubmitToBL(out objTransactionDetails);
        strMsg = PrepareDisplayMessage(objResponse.Messages);
        blnValidRoute = objResponse.ResponseStatus;

        //BSE-ECOM-S
        if (!string.IsNullOrEmpty(objResponse.ResponseString)
            && objTransactionDetails.BSEUCCMode == "MFD" && !GenericConfigManager.IsAdminUser)
        {
            // The payment URL is passed on only when the business call returned a non-empty
            // ResponseString, the BSEUCCMode sent in param is "MFD", and the session is not an
            // admin.
            strBSEPaymentURL = objResponse.ResponseString.Trim();
        }
        //BSE-ECOM-E

        if (blnValidRoute)
        {
            //Session Commit the order for App of Apps
            Session["MFTransactionObj"] = null;
            // On success the session slot is cleared first, so afterwards it holds a transaction
            // object only when IsRTADirectTransferModePurAndSIP is true for this order. On failure
            // the previous value is left as it was.
            if (objTransactionDetails.IsRTADirectTransferModePurAndSIP)
            {
                Session["MFTransactionObj"] = objTransactionDetails;
            }
        }

        StringBuilder strJSon = new StringBuilder();
        strJSon.Append("{");
        strJSon.Append("\"ErrorFlag\": \"" + Convert.ToInt16(blnValidRoute) + "\",");
        strJSon.Append("\"sPGExchURL\": \"" + strBSEPaymentURL + "\",");  //BSE-ECOM
        strJSon.Append("\"MsgList\": \"" + strMsg + "\"");
        strJSon.Append("}");

        return strJSon.ToString();
    }
    #endregion Place Order

    /// <summary>
    /// Prepare the Display Message as in Details page
    /// </summary>
    /// <param name="lstMessages"></param>
    /// <returns></returns>
    private string PrepareDisplayMessage(List<string> lstMessages)
    {
        // Prefixes every message with "<br/><li>" and joins them with no other separator: ["A",
        // "B"] gives "<br/><li>A<br/><li>B", and an empty list gives an empty string. The result
        // is placed into MsgList as is.
        StringBuilder strMessage = new StringBuilder();
        foreach (string msg in lstMessages)
        {
            strMessage.Append("<br/><li>");
            strMessage.Append(msg);
        }
        return strMessage.ToString();
    }

    /// <summary>
    /// To Submit the Buy/Cancel Buy order
    /// </summary>
    /// <returns></returns>
    private GenericResponse SubmitToBL(out TransactionDetails objTransactionDetails)
    {
        // Maps dicTrans entries onto a new TransactionDetails, normalising amounts, dates and
        // transaction types. It then submits the object through MFManager.SubmitTransaction and
        // hands it back through the out parameter. Entries such as OEUI, Remarks, TransMode,
        // OrderType, TriggerType, EUIN, bank, BSEUCCMode and MandateId are read unconditionally,
        // so each must be present in param; otherwise a KeyNotFoundException ends in the error
        // body.
        GenericResponse objResponse = new GenericResponse();
        objTransactionDetails = new TransactionDetails();
        string sAdminUniqueId = string.Empty;

        if (GenericConfigManager.IsAdminUser)
        {
            // Only admin sessions record their unique id; for retail users AdminWAUserId is the
            // empty string.
            sAdminUniqueId = SessionManager.GetLoggedinUser.UserUniqueId;
        }

        objTransactionDetails.OEUIMode = dicTrans[(int)ParamIndex.OEUI];
        objTransactionDetails.UserId = dicTrans[(int)ParamIndex.UserId];
        objTransactionDetails.GroupId = dicTrans[(int)ParamIndex.GroupId];
        objTransactionDetails.AdminWAUserId = sAdminUniqueId.Trim();
        objTransactionDetails.ClientIPAddress = Utility.GetClientIpAddress(this.Page);
        objTransactionDetails.ServerIPAddress = Utility.GetWebServerIPAddress();
        objTransactionDetails.AllocationMode = dicTrans[(int)ParamIndex.AllocationMode];
        objTransactionDetails.FolioNo = dicTrans[(int)ParamIndex.FolioNo];
        // The exchange code is parsed once and reused by the redemption and BSE SIP rules below; a
        // non-numeric value throws.
        Int32 exchangeCode = Convert.ToInt32(dicTrans[(int)ParamIndex.ExchangeId]);
        objTransactionDetails.ExchangeCode = exchangeCode;
        objTransactionDetails.SchemeCode = dicTrans[(int)ParamIndex.SchemeCode];
        objTransactionDetails.AMCCode = dicTrans[(int)ParamIndex.AMCCode].ToUpper();
        objTransactionDetails.TransactionType = dicTrans[(int)ParamIndex.TransType];
        objTransactionDetails.Remarks = dicTrans[(int)ParamIndex.Remarks];
        objTransactionDetails.TransactionMode = dicTrans[(int)ParamIndex.TransMode];
        if (objTransactionDetails.TransactionType == AllocationType.Redemption || objTransactionDetails.TransactionType == AllocationType.Switch)
        {
            double Units = 0;
            double Amount = 0;
            // For redemption and switch, the Amount entry is read as either money or units. On
            // RTA, Close_Account sets CloseAccount "Y" and leaves both at 0; Amount_Withdrawal
            // rounds to 2 decimals; any other option rounds units to 4 decimals. Other exchanges
            // always treat the entry as units. Example: "1234.56789" becomes Amount 1234.57 or
            // Units 1234.5679. Math.Round rounds halves to even here, so 0.125 to 2 places gives
            // 0.12.
            if (exchangeCode == (int)Exchange.RTA)
            {
                if (dicTrans[(int)ParamIndex.RedOption] == ((int)RedeemAllocationType.Close_Account).ToString())
                {
                    objTransactionDetails.CloseAccount = "Y";
                }
                else if (dicTrans[(int)ParamIndex.RedOption] == ((int)RedeemAllocationType.Amount_Withdrawal).ToString())
                {
                    Amount = Math.Round(Convert.ToDouble(dicTrans[(int)ParamIndex.Amount]), 2);
                }
                else
                {
                    Units = Math.Round(Convert.ToDouble(dicTrans[(int)ParamIndex.Amount]), 4);
                }
            }
            else
            {
                Units = Math.Round(Convert.ToDouble(dicTrans[(int)ParamIndex.Amount]), 4);
            }
            objTransactionDetails.RedeemOption = dicTrans[(int)ParamIndex.RedOption];
            // RedOption feeds both RedeemOption and SwitchOption, so one value serves either
            // transaction type.
            objTransactionDetails.SwitchOption = dicTrans[(int)ParamIndex.RedOption];
            objTransactionDetails.Units = Units;
            objTransactionDetails.Amount = Amount;
        }
        else
        {
            // Every other type takes Amount unrounded; the systematic branch below sets it again
            // from the same entry.
            objTransactionDetails.Amount = Convert.ToDouble(dicTrans[(int)ParamIndex.Amount]);
        }
        // To Retrieve the Trans Seq No for the Edit/Cancel Trans
        if (objTransactionDetails.TransactionMode == ((int)TransactionMode.EDIT).ToString())
        {
            // Only EDIT mode carries sequence numbers and the last update time, and the same SeqNo
            // serves as both the transaction and the base sequence number. Because dicTrans is
            // rebuilt per request, LastUpdateTime must come from param, not from an earlier
            // GetOrderDetailsJSONString call. CXL mode sets none of these.
            objTransactionDetails.TransactionSeqNo = dicTrans[(int)ParamIndex.SeqNo];
            // Base Seq No
            objTransactionDetails.BaseTransactionSeqNo = dicTrans[(int)ParamIndex.SeqNo];
            objTransactionDetails.LastUpdateTime = dicTrans[(int)ParamIndex.LastUpdateTime].Trim();

            // To retrieve IN Transaction sequence number to till RTA
            if (objTransactionDetails.TransactionType == "STP" || objTransactionDetails.TransactionType == "Switch")
            {
                // The in-leg sequence number is needed only for the two-leg STP and Switch types,
                // matched as literal strings before they are renamed further down.
                objTransactionDetails.InTransactionSeqNo = dicTrans[(int)ParamIndex.InTransNo];
            }
        }

        if (objTransactionDetails.TransactionType == AllocationType.SIP || objTransactionDetails.TransactionType == AllocationType.STP
            || objTransactionDetails.TransactionType == "SWP")
        {
            // RemainingDues is one less than the enrolment period: 12 instalments give 11
            // remaining.
            objTransactionDetails.Amount = Convert.ToDouble(dicTrans[(int)ParamIndex.Amount]);
            objTransactionDetails.Frequency = dicTrans[(int)ParamIndex.Frequency];
            objTransactionDetails.EnrolmentPeriod = Convert.ToInt32(dicTrans[(int)ParamIndex.PeriodOfEnrolment]);
            objTransactionDetails.RemainingDues = objTransactionDetails.EnrolmentPeriod - 1;

            int sipDate = Convert.ToInt32(dicTrans[(int)ParamIndex.StartDate]);
            DateTime systemdate = DateTime.Today;
            DateTime start;
            // The start day rolls to next month only when it has already passed this month; an
            // equal day uses today. Example: on the 20th, StartDate 5 gives the 5th of next month
            // (January of next year in December), while StartDate 25 gives the 25th of this month.
            // A day the target month lacks, such as 31 in a 30-day month, makes the DateTime
            // constructor throw.
            if (sipDate < systemdate.Day)
            {
                if (systemdate.Month == 12)
                {
                    start = new DateTime(systemdate.Year + 1, 1, sipDate);
                }
                else
                {
                    start = new DateTime(systemdate.Year, systemdate.Month + 1, sipDate);
                }
            }
            else
            {
                start = new DateTime(systemdate.Year, systemdate.Month, sipDate);
            }

            // Stored as text in dd-MM-yyyy form.
            objTransactionDetails.StartingDate = start.ToString("dd-MM-yyyy");
        }

        // To Set the Exact Order Type in case of SIP
        if (objTransactionDetails.TransactionType == AllocationType.SIP)
        {
            objTransactionDetails.SIPInitialOrder = true;
        }

        if (objTransactionDetails.TransactionType == AllocationType.SWP || objTransactionDetails.TransactionType == AllocationType.STP)
        {
            // Option is read while the type is still SWP or STP; after the STP rename just below,
            // this check would no longer match.
            objTransactionDetails.Option = dicTrans[(int)ParamIndex.Option];
        }

        if (objTransactionDetails.TransactionType == AllocationType.STP)
        {
            // STP and Switch are split into out and in legs. The main type becomes the out type,
            // while InSchemeCode and the in type describe the receiving scheme. After these
            // renames the checks below see STPOut or SwitchOut, not STP or Switch.
            objTransactionDetails.TransactionType = AllocationType.STPOut;
            objTransactionDetails.InSchemeCode = dicTrans[(int)ParamIndex.InSchemeCode];
            objTransactionDetails.InTransactionType = AllocationType.STPIn;
        }

        if (objTransactionDetails.TransactionType == AllocationType.Switch)
        {
            objTransactionDetails.TransactionType = AllocationType.SwitchOut;
            objTransactionDetails.InSchemeCode = dicTrans[(int)ParamIndex.InSchemeCode];
            objTransactionDetails.InTransactionType = AllocationType.SwitchIn;
        }

        // Parameter to Specify the Sytstem Order Type
        objTransactionDetails.OrderType = dicTrans[(int)ParamIndex.OrderType];
        // Parameter to Specify the Index/NAV Advance-Delay order
        objTransactionDetails.TriggerType = dicTrans[(int)ParamIndex.TriggerType];
        // AutoFundAllocation is parsed only for purchase and SIP, so other types need not send it.
        if (objTransactionDetails.TransactionType == AllocationType.Purchase || objTransactionDetails.TransactionType == AllocationType.SIP)
            objTransactionDetails.AutoFundAllocation = Convert.ToInt32(dicTrans[(int)ParamIndex.AutoFundAlloc]);

        // To Retrieve the Index/NAV value for Triggered order processing
        if (objTransactionDetails.TriggerType == "INDEX")
        {
            // INDEX triggers take the exchange code from key 23 and the token from the Token
            // entry, the same keys the index lookups read.
            objTransactionDetails.ExchCode = Convert.ToInt32(dicTrans[23]);
            objTransactionDetails.IndexToken = Convert.ToInt32(dicTrans[(int)ParamIndex.Token]);
        }
        // To Retrieve the Index/NAV value for Triggered order processing
        if (objTransactionDetails.OrderType == "TRIGGER" && dicTrans[(int)ParamIndex.Trigger] != "")
        {
            // The Trigger entry is read only for TRIGGER orders, and parsed only when it is
            // non-empty; otherwise NAVIndex keeps its default.
            objTransactionDetails.NAVIndex = Convert.ToDouble(dicTrans[(int)ParamIndex.Trigger]);
        }

        objTransactionDetails.EUINCode = dicTrans[(int)ParamIndex.EUINCode];
        objTransactionDetails.EUINDeclaration = dicTrans[(int)ParamIndex.EUINDeclaration];
        objTransactionDetails.BankId = dicTrans[(int)ParamIndex.BankId];
        objTransactionDetails.BankAccountNo = dicTrans[(int)ParamIndex.BankAccountNo];
        objTransactionDetails.BSEUCCMode = dicTrans[(int)ParamIndex.BSEUCCMode];
        objTransactionDetails.MandateId = dicTrans[(int)ParamIndex.MandateId];

        if (objTransactionDetails.TransactionType == AllocationType.SIP 
            && exchangeCode == (int)Exchange.BSEStAR)
        {
            // SIPs on BSEStAR get a sub-type chosen by the TransactionType entry, which is a
            // different key from TransType: "I" gives "ISIP", anything else "XSIP".
            // SIPFirstOrderToday must be "true" or "false" in any case; "1" or "0" makes
            // Convert.ToBoolean throw.
            objTransactionDetails.SubTransactionType = dicTrans[(int)ParamIndex.TransactionType] =="I"?"ISIP":"XSIP";
            objTransactionDetails.MandateBalAmount = Convert.ToDouble(dicTrans[(int)ParamIndex.MandateBalAmount]);
            objTransactionDetails.SIPFirstOrderToday = Convert.ToBoolean(dicTrans[(int)ParamIndex.SIPFirstOrderToday]);
        }

        // XPLAZA_STATUS from configuration is passed along with the details. Afterwards, the
        // response's ResponseCode is replaced with the MFTransactionID read from the details
        // object after the call.
        objResponse = MFManager.SubmitTransaction(objTransactionDetails, ConfigManager.XPLAZA_STATUS);
        objResponse.ResponseCode=objTransactionDetails.MFTransactionID;
        return objResponse;
    }

}
