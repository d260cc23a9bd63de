using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using EA;

namespace SystemArchitectureAddin
{
    class eaCommon
    {
        internal static EA.Repository objRepository = null;
        private static int intLogIndex = 0;
        /// <summary>
        /// Names of tabs this add-in has created; logOutput writes only to tabs in this list.
        /// </summary>
        private static List<string> lstOutputTabs = new List<string>();

        // Add-In Extension Directory
        private static string strExtensionDirectory = "System Architecture";

        // Default output log tab Name
        internal static string strLogTabName = "System Architecture";

        internal enum enmTristate
        {
            /// <summary>
            /// Zero makes NotSet the default value of an uninitialized enmTristate.
            /// </summary>
            NotSet = 0,
            True = 1,
            False = 2
        }

        /// <summary>
        /// Writes a message to the add-in's default output tab, numbering it with the next running log index.
        /// This manner is handled within the add-hoc logOutput function.
        /// </summary>
        /// <param name="strMsg">
        /// A message that can be displayed in Appropriate Output Tab.
        /// </param>
        internal static void logOutput(string strMsg) 
        {
            logOutput(strMsg, -1, strLogTabName);
        }

        /// <summary>
        /// The overloaded version of above to have custom Identifier (Type) for Output Log Messages to distinguish between groups of related messages.
        /// This manner is handled within the add-hoc logOutput function.
        /// </summary>
        /// <param name="strMsg">A message that can be displayed in Appropriate Output Tab.</param>
        /// <param name="intLogIdx">An Identifier (Type) to display with in the Output Log</param>
        internal static void logOutput(string strMsg, int intLogIdx)
        {
            logOutput(strMsg, intLogIdx, strLogTabName);
        }

        /// <summary>
        /// The second overloaded version is to have a custom Identifier (Type) for Output Log and log messages 
        /// the custom name of Add-In derived Output Tab.
        /// If the tab has not been initialized, the message is written to the System tab instead.
        /// </summary>
        /// <param name="strMsg">A message that can be displayed in Appropriate Output Tab.</param>
        /// <param name="intLogIdx">An identifier (Type) is added within the Output Log for each message</param>
        /// <param name="strLogTab">Name of Output Tab that will be the receipient of the messages.</param>
        internal static void logOutput(string strMsg, int intLogIdx, string strLogTab)
        {
            // Until openRepository has been called, every message is silently discarded.
            if (objRepository != null)
            {
                if (lstOutputTabs.Contains(strLogTab)) {
                    // A negative index asks for the next running number. Because
                    // initializeOutputLog sets the counter to 1000, the first automatic message
                    // after it is numbered 1001.
                    int intIdx = intLogIdx < 0 ? ++intLogIndex : intLogIdx;
                    objRepository.WriteOutput(strLogTab, strMsg, intIdx);
                } else {
                    // Tabs never set up through initializeOutputLog fall back to the "System" tab
                    // with index 0, and the caller's index is dropped.
                    objRepository.WriteOutput("System", strMsg, 0);
                }
            }
        }

        internal static void openRepository(Repository pRepository)
        {
            objRepository = pRepository;
        }

        internal static bool initializeOutputLog()
        { return initializeOutputLog(strLogTabName); }
        internal static bool initializeOutputLog(string strLogTab)
        {
            bool blnRet = false;
            // strLogTab must not be null; only a non-empty name is checked for.
            if ((objRepository != null) && (strLogTab.Length > 0)) {
                if (lstOutputTabs.Contains(strLogTab)) {
                    /* we don't want to start a new tab everytime we do something; otherwise, total repository get's slow: */
                    objRepository.ClearOutput(strLogTab);
                } else {
                    objRepository.CreateOutputTab(strLogTab);
                    lstOutputTabs.Add(strLogTab);
                }
                objRepository.EnsureOutputVisible(strLogTab);
                // Each initialization restarts automatic numbering, so numbers repeat across runs
                // of the same tab.
                intLogIndex = 1000;
                blnRet = true;
            }
            return blnRet;
        }

