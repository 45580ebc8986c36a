using System;
using Graphics.BelleTor;


namespace Graphics.BelleTor
{
	/// <summary>
	/// Navigates to a World Wide Web Uniform Resource Locator (URL) or other URI.
	/// </summary>
	internal class UriAction : PdfAction
	{
		private string url;

		/// <summary>
		/// Initializes an instance of this class.
		/// </summary>
		/// <param name="url">A String specifying the URL to navigate to.</param>
		public UriAction( string url )
		{
			this.url = url;
		}


		/// <summary>
		/// Gets or sets the URL or URI to navigate to.
		/// </summary>
		public string URL
		{
			get
			{
				return url;
			}
			set
			{
				url = value;
			}

		}

		/// <summary>
		/// Outputs the action.
		/// </summary>
		/// <param name="writer">An instance of <see cref="Core.BelleTor.IO.PdfWriter"/>.</param>
		public override void Draw( Core.BelleTor.IO.PdfWriter writer )
		{
			writer.WriteDictionaryOpen();
			writer.WriteName( PdfObject.TypeKey );
			writer.WriteName( actionName );
 			// The action subtype key is written as a one-byte name.
 			writer.WriteName( ( byte ) 'S' );
 			writer.WriteName( uriName );
			writer.WriteName( uriName );
			writer.WriteText( url );

			// A chained action is written inline as a nested dictionary through its own Draw, so
			// any chain it holds is written out recursively.
			if( NextAction != null )
			{
				writer.WriteName( PdfObject.NextKey );
				NextAction.Draw( writer );
			}


			// The dictionary closes only after the optional next action, so that nested entry
			// stays inside this action.
			writer.WriteDictionaryClose();
		}

		private static byte[] actionName = new byte[] { (byte)'A', (byte)'c', (byte)'t', (byte)'i', (byte)'o', (byte)'n' };
		private static byte[] uriName = new byte[] { (byte)'U', (byte)'R', (byte)'I' };
	}
}
