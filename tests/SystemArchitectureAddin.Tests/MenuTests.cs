/*
 * Tests the add-in's main-menu callbacks against two repositories: objProject from the AddinTest
 * base and objNoProject, built here for the no-project case. Each test calls the EA_ entry points
 * directly and checks the returned strings, arrays or flags. Calls that may raise dialogs are
 * wrapped in answerDialogs, which returns the messages shown. isEnabled reduces EA_GetMenuState to
 * its enabled flag.
 */
using System.Collections.Generic;
using EA;
using SystemArchitectureAddin.Properties;
using Xunit;

namespace SystemArchitectureAddin.Tests
{
    public class MenuTests : AddinTest
    {
        private readonly Repository objNoProject = new Repository(false, ObjectType.otNone);

        [Fact]
        public void menuListsItsItemsWithAndWithoutProject()
        {
            foreach (Repository objRepository in new[] { objProject, objNoProject })
            {
                // An empty location yields the top-level entry; the leading dash marks it as a
                // submenu in EA's menu convention.
                Assert.Equal("-System Architecture", objAddin.EA_GetMenuItems(objRepository, "MainMenu", ""));
                Assert.Equal(new[] { "Load License File", "Documentation", "EULA", "About" },
                    objAddin.EA_GetMenuItems(objRepository, "MainMenu", "-System Architecture"));
                // A location the add-in does not recognise yields an empty string.
                Assert.Equal("", objAddin.EA_GetMenuItems(objRepository, "MainMenu", "Other"));
            }
        }

        [Fact]
        public void packageContextValidatesTheLicenceFirst()
        {
            startTrial(0);
            // After startTrial(0), the shared objAddin shows no dialogs when building the submenu.
            Assert.Empty(answerDialogs(() => objAddin.EA_GetMenuItems(objProject, "MainMenu", "-System Architecture")));

            // A new Main on a repository built with true and otPackage shows exactly one message,
            // the trial notice formatted with 30 days.
            List<string> lstMessages = answerDialogs(() => new Main().EA_GetMenuItems(
                new Repository(true, ObjectType.otPackage), "MainMenu", "-System Architecture"));
            Assert.Equal(new[] { string.Format(Resources.TrialVersionRemainingDays, 30) }, lstMessages);
        }

        [Fact]
        public void ownItemsAreEnabledOthersOnlyWithAProject()
        {
            // "Info" is not among the listed items, yet it is still reported enabled without a
            // project.
            foreach (string strItem in new[] { "Load License File", "Documentation", "EULA", "About", "Info" })
            {
                Assert.True(isEnabled(objNoProject, strItem));
            }
            // The submenu header alone depends on the repository: disabled for objNoProject,
            // enabled for objProject.
            Assert.False(isEnabled(objNoProject, "-System Architecture"));
            Assert.True(isEnabled(objProject, "-System Architecture"));
        }

        [Fact]
        public void sharedAddinNameIsTheProductAcronym()
        {
            Assert.Equal("SA", objAddin.EA_GetSharedAddinName(objProject));
        }

        [Fact]
        public void connectAndDisconnect()
        {
            Assert.Equal("", new Main().EA_Connect(objProject));
            // EA_Disconnect returns nothing, so this step passes as long as it does not throw.
            objAddin.EA_Disconnect();
        }

        /// <summary>
        /// The checked flag is filled in by the call but ignored.
        /// </summary>
        private bool isEnabled(Repository objRepository, string strItem)
        {
            bool blnEnabled = false;
            bool blnChecked = false;
            objAddin.EA_GetMenuState(objRepository, "MainMenu", "-System Architecture", strItem, ref blnEnabled, ref blnChecked);
            return blnEnabled;
        }
    }
}
