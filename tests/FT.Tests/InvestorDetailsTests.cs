/*
 * Covers the details answers for a client: folios with holdings, exchanges, EUINs, mandates,
 * banks, brokerage and a stored order, plus refusals by client state and the group lookup on the
 * admin site. Each test edits the shared Client string with Replace.
 */
using Xunit;

namespace FT.Tests
{
    public class InvestorDetailsTests
    {
        // User, group, exchange, scheme, AMC, folio, allocation mode, transaction type, seq no.
        private const string Client = "2=|3=|4=1|40=204040|39=MF01|6=|7=P|8=";

        [Fact]
        public void GetDetailsAnswersTheClientsFoliosExchangesEUINsAndMandates()
        {
            string answer = new Site("C1001", "G1").Call("1=2|5=P|" + Client);

            // ErrorFlag 1 with an empty MsgList marks success; the refusals below carry 0 and
            // their message.
            Assert.StartsWith("{\"ErrorFlag\": \"1\",\"MsgList\": \"\",\"GroupId\": \"G1\",\"DefaultDP\": \"IN30012345678901\",\"IsODINUser\": \"1\",\"ClientName\": \"Asha Rao\"", answer);
            Assert.Contains("FolioList: [{\"Name\": \"F1001/1\",\"Units\": \"120.5\",\"HoldingsValue\": \"5437.37\"", answer);
            Assert.Contains("ExchangeDetails:[{\"ExchId\": \"1\",\"ExchName\": \"RTA\",\"PrefExch\": \"Y\"},{\"ExchId\": \"3\"", answer);
            Assert.Contains("EUINExchList:[{\"ExchId\": \"1\",\"EUINCode\": \"E123456\",\"Default\": \"1\"}", answer);
            Assert.Contains("MandateDets:[{\"MandTyp\": \"ISIP\",\"MandId\": \"MND001\",\"BalAmt\": \"25000\"}", answer);
        }

        [Fact]
        public void AMCDetailsAnswerBanksBrokerageAndTheStoredOrder()
        {
            // Replace turns the empty 8= into 8=1, so OrdDetails describes the stored order
            // numbered 1, as OrderTests reads a placed order back by its number under 8.
            string answer = new Site("C1001", "G1").Call("1=3|5=SIP|9=1|10=NORMAL|11=|" + Client.Replace("8=", "8=1"));

            Assert.Contains("BankList:[{\"sBankId\": \"BANK01\",\"sAccountNo\": \"50100012345\",\"sBankName\": \"First Bank\",\"bDefault\": \"True\"}", answer);
            Assert.Contains("Brokerage:{\"nBrokerageType\": \"1\",\"nPercentage\": \"0.5\",\"nFlatValue\": \"0\"}", answer);
            Assert.Contains("OrdDetails:{\"Remarks\": \"monthly SIP\",\"OrdTime\": \"2026-12-01 10:00:00.000000\",\"FolioNo\": \"F1001/1\",\"RdmOpt\": \" \",\"AmountOrUnit\": \"2000\",\"StartDate\": \"10\",\"Freq\": \"M\",\"NofoInst\": \"12\"", answer);
        }

        [Fact]
        public void ClientChecksRefuseInactiveClientsAndClientsWithoutTheProduct()
        {
            // The request equals the success case, so the two messages differ only because of the
            // client ids C1002 and C1003.
            Assert.StartsWith("{\"ErrorFlag\": \"0\",\"MsgList\": \"Client Id not found or inactive.\"", new Site("C1002", "G1").Call("1=2|5=P|" + Client));
            Assert.StartsWith("{\"ErrorFlag\": \"0\",\"MsgList\": \"This product is not allowed for the client.\"", new Site("C1003", "G1").Call("1=2|5=P|" + Client));
        }

        [Fact]
        public void AdminSiteFindsTheGroupOfAClientGivenWithoutOne()
        {
            // Signed in as ADMIN1 on the admin site, it sends C1001 with an empty group, and the
            // answer's GroupId G1 is the group found for that client.
            string answer = new Site("ADMIN1", "ADMIN", Site.Admin).Call("1=2|5=P|" + Client.Replace("2=|3=", "2=C1001|3="));

            Assert.StartsWith("{\"ErrorFlag\": \"1\",\"MsgList\": \"\",\"GroupId\": \"G1\"", answer);
            Assert.Contains("\"ClientName\": \"Asha Rao\"", answer);
        }

        [Fact]
        public void BSESwitchWhereBothAllowPhysicalAndDematIsDemat()
        {
            // 4=3 matches Exchange.BSEStAR; the expected D is demat, following the both-modes case
            // the test names.
            string answer = new Site("C1001", "G1").Call("1=2|5=Switch|" + Client.Replace("4=1", "4=3"));

            Assert.Contains("\"bBSEPhysicalTransMode\": \"1\",\"nBSETransMode\": \"D\"", answer);
        }
    }
}
