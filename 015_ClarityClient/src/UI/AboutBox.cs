/*
 * Shows a fixed-size dialog with a centered label giving the product name and the executing
 * assembly's version, and an OK button docked at the bottom that closes the dialog with
 * DialogResult.OK.
 */
using System.Reflection;
using System.Windows.Forms;

namespace ClarityClient.UI
{
    /// <summary>The add-in's name and version.</summary>
    public class AboutBox : Form
    {
        public AboutBox()
        {
            var asm = Assembly.GetExecutingAssembly();
            Text = "About Clarity Client";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(320, 120);
            var label = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Text = "VelbeDor Clarity Client" + System.Environment.NewLine + "Version " + asm.GetName().Version
            };
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(label);
            Controls.Add(ok);
            // Pressing Enter clicks OK, which closes the dialog through its DialogResult.
            AcceptButton = ok;
        }
    }
}
