using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using SystemArchitectureAddin.Properties;

namespace SystemArchitectureAddin
{
    internal static class LicenseHelper
    {
        internal enum enumLicenseType
        {
            Undefined,
            Trial,
            Site,
            Fixed,
            Shared
        }

        // Product names and keys
        internal const string strProductAcronym = "SA";
        internal const string strProductPrefix = strProductAcronym + "-";
        internal const string strTrialLicenseKey = strProductPrefix + "TRIAL";
        internal const string strFullProductName = "System Architecture";
        internal const string strTrialLicenseProductName = strFullProductName + " Trial";
        internal const string strSiteLicenseProductName = strFullProductName + " Site License";
        internal const string strFixedLicenseProductName = strFullProductName + " Fixed License";
        internal const string strFloatingLicenseProductName = strFullProductName + " Shared License";

        // Password of the Info menu item
        internal const string strPermission = "Pelrelio-SA-Info";

        // Length of the trial in days
        private const int intTrialDays = 30;

        // Files in the extension directory
        private const string strKeysFileName = "SystemArchitectureKeys.xml";
        private const string strUserConfigFileName = "SystemArchitectureUser.config";

        // Public half of the key that signs the license keys files
        private const string strPublicKey = "<RSAKeyValue><Modulus>" +
            "Q72NgfRxVcVDiHLxAr1vsqTyfvDNpfAUyQlsT358DR89udkuxoHVV8KP5zzyJKXoynBimGJSrzveADI1DezQg0lNRkkgAp7yILmf5K2YECZzCu+AJgOn2wrKYwXrlUoV2ph4lr/N" +
            "b0qZPEN2TJoLyI8WFLO2DAS8oXQ7GPO4Q9WIbX3wxv2dxO2YwF0VLIm7xKYgPEMM4Qrw79G4rpGFLA0nKoU5HKzcekfrOhtTMDCmSaxu7NZNM7Ehvl6o+/92BYLTpgh1MyNNZ6T4" +
            "na1ow++Mqd4ccKWwLIfbTa0XxG8x3zW0XxohHSzJQ+nnP+bGZPM0XH55N92+Gg1GGnazEw==" +
            "</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        // The verified license keys, or null when none is loaded
        private static XElement xmlLicenseKeys = null;

        /// <summary>
        /// Loads and verifies the license keys file installed in the extension directory.
        /// A file that can't be read or fails to verify is not used; the reason is logged.
        /// </summary>
        internal static void initialize()
        {
            xmlLicenseKeys = null;
            string strFile = eaCommon.getExtensionFile(strKeysFileName);

            if (strFile != null)
            {
                try
                {
                    XElement xmlKeys = XDocument.Load(strFile).Root;
                    string strErrMsg = checkLicenseKeys(xmlKeys);

                    if (strErrMsg == null)
                    {
                        xmlLicenseKeys = xmlKeys;
                    }
                    else
                    {
                        eaCommon.logOutput(strErrMsg);
                    }
                }
                catch (Exception excpt)
                {
                    eaCommon.logOutput(Resources.LicenseFileReadError + excpt.Message);
                }
            }
        }

