/*
 * Edits a ClaritySettings object in a property grid. OK calls SaveSettings, which saves the edited
 * object, copies it onto the running add-in's settings and closes the dialog. When the settings
 * aren't user modifiable, the grid and OK are disabled and only Cancel works.
 */
using System;
using System.Windows.Forms;

namespace ClarityClient.UI
{
    /// <summary>
    /// Shows the add-in's settings (a copy read from the settings files); OK saves them
    /// (ClaritySettings.Save) and hands them to the running add-in, when the user may change them.
    /// </summary>
    public class SettingsForm : Form
    {
        internal readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
        internal readonly Button btnOK = new Button { Text = "OK" };
        internal readonly Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
        /// <summary>
        /// The object the grid edits; _live only changes when this object is saved.
        /// </summary>
        private readonly ClaritySettings _settings;
        /// <summary>
        /// May be null, in which case only the save happens.
        /// </summary>
        private readonly ClaritySettings _live;

        public SettingsForm() : this(new ClaritySettings(), ExternalApp.GetClaritySettings())
        {
        }

        internal SettingsForm(ClaritySettings settings, ClaritySettings live)
        {
            _settings = settings;
            _live = live;
            Text = "Clarity Client Settings" + (settings.UserModifiable ? "" : " (NOT ALLOWED)");
            ClientSize = new System.Drawing.Size(420, 480);
            grid.SelectedObject = settings;
            grid.Enabled = settings.UserModifiable;
            btnOK.Enabled = settings.UserModifiable;
            // OK has no DialogResult of its own, so the form closes only when SaveSettings
            // succeeds.
            btnOK.Click += (s, e) => SaveSettings();
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            Controls.Add(grid);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        internal void SaveSettings()
        {
            try
            {
                // Save comes first: if it throws, the live settings stay unchanged and the form
                // stays open with the message.
                _settings.Save();
                if (_live != null) _settings.CopyTo(_live);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Unable to save the settings: " + ex.Message, Text);
            }
        }
    }
}
