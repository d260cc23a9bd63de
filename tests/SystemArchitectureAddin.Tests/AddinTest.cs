using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EA;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SystemArchitectureAddin.Tests
{
    /// <summary>
    /// Each test gets the add-in as EA loads it, with the extension directory in a fresh temporary folder.
    /// </summary>
    public abstract class AddinTest
    {
        protected readonly Main objAddin = new Main();
        protected readonly Repository objProject = new Repository(true, ObjectType.otModel);
        protected readonly string strExtensionDirectory;

        protected AddinTest()
        {
            // A GUID-named folder keeps each test's config and keys files apart. The variable is
            // process-wide, which is why parallel test runs are disabled above.
            string strConfigHome = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // This is set before EA_Connect so that connecting already points at the fresh folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", strConfigHome);
            strExtensionDirectory = Path.Combine(strConfigHome, "Sparx Systems", "System Architecture");
            objAddin.EA_Connect(objProject);
        }

        /// <summary>
        /// Writes the user config file with a trial started the given number of days ago.
        /// </summary>
        protected void startTrial(int intDaysAgo)
        {
            Directory.CreateDirectory(strExtensionDirectory);
            // The date is written as yyyy-MM-dd. 0 starts the trial today, and -1 starts it
            // tomorrow.
            File.WriteAllText(Path.Combine(strExtensionDirectory, "SystemArchitectureUser.config"),
                "<UserConfig><Trial Start=\"" + DateTime.Today.AddDays(-intDaysAgo).ToString("yyyy-MM-dd") + "\" /></UserConfig>");
        }

        /// <summary>
        /// Clicks an item of the add-in's menu.
        /// </summary>
        protected void click(string strItem)
        {
            objAddin.EA_MenuClick(objProject, "MainMenu", "-System Architecture", strItem);
        }

        /// <summary>
        /// Runs an action and answers each dialog it opens: a prompt or file dialog gets strAnswer and OK,
        /// a message box is closed. Returns the texts of the message boxes.
        /// </summary>
        protected static List<string> answerDialogs(Action action, string strAnswer = null)
        {
            List<string> lstMessages = new List<string>();
            HashSet<Form> setSeen = new HashSet<Form>();
            // A Windows Forms timer only ticks while a message loop runs, here the loop of a modal
            // dialog opened by the action. A dialog is answered on its second tick, 200 to 400 ms
            // after it appears.
            using (Timer tmrAnswer = new Timer { Interval = 200 })
            {
                tmrAnswer.Tick += (objSender, objArgs) =>
                {
                    // The list is copied because closing a form changes OpenForms during the loop.
                    foreach (Form frmDialog in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        // wait a tick, so that a dialog has finished loading before it is answered
                        if (setSeen.Add(frmDialog))
                        {
                            continue;
                        }

                        // Mono's message box keeps its text in the field msgbox_text
                        FieldInfo fldText = frmDialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (fldText != null)
                        {
                            lstMessages.Add((string)fldText.GetValue(frmDialog));
                            frmDialog.Close();
                            continue;
                        }
                        // Without an answer, every other dialog is closed, which cancels it.
                        if (strAnswer == null)
                        {
                            frmDialog.Close();
                            continue;
                        }

                        foreach (Control ctlField in frmDialog.Controls)
                        {
                            // Only fields that take typed text get the answer.
                            if (ctlField is TextBox || (ctlField is ComboBox cmbField && cmbField.DropDownStyle == ComboBoxStyle.DropDown))
                            {
                                ctlField.Text = strAnswer;
                            }
                        }
                        frmDialog.AcceptButton.PerformClick();
                    }
                };
                tmrAnswer.Start();
                // The action runs synchronously. Disposing the timer afterwards keeps it from
                // answering dialogs of a later call.
                action();
            }
            return lstMessages;
        }
    }
}
