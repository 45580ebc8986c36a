/*
 * Holds the settings for a signature form: the text font, the reason and location strings, a panel
 * layout choice, and left, right and full signature panels. HideAllText passes the call on to each
 * of the three panels, and the other members only store values.
 */
using Graphics.BelleTor;
using BelleTor.PageElements;
using BelleTor.PageElements.Forms;

namespace Core.BelleTor.Merger
{	
	internal class FormSettings
	{
		#region Variables

		private PdfFont font = PdfFont.Helvetica;
		private string reason;
		private string location;

		private SignaturePanelLayout panelLayout;

		/// <summary>
		/// Each panel is created once with a fixed set of flags and exposed only through a getter,
		/// so callers change a panel in place rather than replacing it.
		/// </summary>
		private SignaturePanel leftPanel = new SignaturePanel(false, true, false, false, false, false);
		private SignaturePanel rightPanel = new SignaturePanel(true, false, true, true, true, true);
		private SignaturePanel fullPanel = new SignaturePanel(false, false, false, false, false, false);

		#endregion

		#region Constructors

		public FormSettings()
		{}

		#endregion

		#region Methods

		public void HideAllText()
		{
			leftPanel.HideAllText();
			rightPanel.HideAllText();
			fullPanel.HideAllText();
		}

		#endregion

		#region Properties

		public SignaturePanelLayout PanelLayout
		{
			get
			{
				return panelLayout;
			}
			set
			{
				panelLayout = value;
			}
		}

		public SignaturePanel LeftPanel
		{
			get
			{
				return leftPanel;
			}
		}

		public SignaturePanel RightPanel
		{
			get
			{
				return rightPanel;
			}
		}

		public SignaturePanel FullPanel
		{
			get
			{
				return fullPanel;
			}
		}

		public string Reason
		{
			get
			{
				return reason;
			}
			set
			{
				reason = value;
			}
		}

		public string Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
			}
		}

		public PdfFont Font
		{
			get
			{
				return font;
			}
			set
			{
				// A null value is ignored, so Font keeps its previous value, starting from
				// Helvetica.
				if (value != null)
				{
					font = value;
				}
			}
		}

		#endregion
	}
}
