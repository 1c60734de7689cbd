/*
 * Runs the order flow in one session: submit checks and sums up an order, confirm places it and
 * answers its number, and a later read shows it back. Purchase and Site.Order supply the shared
 * fields.
 */
using Xunit;

namespace FT.Tests
{
    public class OrderTests
    {
        private readonly Site site = new Site("C1001", "G1");

        private const string Purchase = "4=1|40=204040|5=P|9=0|6=";

        [Fact]
        public void SubmitChecksAValidPurchaseAndSumsItUp()
        {
            // The summary shows the code P, the amount 6000 with two decimals as 6000.00, and the
            // scheme name.
            Assert.Equal("{\"ErrorFlag\": \"1\",\"MsgList\": \"<br/><li>P of 6000.00 in Alpha Equity Fund - Growth\",\"GroupId\": \"G1\"}",
                site.Call("1=4|15=S|16=6000|" + Purchase + "|" + Site.Order));
        }

        [Fact]
        public void ConfirmPlacesThePurchaseAndAMCDetailsShowItBack()
        {
            string orderNo = site.Place("16=6000|" + Purchase);
            Assert.NotEqual("", orderNo);

            string answer = site.Call("1=3|2=|3=|39=MF01|7=P|10=NORMAL|11=|8=" + orderNo + "|" + Purchase.Replace("9=0", "9=1"));
            Assert.Contains("OrdDetails:{\"Remarks\": \"test\",", answer);
            Assert.Contains("\"AmountOrUnit\": \"6000\",", answer);
        }

        [Fact]
        public void OrderChecksRefuseLowAmountsMissingUnitsAndStaleEdits()
        {
            // 600 falls below the IntAmt of 5000 that the scheme-details answer lists for 204040.
            Assert.StartsWith("{\"ErrorFlag\": \"0\",\"MsgList\": \"<br/><li>The amount is below the scheme's minimum of 5000.\"",
                site.Call("1=4|15=S|16=600|" + Purchase + "|" + Site.Order));
            // 17=2 lines up with RedeemAllocationType.Unit_Withdrawal, so 500 counts as units
            // against the 120.5 held.
            Assert.StartsWith("{\"ErrorFlag\": \"0\",\"MsgList\": \"<br/><li>The folio holds 120.5 units, fewer than the 500 asked.\"",
                site.Call("1=4|15=S|16=500|17=2|4=1|40=204040|5=R|9=0|6=F1001/1|" + Site.Order));

            string orderNo = site.Place("16=6000|" + Purchase);
            // Sends under 13 a time that does not match the placed order's, so the confirm refuses
            // the edit as stale.
            string stale = site.Call("1=5|15=C|16=7000|8=" + orderNo + "|13=2026-01-01 00:00:00.000000|" + Purchase.Replace("9=0", "9=1") + "|" + Site.Order);
            Assert.Contains("\"ErrorFlag\": \"0\"", stale);
            Assert.Contains("Order " + orderNo + " has changed since it was read", stale);
        }

        [Fact]
        public void BSEOrderOfAnMFDClientAnswersThePaymentPageOfItsNumber()
        {
            string answer = site.Call("1=5|15=C|16=6000|31=MFD|" + Purchase.Replace("4=1", "4=3") + "|" + Site.Order);

            // The back-reference \1 requires the number in the payment URL to equal the one in the
            // message.
            Assert.Matches("\"sPGExchURL\": \"http://127.0.0.1:8080/BSEPayment\\?OrderNo=(\\d+)\",\"MsgList\": \"<br/><li>Order No\\. \\1 placed", answer);
        }
    }
}
