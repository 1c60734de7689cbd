/*
 * Checks the index list per exchange and index values by token.
 */
using Xunit;

namespace FT.Tests
{
    public class IndexTests
    {
        private readonly Site site = new Site("C1001", "G1");

        [Fact]
        public void IndexListAnswersTheIndicesOfTheAskedExchangeOnly()
        {
            Assert.Equal("{IndexList: [{\"Token\": \"26000\",\"IndexName\": \"NIFTY 50\"},{\"Token\": \"26009\",\"IndexName\": \"NIFTY BANK\"}]}", site.Call("1=6|23=2"));
        }

        [Fact]
        public void IndexValueAnswersTheCurrentValueAndNothingForAnUnknownToken()
        {
            Assert.Equal("{IndexValue: [{\"Index\": \"25600.4\"}]}", site.Call("1=7|23=3|14=12"));
            // Token 26000 is listed above, yet in this call it counts as unknown and the answer is
            // an empty string, not an ErrorFlag reply.
            Assert.Equal("", site.Call("1=7|23=3|14=26000"));
        }
    }
}
