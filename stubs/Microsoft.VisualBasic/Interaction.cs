// Stand-in for Microsoft.VisualBasic's Interaction.InputBox, which Debian's Mono ships no implementation of.
// It holds the one member the add-in calls: a modal prompt with a text box, OK and Cancel.
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.VisualBasic
{
    public static class Interaction
    {
        /// <summary>
        /// Shows a modal prompt and returns the text entered on OK, or an empty string on Cancel.
        /// </summary>
        /// <param name="Prompt">The text above the text box.</param>
        /// <param name="Title">The caption of the prompt.</param>
        /// <param name="DefaultResponse">The text the text box holds at first.</param>
        /// <param name="XPos">The left edge on the screen; -1 centres the prompt.</param>
        /// <param name="YPos">The top edge on the screen; -1 centres the prompt.</param>
        public static string InputBox(string Prompt, string Title = "", string DefaultResponse = "", int XPos = -1, int YPos = -1)
        {
            using (Form frmPrompt = new Form())
            {
                Label lblPrompt = new Label { Text = Prompt, Left = 10, Top = 10, Width = 300 };
                TextBox txtResponse = new TextBox { Text = DefaultResponse, Left = 10, Top = 40, Width = 300 };
                Button btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 150, Top = 75 };
                Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 235, Top = 75 };

                frmPrompt.Text = Title;
                frmPrompt.ClientSize = new Size(320, 110);
                frmPrompt.FormBorderStyle = FormBorderStyle.FixedDialog;
                frmPrompt.MinimizeBox = false;
                frmPrompt.MaximizeBox = false;
                frmPrompt.Controls.AddRange(new Control[] { lblPrompt, txtResponse, btnOk, btnCancel });
                frmPrompt.AcceptButton = btnOk;
                frmPrompt.CancelButton = btnCancel;

                if (XPos == -1 && YPos == -1)
                {
                    frmPrompt.StartPosition = FormStartPosition.CenterScreen;
                }
                else
                {
                    frmPrompt.StartPosition = FormStartPosition.Manual;
                    frmPrompt.Location = new Point(XPos, YPos);
                }

                return frmPrompt.ShowDialog() == DialogResult.OK ? txtResponse.Text : string.Empty;
            }
        }
    }
}
