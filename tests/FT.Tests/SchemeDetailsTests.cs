/*
 * Checks the scheme-details answer: NAV and limits for a purchase, the plans a scheme family
 * offers, and for STP the start dates and the in schemes offered.
 */
using Xunit;

namespace FT.Tests
{
    public class SchemeDetailsTests
    {
        private readonly Site site = new Site("C1001", "G1");

        [Fact]
        public void PurchaseAnswersSchemeLimitsPlansAndExchange()
        {
            string answer = site.Call("1=1|4=1|40=204040|5=P");

            Assert.StartsWith("{\"ErrorFlag\": \"1\"", answer);
            Assert.Contains("SchDetails:{\"NAV\": \"45.1234\",\"NAVDate\": \"11-12-2026\",\"RTACode\": \"CAMS\",\"SchName\": \"Alpha Equity Fund - Growth\"", answer);
            // IntAmt 5000 is the floor that OrderTests expects a 600 purchase to fall under.
            Assert.Contains("PurDetails: [{\"IntAmt\": \"5000\",\"IntAmtMult\": \"1\",\"AddInAmt\": \"1000\",\"AddInAmtMult\": \"1\",\"SchemeCode\": \"204040\"}]", answer);
            Assert.Contains("ExchangeDetails:[{\"ExchId\": \"1\",\"ExchName\": \"RTA\"}]", answer);
        }

        [Fact]
        public void DerivedPlanFamilyAnswersAllPlansOtherFamiliesOnlyTheAskedScheme()
        {
            string derived = site.Call("1=1|4=1|40=204040|5=P");
            // 204040 brings its sibling 204041 into its plan list, while 204050 answers only its
            // own plans and never 204051.
            Assert.Contains("\"SchemeCode\": \"204041\"", derived);

            string plain = site.Call("1=1|4=1|40=204050|5=P");
            Assert.Contains("PlanDetails:[{\"ExchId\": \"1\",\"PlanCode\": \"G\"", plain);
            Assert.DoesNotContain("204051", plain);
        }

        [Fact]
        public void STPAnswersStartDatesAndInSchemesWithoutTheOutScheme()
        {
            string answer = site.Call("1=1|4=1|40=204040|5=STP|39=MF01");

            // Dates stop at 28, so each listed day exists in every month.
            Assert.Contains("SysDetails: [{\"Freq\": \"M\",\"Dates\": \"1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20,21,22,23,24,25,26,27,28\",\"Amount\": \"1000\",\"Dues\": \"6\"}]", answer);
            Assert.Contains("InSchemeList: [{\"SchName\": \"Alpha Equity Fund - Dividend\",\"SchCode\": \"204041\"},", answer);
            // 204040 is the out scheme of this STP, so the in scheme list must leave it out.
            Assert.DoesNotContain("\"SchCode\": \"204040\"", answer);
        }

    }
}
