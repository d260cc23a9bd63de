using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EA;
using SystemArchitectureAddin.Properties;

namespace SystemArchitectureAddin
{
    /// <summary>
    /// EA calls the public EA_ methods by name. The license fields keep state for the lifetime of
    /// this instance.
    /// </summary>
    public class Main
    {
        // Define Menu constants
        private const string EAMenuItemRoot = "-System Architecture";
        /// <summary>
        /// These captions are also the keys matched in EA_GetMenuState and EA_MenuClick, so
        /// changing one text changes all three uses.
        /// </summary>
        private const string EAMenuItemLoad = "Load License File";
        private const string EAMenuItemDocuments = "Documentation";
        private const string EAMenuItemEULA = "EULA";
        private const string EAMenuItemAbout = "About";
        private const string EAMenuItemInfo = "Info";

        // Local variables

        // license validation status
        private bool blnLicenseValidated = false;
        /// <summary>
        /// Set by both validation paths; a trial license skips the usage check.
        /// </summary>
        private bool isTrialLicense = false;

        // Check whether a key check has been attempted before 
        private bool blnHasKeyBeenChecked = false;

        // Specify whether info option should be displayed
        private eaCommon.enmTristate enmInfoOption = eaCommon.enmTristate.NotSet;

        /// <summary>
        /// EA_Connect is called when the Add-In is loaded.
        /// </summary>
        /// <param name="Repository">EA Repository used to find model objects.</param>
        /// <returns>An empty string.</returns>
        public string EA_Connect(Repository Repository)
        {
            // No license work happens here; it is deferred to the menu and technology callbacks.
            return string.Empty;
        }


        /// <summary>
        ///  Called by EA when the Add-In is unloaded.
        ///  </summary>
        public void EA_Disconnect()
        {
            // Ensure resources are freed up properly
            // Clean everything up for an add-in to ensure that resources are freed properly.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            // The second collection reclaims objects whose finalizers ran during the wait, so
            // wrappers released there are freed before EA unloads the add-in.
            System.GC.Collect();
        }


        /// <summary>
        ///  Called by EA to populate the menu.
        ///  </summary>
        /// <param name="objRepository"></param>
        /// <param name="Location"></param>
        /// <param name="MenuName"></param>
        /// <returns>The menu item array with the list of menu items.</returns>
        public object EA_GetMenuItems(Repository objRepository, string Location, string MenuName)
        {
            // Stays otModel when no project is open, so the package-only license check below is
            // skipped.
            ObjectType objectType = ObjectType.otModel;

            if (IsProjectOpen(objRepository))
            {
                // Validate (if not already done) and store the validated repository object 
                eaCommon.openRepository(objRepository);

                // get the context item type
                objectType = objRepository.GetContextItemType();
            }

            // create menu for the system architecture package 
            switch (MenuName)
            {
                // EA asks with an empty menu name for the top level; the leading '-' in the root
                // name makes EA show it as a submenu.
                case "":
                    return EAMenuItemRoot;   // return the Root menu

                case EAMenuItemRoot:
                    {
                        // Validate the license for a package context
                        if (objectType == ObjectType.otPackage)
                        {
                            // Only a package context triggers validation with the usage check;
                            // other contexts show the same menu without it.
                            validateUserLicense(objRepository, true);
                        }

                        // List of common menu items
                        List<string> commonSubMenuList = new List<string> { EAMenuItemLoad,
                    EAMenuItemDocuments, EAMenuItemEULA, EAMenuItemAbout};

                        // Get the info option key value from license
                        if (enmInfoOption == eaCommon.enmTristate.NotSet)
                        {
                            // The option is fetched once and cached. It is fetched again only
                            // while the helper keeps returning NotSet.
                            enmInfoOption = LicenseHelper.getInfoOption();
                        }

                        // Add the info option if enabled
                        if (enmInfoOption == eaCommon.enmTristate.True)
                        {
                            commonSubMenuList.Add(EAMenuItemInfo);
                        }

                        // Info, when enabled, is always the last entry, after the four common
                        // items.
                        return commonSubMenuList.ToArray();
                    }

                default:
                    break;
            }