        /// <summary>
        /// Lets the user pick the license keys file sent by Pelrelio, checks it, installs it in the
        /// extension directory and tells the user the outcome.
        /// </summary>
        internal static void loadLicenseKeyFile()
        {
            string strFile;
            using (OpenFileDialog dlgOpen = new OpenFileDialog())
            {
                dlgOpen.Title = Resources.ReportToPelrelio;
                dlgOpen.Filter = "License keys (*.xml)|*.xml|All files (*.*)|*.*";
                if (dlgOpen.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                strFile = dlgOpen.FileName;
            }

            string strMsg;
            XElement xmlKeys = null;

            if (!File.Exists(strFile))
            {
                strMsg = Resources.LicenseFileNotFound;
            }
            else
            {
                try
                {
                    xmlKeys = XDocument.Load(strFile).Root;
                    strMsg = checkLicenseKeys(xmlKeys);
                }
                catch (Exception excpt)
                {
                    strMsg = Resources.LicenseFileReadError + excpt.Message;
                }
            }

            if (strMsg == null)
            {
                try
                {
                    File.Copy(strFile, Path.Combine(eaCommon.getExtensionDirectory(), strKeysFileName), true);
                    xmlLicenseKeys = xmlKeys;
                    strMsg = Resources.LicenseFileInstalled;
                }
                catch (Exception excpt)
                {
                    strMsg = Resources.LicenseFileInstallationError + excpt.Message;
                }
            }

            MessageBox.Show(strMsg, strFullProductName);
        }

        /// <summary>
        /// Checks the format of license keys and their signature.
        /// </summary>
        /// <param name="xmlKeys">The root element of a license keys file.</param>
        /// <returns>Null when the keys are good, else the error message.</returns>
        private static string checkLicenseKeys(XElement xmlKeys)
        {
            string strLicenseType = (string)xmlKeys.Element("LicenseType");
            string strSignature = (string)xmlKeys.Element("Signature");

            if (xmlKeys.Name != "License" || xmlKeys.Element("UserName") == null ||
                !((string)xmlKeys.Element("LicenseKey") ?? string.Empty).StartsWith(strProductPrefix) ||
                !new[] { "Site", "Fixed", "Shared" }.Contains(strLicenseType) || strSignature == null)
            {
                return Resources.LicenseFileFormatError;
            }

            // The signature covers the keys without the signature element
            XElement xmlSigned = new XElement(xmlKeys);
            xmlSigned.Element("Signature").Remove();
            byte[] bytData = Encoding.UTF8.GetBytes(xmlSigned.ToString(SaveOptions.DisableFormatting));

            try
            {
                using (RSA objRsa = RSA.Create())
                {
                    objRsa.FromXmlString(strPublicKey);
                    if (objRsa.VerifyData(bytData, Convert.FromBase64String(strSignature),
                        HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                    {
                        return null;
                    }
                }
            }
            catch (FormatException)
            {
            }

            return Resources.LicenseFileHashError;
        }

        /// <summary>
        /// Gets the license type and key of the loaded keys file, else of a started trial.
        /// </summary>
        /// <param name="enmLicenseType">The license type; Undefined when there is no license.</param>
        /// <param name="strLicense">The license key; null when there is no license.</param>
        internal static void getLicenseInfo(out enumLicenseType enmLicenseType, out string strLicense)
        {
            enmLicenseType = enumLicenseType.Undefined;
            strLicense = null;

            if (xmlLicenseKeys != null)
            {
                enmLicenseType = (enumLicenseType)Enum.Parse(typeof(enumLicenseType), (string)xmlLicenseKeys.Element("LicenseType"));
                strLicense = (string)xmlLicenseKeys.Element("LicenseKey");
            }
            else if (getUserConfig(out _)?.Root?.Element("Trial") != null)
            {
                enmLicenseType = enumLicenseType.Trial;
                strLicense = strTrialLicenseKey;
            }
        }

        /// <summary>
        /// Validates a license key of the given type.
        /// </summary>
        /// <param name="enmLicenseType">The type of the license key.</param>
        /// <param name="strLicense">The license key, in braces or not.</param>
        /// <returns>True when the license is valid.</returns>
        internal static bool validateLicense(enumLicenseType enmLicenseType, string strLicense)
        {
            strLicense = strLicense.Trim('{', '}');

            switch (enmLicenseType)
            {
                case enumLicenseType.Trial:
                    return validateTrial();

                case enumLicenseType.Site:
                case enumLicenseType.Fixed:
                case enumLicenseType.Shared:
                    if (xmlLicenseKeys == null)
                    {
                        MessageBox.Show(Resources.LicenseKeyNotFound, strFullProductName);
                        return false;
                    }
                    if ((string)xmlLicenseKeys.Element("LicenseKey") != strLicense ||
                        (string)xmlLicenseKeys.Element("LicenseType") != enmLicenseType.ToString())
                    {
                        MessageBox.Show(Resources.LicenseKeyNotFoundInKeysFile, strFullProductName);
                        return false;
                    }
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Validates the trial: it starts at its first validation, recorded in the user config file,
        /// and lasts for intTrialDays days. Tells the user how long it has left.
        /// </summary>
        /// <returns>True while the trial lasts.</returns>
        private static bool validateTrial()
        {
            XDocument xmlConfig = loadUserConfig(out string strErrMsg);
            if (xmlConfig == null)
            {
                MessageBox.Show(strErrMsg, Resources.ReportToPelrelio);
                return false;
            }

            XElement xmlTrial = xmlConfig.Root.Element("Trial");
            if (xmlTrial == null)
            {
                xmlTrial = new XElement("Trial", new XAttribute("Start", DateTime.Today.ToString("yyyy-MM-dd")));
                xmlConfig.Root.Add(xmlTrial);
                if (!saveUserConfig(xmlConfig))
                {
                    MessageBox.Show(Resources.UserFileUpdateError, Resources.ReportToPelrelio);
                    return false;
                }
            }

            int intDaysLeft;
            try
            {
                int intDaysUsed = (DateTime.Today - ((DateTime)xmlTrial.Attribute("Start")).Date).Days;
                intDaysLeft = (intDaysUsed < 0) ? 0 : intTrialDays - intDaysUsed;
            }
            catch (Exception excpt)
            {
                MessageBox.Show(Resources.UserFileParseError + excpt.Message, Resources.ReportToPelrelio);
                return false;
            }

            if (intDaysLeft <= 0)
            {
                MessageBox.Show(Resources.TrialVersionExpired, strFullProductName);
                return false;
            }

            MessageBox.Show(intDaysLeft == 1 ? Resources.TrialVersionExpiresToday :
                string.Format(Resources.TrialVersionRemainingDays, intDaysLeft), strFullProductName);
            return true;
        }

        /// <summary>
        /// Validates the usage of a Fixed or Shared license key: the machines that use it are recorded in the
        /// user config file; a Fixed key allows one, a Shared key the number its keys file names.
        /// </summary>
        /// <param name="strLicense">The license key.</param>
        /// <returns>True when this machine may use the key.</returns>
        internal static bool validateLicenseUsage(string strLicense)
        {
            int intMachinesAllowed = 1;
            if (xmlLicenseKeys != null && (string)xmlLicenseKeys.Element("LicenseType") == enumLicenseType.Shared.ToString())
            {
                intMachinesAllowed = eaCommon.getIntElement(xmlLicenseKeys, "Machines", 1);
            }

            XDocument xmlConfig = loadUserConfig(out _);
            if (xmlConfig == null)
            {
                MessageBox.Show(Resources.LicenseUsageAccessError, Resources.ReportToPelrelio);
                return false;
            }

            XElement xmlUsage = xmlConfig.Root.Elements("Usage").FirstOrDefault(x => (string)x.Attribute("Key") == strLicense);
            if (xmlUsage == null)
            {
                xmlUsage = new XElement("Usage", new XAttribute("Key", strLicense));
                xmlConfig.Root.Add(xmlUsage);
            }

            if (!xmlUsage.Elements("Machine").Any(x => (string)x == Environment.MachineName))
            {
                if (xmlUsage.Elements("Machine").Count() >= intMachinesAllowed)
                {
                    MessageBox.Show(Resources.LicenseUsageValidationError, strFullProductName);
                    return false;
                }

                xmlUsage.Add(new XElement("Machine", Environment.MachineName));
                if (!saveUserConfig(xmlConfig))
                {
                    MessageBox.Show(Resources.LicenseUsageAccessError, Resources.ReportToPelrelio);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the user config file of the extension directory.
        /// </summary>
        /// <param name="strErrMsg">Null, or the message when the file is missing or unreadable.</param>
        /// <returns>The user config, or null when it is missing or unreadable.</returns>
        internal static XDocument getUserConfig(out string strErrMsg)
        {
            strErrMsg = null;
            string strFile = eaCommon.getExtensionFile(strUserConfigFileName);

            if (strFile == null)
            {
                strErrMsg = Resources.UserFileMissing;
                return null;
            }

            string strContents;
            try
            {
                strContents = File.ReadAllText(strFile);
            }
            catch (Exception excpt)
            {
                strErrMsg = Resources.UserFileLoadError + excpt.Message;
                return null;
            }

            try
            {
                return XDocument.Parse(strContents);
            }
            catch (Exception excpt)
            {
                strErrMsg = Resources.UserFileParseError + excpt.Message;
                return null;
            }
        }

        /// <summary>
        /// Reads the user config file to update it; a missing file gives a new, empty user config.
        /// </summary>
        private static XDocument loadUserConfig(out string strErrMsg)
        {
            XDocument xmlConfig = getUserConfig(out strErrMsg);
            if (xmlConfig == null && strErrMsg == Resources.UserFileMissing)
            {
                xmlConfig = new XDocument(new XElement("UserConfig"));
                strErrMsg = null;
            }
            return xmlConfig;
        }

        /// <summary>
        /// Writes the user config file to the extension directory.
        /// </summary>
        /// <returns>True when it is written.</returns>
        private static bool saveUserConfig(XDocument xmlConfig)
        {
            try
            {
                xmlConfig.Save(Path.Combine(eaCommon.getExtensionDirectory(), strUserConfigFileName));
                return true;
            }
            catch (Exception excpt)
            {
                eaCommon.logOutput(Resources.UserFileUpdateError + excpt.Message);
                return false;
            }
        }

        /// <summary>
        /// Gets the info option of the loaded keys file.
        /// </summary>
        /// <returns>True when the keys file enables the Info menu item, else False.</returns>
        internal static eaCommon.enmTristate getInfoOption()
        {
            return (xmlLicenseKeys != null && eaCommon.getBooleanAttribute(xmlLicenseKeys, "InfoOption", false)) ?
                eaCommon.enmTristate.True : eaCommon.enmTristate.False;
        }

        /// <summary>
        /// Gets the user name of the loaded keys file.
        /// </summary>
        /// <param name="strLicenseType">Set to the license type of the keys file.</param>
        /// <returns>The user name, or null when no keys file is loaded.</returns>
        internal static string getUserName(ref string strLicenseType)
        {
            if (xmlLicenseKeys == null)
            {
                return null;
            }

            strLicenseType = (string)xmlLicenseKeys.Element("LicenseType");
            return (string)xmlLicenseKeys.Element("UserName");
        }

        /// <summary>
        /// Gets the product name of a license type.
        /// </summary>
        /// <param name="strLicenseType">The license type: Trial, Site, Fixed or Shared.</param>
        /// <returns>The product name; the full product name for any other text.</returns>
        internal static string getProductNameFromLicenseType(string strLicenseType)
        {
            switch (strLicenseType)
            {
                case "Trial":
                    return strTrialLicenseProductName;
                case "Site":
                    return strSiteLicenseProductName;
                case "Fixed":
                    return strFixedLicenseProductName;
                case "Shared":
                    return strFloatingLicenseProductName;
                default:
                    return strFullProductName;
            }
        }
    }
}
