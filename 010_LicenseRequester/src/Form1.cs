using System;
using System.Drawing;
using System.Windows.Forms;

namespace LicenseRequester
{
	/// <summary>
	/// The tool's message dialog: shows the text it is given and closes on OK.
	/// </summary>
	public class Form1 : Form
	{
		private readonly TextBox txtMessage;

		public Form1(string message)
		{
			Text = "License Requester";
			ClientSize = new Size(460, 220);
			StartPosition = FormStartPosition.CenterScreen;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;

			// Line breaks are collapsed to "\n" first and then expanded. So "a\r\nb" becomes
			// "a\nb" and then "a" + NewLine + "b", with no stray "\r". A null message throws here.
			txtMessage = new TextBox
			{
				Multiline = true,
				ReadOnly = true,
				ScrollBars = ScrollBars.Vertical,
				Text = message.Replace("\r\n", "\n").Replace("\n", Environment.NewLine),
				Location = new Point(12, 12),
				Size = new Size(436, 160),
				Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom
			};
			// Right edge: 373 + the default button width of 75 = 448, which lines up with the text
			// box's 12 + 436.
			Button btnOk = new Button
			{
				Text = "OK",
				DialogResult = DialogResult.OK,
				Location = new Point(373, 184),
				Anchor = AnchorStyles.Bottom | AnchorStyles.Right
			};
			Controls.Add(txtMessage);
			Controls.Add(btnOk);
			AcceptButton = btnOk;
		}
	}
}