            // Any other menu name gets no submenu.
            return string.Empty;
        }


        /// <summary>
        /// Returns a boolean value to determine whether any project is loaded or not
        /// </summary>
        /// <param name="Repository"></param>
        /// <returns>True / False</returns>
        private bool IsProjectOpen(Repository Repository)
        {
            try
            {
                // Reading Models throws when EA has no project open, so the exception itself is
                // the answer; the value is discarded because only the read matters.
                _ = Repository.Models;
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        ///  Called by EA to determine whether a menu option should be enabled or disabled.
        ///  </summary>
        /// <param name="Repository"></param>
        /// <param name="Location"></param>
        /// <param name="MenuName"></param>
        /// <param name="ItemName"></param>
        /// <param name="IsEnabled"></param>
        /// <param name="IsChecked"></param>
        public void EA_GetMenuState(Repository Repository, string Location, string MenuName, string ItemName, ref bool IsEnabled, ref bool IsChecked)
        {
            // The add-in's own items stay enabled without an open project, so a license file can
            // be loaded and documents opened before any model exists.
            if (ItemName == EAMenuItemLoad ||
                ItemName == EAMenuItemDocuments ||
                ItemName == EAMenuItemEULA ||
                ItemName == EAMenuItemAbout ||
                ItemName == EAMenuItemInfo)
            {
                IsEnabled = true;
            }
            else
            {
                // If no open project, disable all menu options
                if (!IsProjectOpen(Repository))
                {
                    // Any other item is disabled when no project is open.
                    IsEnabled = false;
                    return;
                }

                // Enable / disable the other menu items

                IsEnabled = true;

            }
        }


        /// <summary>
        ///  Called when user makes a selection in the menu.
        ///  This is your main exit point to the rest of your Add-in
        /// </summary>
        /// <param name="objRepository"></param>
        /// <param name="Location"></param>
        /// <param name="MenuName"></param>
        /// <param name="ItemName"></param>
        public void EA_MenuClick(Repository objRepository, string Location, string MenuName, string ItemName)
        {
            // A click can arrive before EA_GetMenuItems has stored the repository, so it is stored
            // here if missing.
            if (eaCommon.objRepository == null)
            {
                // Validate and store the validated repository object 
                eaCommon.openRepository(objRepository);
            }

            // get the context item details
            objRepository.GetContextItem(out _);

            switch (ItemName)
            {
                case EAMenuItemLoad:

                    // Check license key file and install if necessary   
                    LicenseHelper.initialize();
                    // Every LicenseHelper read in this class is preceded by initialize(), which
                    // loads the license keys.
                    LicenseHelper.loadLicenseKeyFile();
                    break;

                case EAMenuItemDocuments:
                    {
                        // Open the system architecture extension document
                        string strFilePath = Assembly.GetExecutingAssembly().Location;
                        // The PDF is expected in the same folder as the add-in assembly.
                        strFilePath = Path.Combine(Path.GetDirectoryName(strFilePath), "SystemArchitectureExtension.pdf");

                        // A missing file and a failed launch show different messages, so the user
                        // can tell the two apart.
                        if (!File.Exists(strFilePath))
                        {
                            MessageBox.Show(Resources.DocFileAccessError + "<" + strFilePath + ">", Resources.ReportToPelrelio);
                            return;
                        }

                        try
                        {
                            Process.Start(strFilePath);
                        }
                        catch
                        {
                            MessageBox.Show(Resources.DocFileOpenError + "<" + strFilePath + ">", Resources.ReportToPelrelio);
                        }
                    }

                    break;

                case EAMenuItemEULA:
                    {
                        // Open the EULA document
                        string strFilePath = Assembly.GetExecutingAssembly().Location;
                        strFilePath = Path.Combine(Path.GetDirectoryName(strFilePath), "Pelrelio_Software_EULA.pdf");

                        if (!File.Exists(strFilePath))
                        {
                            MessageBox.Show(Resources.EULAFileAccessError + "<" + strFilePath + ">", Resources.ReportToPelrelio);
                            return;
                        }

                        try
                        {
                            Process.Start(strFilePath);
                        }
                        catch
                        {
                            MessageBox.Show(Resources.EULAFileOpenError + "<" + strFilePath + ">", Resources.ReportToPelrelio);
                        }
                    }

                    break;

                case EAMenuItemAbout:
                    {
                        // Get Add-In version number
                        string strAboutText = "Version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString();

                        // True only after EA_AddInLicenseValidate or validateUserLicense has
                        // succeeded on this instance; otherwise only the version and a not-found
                        // notice are shown.
                        if (blnLicenseValidated)
                        {
                            // Read the user name and license type from the keys file
                            LicenseHelper.initialize();
                            string strLicenseType = null;
                            // strLicenseType is filled through the ref. If it stays null or empty,
                            // the license type line is left out.
                            string userName = LicenseHelper.getUserName(ref strLicenseType);

                            // Get product name from license type
                            if (!string.IsNullOrEmpty(strLicenseType))
                            {
                                strAboutText = strAboutText + Environment.NewLine + Environment.NewLine +
                                "License type: " + LicenseHelper.getProductNameFromLicenseType(strLicenseType);
                            }

                            // Add the user name
                            if (!string.IsNullOrEmpty(userName))
                            {
                                strAboutText = strAboutText + Environment.NewLine + Environment.NewLine +
                                "Licensed to: " + userName;
                            }
                        }
                        else
                        {
                            strAboutText = strAboutText + Environment.NewLine + Environment.NewLine + Resources.LicenseKeyNotFound;
                        }

                        // Display the about text
                        MessageBox.Show(strAboutText, LicenseHelper.strFullProductName);
                    }

                    break;

                case EAMenuItemInfo:
                    {
                        // Display the user config file contents if the password is correct

                        string strEnteredPassword = Microsoft.VisualBasic.Interaction.InputBox("Enter password: ", 
                            "Get User Info", "", -1, -1);

                        // InputBox returns an empty string on cancel, so cancelling never reaches
                        // the comparison.
                        if (!string.IsNullOrEmpty(strEnteredPassword) && strEnteredPassword == LicenseHelper.strPermission)
                        {
                            // Load license keys
                            LicenseHelper.initialize();

                            // Display the information from user config file
                            System.Xml.Linq.XDocument userConfigFileContents = LicenseHelper.getUserConfig(out _);

                            // A null document shows nothing.
                            if (userConfigFileContents != null)
                            {
                                MessageBox.Show(userConfigFileContents.ToString(), Resources.ReportToPelrelio);
                            }
                        }
                    }

                    break;

                default:
                    break;

            }
        }


        /// <summary>
        ///  Called by EA to validate an add in license.
        /// </summary>
        /// <param name="objRepository"></param>
        /// <param name="strAddinKey"></param>
        /// <returns>True/False</returns>
        public bool EA_AddInLicenseValidate(Repository objRepository, string strAddinKey)
        {
            string strKeyToBeValidated;

            // Ignore initial '{' and terminal '}' in addin key
            if (strAddinKey.StartsWith("{", StringComparison.CurrentCulture) &&
                strAddinKey.EndsWith("}", StringComparison.CurrentCulture))
            {
                // Strips one brace from each end, e.g. "{AB-1}" becomes "AB-1". Only this stripped
                // copy is used for the prefix, trial and hyphen checks.
                strKeyToBeValidated = strAddinKey.Substring(1, strAddinKey.Length - 2);
            }
            else
            {
                strKeyToBeValidated = strAddinKey;
            }

            // Check the add-in key validity
            if (strKeyToBeValidated.StartsWith(LicenseHelper.strProductPrefix))
            {
                // Check has been attempted
                blnHasKeyBeenChecked = true;

                // validate the license
                LicenseHelper.enumLicenseType enmLicenseType = LicenseHelper.enumLicenseType.Undefined;

                // Load license keys
                LicenseHelper.initialize();

                // Check for trial version
                isTrialLicense = strKeyToBeValidated.Equals(LicenseHelper.strTrialLicenseKey);

                if (isTrialLicense)
                {
                    enmLicenseType = LicenseHelper.enumLicenseType.Trial;
                }
                else
                {
                    // The hyphen count picks the license type: five is Site, six is Fixed, seven
                    // is Shared. Any other count leaves Undefined, which is still passed to
                    // validateLicense. Hyphens inside the product prefix are counted too.
                    int intHyphenCount = eaCommon.countSubstringOccurrences(strKeyToBeValidated, "-");

                    if (intHyphenCount == 5)
                    {
                        enmLicenseType = LicenseHelper.enumLicenseType.Site;
                    }
                    else if (intHyphenCount == 6)
                    {
                        enmLicenseType = LicenseHelper.enumLicenseType.Fixed;
                    }
                    else if (intHyphenCount == 7)
                    {
                        enmLicenseType = LicenseHelper.enumLicenseType.Shared;
                    }
                }

                // Validate the license
                blnLicenseValidated = LicenseHelper.validateLicense(enmLicenseType, strAddinKey);
                // The result is kept so About can show license details and validateUserLicense
                // skips its own check; blnHasKeyBeenChecked was already set above, so a failed
                // result is also final.
                return blnLicenseValidated;
            }

            return false;
        }


        /// <summary>
        ///  Called by EA to get the description of an addin license.
        /// </summary>
        /// <param name="objRepository"></param>
        /// <param name="strAddinKey"></param>
        /// <returns>License description</returns>
        public string EA_AddinLicenseGetDescription(Repository objRepository, string strAddinKey)
        {
            string strKeyToBeValidated;

            // Ignore initial '{' and terminal '}' in addin key
            if (strAddinKey.StartsWith("{", StringComparison.CurrentCulture) &&
                strAddinKey.EndsWith("}", StringComparison.CurrentCulture))
            {
                strKeyToBeValidated = strAddinKey.Substring(1, strAddinKey.Length - 2);
            }
            else
            {
                strKeyToBeValidated = strAddinKey;
            }

            // Check the add-in key validity
            if (strKeyToBeValidated.StartsWith(LicenseHelper.strProductPrefix))
            {
                if (strKeyToBeValidated.Equals(LicenseHelper.strTrialLicenseKey))
                {
                    return LicenseHelper.strTrialLicenseProductName;
                }
                else
                {
                    // Same hyphen rule as EA_AddInLicenseValidate, but seven hyphens is reported
                    // with the floating product name. Any other count falls back to the full
                    // product name instead of failing.
                    int intHyphenCount = eaCommon.countSubstringOccurrences(strKeyToBeValidated, "-");

                    if (intHyphenCount == 5)
                    {
                        return LicenseHelper.strSiteLicenseProductName;
                    }
                    else if (intHyphenCount == 6)
                    {
                        return LicenseHelper.strFixedLicenseProductName;
                    }
                    else if (intHyphenCount == 7)
                    {
                        return LicenseHelper.strFloatingLicenseProductName;
                    }
                    else
                    {
                        return LicenseHelper.strFullProductName;
                    }
                }
            }

            // Check for full version key
            else if (strKeyToBeValidated.Equals(LicenseHelper.strProductAcronym))
            {
                return LicenseHelper.strFullProductName;
            }

            return "";
        }


        /// <summary>
        ///  Called by EA to get shared add-in name.
        /// </summary>
        /// <param name="objRepository"></param>
        /// <returns>Shared Import name</returns>
        /// <remarks>Must return a non-empty string to get items of EA_OnInitializeTechnologies called</remarks>
        public string EA_GetSharedAddinName(Repository objRepository)
        {
            // The acronym doubles as the shared add-in name. It must be non-empty for EA to call
            // EA_OnInitializeTechnologies.
            return LicenseHelper.strProductAcronym;
        }


        /// <summary>
        /// Called by EA to initialize technologies as part of model initialization step.
        /// </summary>
        /// <param name="objRepository"></param>
        /// <returns>Technology string</returns>
        public string EA_OnInitializeTechnologies(Repository objRepository)
        {
            // Technologies are handed to EA only with a valid license; an empty string means none
            // are loaded.
            return validateUserLicense(objRepository, false) ? Resources.SATechnology : string.Empty;
        }


        /// <summary>
        /// Validate the license, in case it is not validated already.
        /// </summary>
        /// <param name="objRepository">Enterprise Architect repository object.</param>
        /// <param name="checkLicenseUsage">Should the license usage be checked? True for the load license option</param>
        /// <returns></returns>
        private bool validateUserLicense(Repository objRepository, bool checkLicenseUsage)
        {
            // This body runs at most once per instance. After the first attempt, later calls
            // return the stored result, even a failed one, without reading the keys file again.
            if (!blnLicenseValidated && !blnHasKeyBeenChecked)
            {
                // No attempt to check license was made before
                blnHasKeyBeenChecked = true;

                // Load license keys, install the license key if not already done
                LicenseHelper.initialize();

                // Get license info from license keys file
                LicenseHelper.getLicenseInfo(out LicenseHelper.enumLicenseType enmLicenseType, out string strLicense);

                // Is the trial version activated?
                isTrialLicense = (enmLicenseType == LicenseHelper.enumLicenseType.Trial);

                // Validate the license
                if (enmLicenseType != LicenseHelper.enumLicenseType.Undefined && !string.IsNullOrEmpty(strLicense))
                {
                    // The usage check below can only turn a valid result into invalid. Trial and
                    // Site licenses never reach it.
                    blnLicenseValidated = LicenseHelper.validateLicense(enmLicenseType, strLicense);
                }

                // Check the license usage only if required
                // It is not necessary to check for trial version
                // For site licenses, license usage need not be checked
                if (checkLicenseUsage && !isTrialLicense && blnLicenseValidated &&
                    enmLicenseType != LicenseHelper.enumLicenseType.Site && !string.IsNullOrEmpty(strLicense))
                {
                    // Validate the license usage
                    blnLicenseValidated = LicenseHelper.validateLicenseUsage(strLicense);
                }
            }

            // Because of the one-shot guard, whichever caller comes first decides whether usage is
            // checked. If EA_OnInitializeTechnologies runs first with false, a later package menu
            // call returns that result without a usage check.
            return blnLicenseValidated;
        }

        /// <summary>
        /// Called by EA to retrieve a model template.
        /// </summary>
        /// <param name="objRepository">Enterprise Architect repository object</param>
        /// <param name="strLocation">Location of the model template file</param>
        /// <returns>Model template file contents as a string</returns>
        /// <remarks> When the user calls EA New Project, the model template filename(s) are listed. 
        /// If it is a file, it gets offered the Load File From, Peform Import etc options 
        /// as in the new model wizard.</remarks>
        public string EA_OnRetrieveModelTemplate(Repository objRepository, string strLocation)
        {
            if (!string.IsNullOrEmpty(strLocation))
            {
                // Check whether the location contains SystemArchitecture at the beginning
                if (strLocation.StartsWith("SystemArchitecture", StringComparison.CurrentCulture))
                {
                    // Only this exact path returns the library, compared case-sensitively with a
                    // backslash separator. Every other location under the prefix returns empty.
                    if (strLocation == "SystemArchitecture\\SystemArchitectureLibrary.xml")
                    {
                        // Return the System Architecture profile library data
                        return Resources.SystemArchitectureLibrary;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }

            return string.Empty;
        }
    }
}
