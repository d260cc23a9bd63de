// Example host: does Enterprise Architect's part here, and no more. It opens the stand-in repository, loads
// SystemArchitectureAddin.Main and calls its EA_* methods in EA's order, printing what each returns.
// Usage: AddinHost.exe [--no-project] [--context package|model] [--key KEY] [MENU ITEM ...]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using EA;
using SystemArchitectureAddin;

namespace AddinHost
{
    internal static class Program
    {
        /// <summary>
        /// Each flag reads the argument after it, and any other argument is queued as a menu item
        /// to click after the menus are listed, so items may come before or after the flags.
        /// </summary>
        private static int Main(string[] args)
        {
            bool blnProjectOpen = true;
            ObjectType enmContext = ObjectType.otModel;
            string strKey = null;
            List<string> lstClicks = new List<string>();

            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--no-project":
                        blnProjectOpen = false;
                        break;
                    case "--context":
                        // Any value other than "package" selects the model context.
                        enmContext = args[++i] == "package" ? ObjectType.otPackage : ObjectType.otModel;
                        break;
                    case "--key":
                        strKey = args[++i];
                        break;
                    default:
                        lstClicks.Add(args[i]);
                        break;
                }
            }

            // Without a project the stub repository ignores the context and reports otNone, and
            // its Models property throws.
            Repository objRepository = new Repository(blnProjectOpen, enmContext);
            SystemArchitectureAddin.Main objAddin = new SystemArchitectureAddin.Main();

            objAddin.EA_Connect(objRepository);

            // The license calls run only when --key is given, and before the technology and menu
            // calls.
            if (strKey != null)
            {
                Console.WriteLine("EA_AddInLicenseValidate: " + objAddin.EA_AddInLicenseValidate(objRepository, strKey));
                Console.WriteLine("EA_AddinLicenseGetDescription: " + objAddin.EA_AddinLicenseGetDescription(objRepository, strKey));
            }

            Console.WriteLine("EA_GetSharedAddinName: " + objAddin.EA_GetSharedAddinName(objRepository));

            string strTechnology = objAddin.EA_OnInitializeTechnologies(objRepository);
            // A null or empty technology skips the model template queries.
            if (string.IsNullOrEmpty(strTechnology))
            {
                Console.WriteLine("EA_OnInitializeTechnologies: no technology");
            }
            else
            {
                // The technology XML must have a Documentation element with id and name
                // attributes, or the Value reads throw.
                XElement xmlTechnology = XDocument.Parse(strTechnology).Root;
                XElement xmlDocumentation = xmlTechnology.Element("Documentation");
                Console.WriteLine("EA_OnInitializeTechnologies: " + xmlDocumentation.Attribute("id").Value + ", " + xmlDocumentation.Attribute("name").Value);

                // Each Model element's location attribute is passed back to the add-in, and the
                // returned template is named by its first element whose local name is Package,
                // whatever its namespace.
                foreach (XElement xmlModel in xmlTechnology.Descendants("Model"))
                {
                    string strLocation = xmlModel.Attribute("location").Value;
                    string strTemplate = objAddin.EA_OnRetrieveModelTemplate(objRepository, strLocation);
                    string strPackage = string.IsNullOrEmpty(strTemplate) ? "nothing" : XDocument.Parse(strTemplate).Descendants()
                        .First(x => x.Name.LocalName == "Package").Attribute("name").Value;
                    Console.WriteLine("EA_OnRetrieveModelTemplate " + strLocation + ": " + strPackage);
                }
            }

            // With an empty parent the add-in returns the root menu name as a string; with that
            // root as parent it returns the submenu items as a string array, so each cast expects
            // that exact type.
            string strRoot = (string)objAddin.EA_GetMenuItems(objRepository, "MainMenu", "");
            printMenuItem(objAddin, objRepository, "", strRoot);
            foreach (string strItem in (string[])objAddin.EA_GetMenuItems(objRepository, "MainMenu", strRoot))
            {
                printMenuItem(objAddin, objRepository, strRoot, strItem);
            }

            foreach (string strItem in lstClicks)
            {
                Console.WriteLine("EA_MenuClick: " + strItem);
                // Clicks go under the root menu, in command-line order.
                objAddin.EA_MenuClick(objRepository, "MainMenu", strRoot, strItem);
            }

            objAddin.EA_Disconnect();
            return 0;
        }

        /// <summary>
        /// Both flags start false, so an item whose state the add-in leaves unset prints as
        /// disabled; the checked flag is not printed, and items under a menu are indented by two
        /// spaces.
        /// </summary>
        private static void printMenuItem(SystemArchitectureAddin.Main objAddin, Repository objRepository, string strMenu, string strItem)
        {
            bool blnEnabled = false;
            bool blnChecked = false;
            objAddin.EA_GetMenuState(objRepository, "MainMenu", strMenu, strItem, ref blnEnabled, ref blnChecked);
            Console.WriteLine("menu " + (strMenu.Length > 0 ? "  " : "") + strItem + ": " + (blnEnabled ? "enabled" : "disabled"));
        }
    }
}
