/*
 * Clicks the Documentation, EULA and Info menu items through answerDialogs and checks which
 * message boxes appear, with the expected file or password present and without it.
 */
using System.IO;
using SystemArchitectureAddin.Properties;
using Xunit;

namespace SystemArchitectureAddin.Tests
{
    public class DocumentTests : AddinTest
    {
        [Theory]
        [InlineData("Documentation", "SystemArchitectureExtension.pdf", "DocFileAccessError")]
        [InlineData("EULA", "Pelrelio_Software_EULA.pdf", "EULAFileAccessError")]
        public void documentIsOpenedBesideTheAssembly(string strItem, string strFileName, string strAccessError)
        {
            // The document is looked for in the directory of the assembly that holds Main, and the
            // expected error is the access-error resource followed by that path in angle brackets.
            string strFile = Path.Combine(Path.GetDirectoryName(typeof(Main).Assembly.Location), strFileName);
            string strMessage = Resources.ResourceManager.GetString(strAccessError) + "<" + strFile + ">";

            Assert.DoesNotContain(strMessage, answerDialogs(() => click(strItem)));

            // With the file moved away the click must show exactly that one message; the finally
            // block moves it back so later tests and runs still find it.
            File.Move(strFile, strFile + ".moved");
            try
            {
                Assert.Equal(new[] { strMessage }, answerDialogs(() => click(strItem)));
            }
            finally
            {
                File.Move(strFile + ".moved", strFile);
            }
        }

        [Fact]
        public void infoShowsTheUserConfigForTheRightPassword()
        {
            startTrial(0);
            // A wrong password shows no message box at all, while the right one shows one message
            // holding the user config that startTrial wrote.
            Assert.Empty(answerDialogs(() => click("Info"), "wrong"));
            Assert.Contains("<Trial Start=", Assert.Single(answerDialogs(() => click("Info"), LicenseHelper.strPermission)));
        }
    }
}
