/*
 * Drives license checks the way EA does, through EA_AddInLicenseValidate,
 * EA_AddinLicenseGetDescription and menu clicks, and asserts the message boxes each shows and the
 * files left behind. Keys files and user configs are written straight into the fresh extension
 * directory each test gets from AddinTest, and LicenseHelper.initialize is called where a test
 * needs them read again.
 */
using System.Collections.Generic;
using System.IO;
using SystemArchitectureAddin.Properties;
using Xunit;

namespace SystemArchitectureAddin.Tests
{
    public class LicenseTests : AddinTest
    {
        /// <summary>
        /// Well-formed Site keys whose signature is valid base64 but was not made with the signing
        /// key, so the format check passes and only the RSA check refuses them.
        /// </summary>
        private const string strForgedKeys = "<License InfoOption=\"true\"><UserName>Mallory</UserName><LicenseType>Site</LicenseType>" +
            "<LicenseKey>SA-1-2-3-4-5</LicenseKey><Signature>c2lnbmF0dXJl</Signature></License>";

        /// <summary>
        /// Asserts the validation result inside the answered action and returns the texts of the
        /// message boxes it showed.
        /// </summary>
        private List<string> validate(string strKey, bool blnValid)
        {
            return answerDialogs(() => Assert.Equal(blnValid, objAddin.EA_AddInLicenseValidate(objProject, strKey)));
        }

        [Fact]
        public void trialKeyStartsTheTrial()
        {
            // With no user config the trial starts today, so 30 - 0 days used leaves 30; the
            // second call finds the recorded start and again gives 30, with or without braces.
            Assert.Equal(new[] { string.Format(Resources.TrialVersionRemainingDays, 30) }, validate("{SA-TRIAL}", true));
            Assert.Equal(new[] { string.Format(Resources.TrialVersionRemainingDays, 30) }, validate("SA-TRIAL", true));
        }

        [Theory]
        [InlineData(29, true, "TrialVersionExpiresToday")]
        [InlineData(30, false, "TrialVersionExpired")]
        [InlineData(-1, false, "TrialVersionExpired")]
        public void trialLastsThirtyDays(int intDaysAgo, bool blnValid, string strMessage)
        {
            // A start 29 days ago leaves 30 - 29 = 1 day, reported as expiring today; 30 days ago
            // leaves 0 and has expired; a start one day ahead counts as 0 days left, not 31.
            startTrial(intDaysAgo);
            Assert.Equal(new[] { Resources.ResourceManager.GetString(strMessage) }, validate("SA-TRIAL", blnValid));
        }

        [Fact]
        public void otherKeysAreRefusedWithoutAVerifiedKeysFile()
        {
            // The first two keys are refused with no message box; only the full SA key reaches the
            // missing-keys-file message.
            Assert.Empty(validate("XY-1-2-3-4-5", false));
            Assert.Empty(validate("SA-1-2", false));
            Assert.Equal(new[] { Resources.LicenseKeyNotFound }, validate("{SA-1-2-3-4-5}", false));

            // a keys file whose signature does not verify is not used
            Directory.CreateDirectory(strExtensionDirectory);
            // The forged file in place must not change the outcome: the key is still reported as
            // not found.
            File.WriteAllText(Path.Combine(strExtensionDirectory, "SystemArchitectureKeys.xml"), strForgedKeys);
            Assert.Equal(new[] { Resources.LicenseKeyNotFound }, validate("SA-1-2-3-4-5", false));
        }

        [Theory]
        [InlineData("{SA-TRIAL}", "System Architecture Trial")]
        [InlineData("SA-1-2-3-4-5", "System Architecture Site License")]
        [InlineData("SA-1-2-3-4-5-6", "System Architecture Fixed License")]
        [InlineData("SA-1-2-3-4-5-6-7", "System Architecture Shared License")]
        [InlineData("SA-1", "System Architecture")]
        [InlineData("SA", "System Architecture")]
        [InlineData("XY-1-2-3-4-5", "")]
        public void keyDescriptionNamesTheProduct(string strKey, string strDescription)
        {
            // Per these cases, an SA key with five, six or seven numbers names Site, Fixed or
            // Shared, other SA keys the bare product, and a key of another product nothing.
            Assert.Equal(strDescription, objAddin.EA_AddinLicenseGetDescription(objProject, strKey));
        }

        [Fact]
        public void aboutShowsTheLicenceState()
        {
            List<string> lstMessages = answerDialogs(() => click("About"));
            Assert.StartsWith("Version: ", Assert.Single(lstMessages));
            // An empty resource would make the Contains check below pass whatever the About box
            // says.
            Assert.NotEmpty(Resources.LicenseKeyNotFound);
            Assert.Contains(Resources.LicenseKeyNotFound, lstMessages[0]);

            validate("SA-TRIAL", true);
            lstMessages = answerDialogs(() => click("About"));
            Assert.DoesNotContain(Resources.LicenseKeyNotFound, Assert.Single(lstMessages));
        }

        [Theory]
        [InlineData(strForgedKeys, "LicenseFileHashError")]
        [InlineData("<License><UserName>Mallory</UserName></License>", "LicenseFileFormatError")]
        [InlineData("not xml", "LicenseFileReadError")]
        public void loadLicenseFileRefusesABadKeysFile(string strContents, string strMessage)
        {
            string strFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(strFile, strContents);

            // Without an answer the file dialog is closed, so nothing is loaded and no message
            // appears.
            Assert.Empty(answerDialogs(() => click("Load License File")));
            List<string> lstMessages = answerDialogs(() => click("Load License File"), strFile);

            Assert.StartsWith(Resources.ResourceManager.GetString(strMessage), Assert.Single(lstMessages));
            // A refused file must not be copied into the extension directory.
            Assert.False(File.Exists(Path.Combine(strExtensionDirectory, "SystemArchitectureKeys.xml")));
        }

        [Fact]
        public void fixedKeyIsBoundToOneMachine()
        {
            string strConfig = Path.Combine(strExtensionDirectory, "SystemArchitectureUser.config");
            Directory.CreateDirectory(strExtensionDirectory);
            File.WriteAllText(strConfig, "<UserConfig><Usage Key=\"SA-1-2-3-4-5-6\"><Machine>OTHER-PC</Machine></Usage></UserConfig>");
            // No keys file is loaded, so each key allows one machine: the Fixed key is taken by
            // another machine, while the new key records this one and the repeat call finds it.
            LicenseHelper.initialize();

            Assert.Equal(new[] { Resources.LicenseUsageValidationError },
                answerDialogs(() => Assert.False(LicenseHelper.validateLicenseUsage("SA-1-2-3-4-5-6"))));
            Assert.Empty(answerDialogs(() => Assert.True(LicenseHelper.validateLicenseUsage("SA-9-2-3-4-5-6"))));
            Assert.Empty(answerDialogs(() => Assert.True(LicenseHelper.validateLicenseUsage("SA-9-2-3-4-5-6"))));

            // An unclosed root makes the user config unparseable, so usage is refused with the
            // access error.
            File.WriteAllText(strConfig, "<UserConfig>");
            Assert.Equal(new[] { Resources.LicenseUsageAccessError },
                answerDialogs(() => Assert.False(LicenseHelper.validateLicenseUsage("SA-9-2-3-4-5-6"))));
        }
    }
}