        /// <summary>
        /// Only the first occurrence of strLookup is used. For example, source "a=5;b=6;" with
        /// lookup "b=" and delimiter ";" gives "6". A missing lookup, a missing delimiter or an
        /// empty value all give an empty string.
        /// </summary>
        internal static string extractPropertyValue(string strSource, string strLookup, string strDelim)
        {
            string strRet = string.Empty;

            if (!string.IsNullOrWhiteSpace(strSource))
            {
                int intStart = strSource.IndexOf(strLookup);
                if (intStart >= 0)
                {
                    intStart += strLookup.Length;
                    int intEnd = strSource.IndexOf(strDelim, intStart);
                    if (intEnd > intStart) 
                    { strRet = strSource.Substring(intStart, intEnd - intStart); }
                }
            }

            return strRet;
        }

        /// <summary>
        /// Matches do not overlap, so "aaaa" with "aa" counts 2, not 3. pattern must be non-empty,
        /// because IndexOf with an empty string never returns -1.
        /// </summary>
        internal static int countSubstringOccurrences(string text, string pattern)
        {
            int intCount = 0;
            int i = 0;
            while ((i = text.IndexOf(pattern, i)) != -1)
            {
                i += pattern.Length;
                intCount++;
            }

            return intCount;
        }

        internal static string getExtensionDirectory()
        {
            string strRet = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Sparx Systems", strExtensionDirectory
            );
            try
            {
                if (!Directory.Exists(strRet))
                {
                    // need to create directories
                    // first handle Parent ApplicationData\Sparx Systems (check it exists)
                    strRet = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    strRet = Path.Combine(strRet, "Sparx Systems");
                    if (!Directory.Exists(strRet)) { Directory.CreateDirectory(strRet); }

                    // now extension directory
                    strRet = Path.Combine(strRet, strExtensionDirectory);
                    if (!Directory.Exists(strRet)) { Directory.CreateDirectory(strRet); }
                }
            }
            catch (Exception excpt)
            {
                logOutput(string.Format(Properties.Resources.FileDirLocateError, strRet, excpt.Message));
                strRet = null;
            }

            return strRet;
        }

        internal static string getExtensionSubDirectory(string strFolderName, out string strErrMsg)
        {
            string strRet = null;
            string strParent = eaCommon.getExtensionDirectory();

            strErrMsg = null;

            // get Solution Extension Directory, which could be null
            if (!string.IsNullOrEmpty(strParent))
            {
                strRet = Path.Combine(strParent, strFolderName);
                try
                {
                    if (!Directory.Exists(strRet))
                    {
                        // if subdirectory doesn't exist, create
                        Directory.CreateDirectory(strRet);
                    }
                }
                catch (Exception excpt)
                {
                    strErrMsg = string.Format(Properties.Resources.FileDirLocateError, strRet, excpt.Message);
                    eaCommon.logOutput(strErrMsg);
                    strRet = string.Empty;
                }
            }

            return strRet;
        }

        internal static string getExtensionFile(string strFileName)
        {
            string strRet = null;
            string strParent = eaCommon.getExtensionDirectory();

            // get Solution Extension Directory, which could be null
            if (!string.IsNullOrEmpty(strParent))
            {
                strRet = Path.Combine(strParent, strFileName);
                // Returns a path only for a file that exists; otherwise the result is null.
                if (!File.Exists(strRet)) {
                    strRet = null;
                }
            }

            return strRet;
        }

        internal static bool getBooleanAttribute(XElement xmlElem, string strAttrName, bool blnDefault)
        {
            try
            {
                XAttribute x = xmlElem.Attribute(strAttrName);
                // bool.Parse accepts only "true" or "false", ignoring case. Any other text falls
                // back to blnDefault through the catch.
                return (x != null) ? bool.Parse((string)x) : blnDefault;
            }
            catch { return blnDefault; }
        }

        internal static int getIntElement(XElement xmlElem, string strElemName, int intDefault)
        {
            try
            {
                XElement x = xmlElem.Element(strElemName);
                // Element content that is not a valid integer raises an exception, which yields
                // intDefault.
                return (x != null) ? (int)x : intDefault;
            }
            catch { return intDefault; }
        }
    }
}
