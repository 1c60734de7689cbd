/*
 * Checks that a request the page cannot parse gets the generic error reply and adds a line to the
 * site's error log.
 */
using System;
using System.IO;
using Xunit;

namespace FT.Tests
{
    public class ErrorReplyTests
    {
        private static string ErrorLogPath()
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            // Climbs from the build output until src holds the page, so the path fits any output
            // folder.
            while (!File.Exists(Path.Combine(folder.FullName, "src", "frmOrderEntryAJAX.aspx")))
            {
                folder = folder.Parent;
            }
            return Path.Combine(folder.FullName, "src", "App_Data", "ErrorLog.txt");
        }

        [Fact]
        public void AFailingRequestAnswersMF126AndIsLogged()
        {
            string log = ErrorLogPath();
            // Only log text past this length is checked, so earlier entries cannot satisfy the
            // assertion.
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;

            string answer = new Site("C1001", "G1").Call("1=1|4=NotANumber|40=204040|5=P");

            Assert.Equal("{\"ErrorFlag\": \"0\",\"MsgList\": \"Your request could not be processed. Please try again later.\"}", answer);
            string entry = File.ReadAllText(log).Substring((int)before);
            Assert.Contains("frmOrderEntryAjax.aspx | ProcessRequest | Input string was not in a correct format.", entry);
        }
    }
}
