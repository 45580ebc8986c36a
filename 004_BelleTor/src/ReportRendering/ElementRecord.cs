/*
 * A singly linked list node that holds one document element and can clone that element without
 * copying the link.
 */
using Graphics.BelleTor;
using BelleTor.PageElements;

namespace ReportRendering
{
	internal class ElementRecord
	{
		private DocumentElement _ePageElement;
		private ElementRecord _Next;

		internal ElementRecord(DocumentElement ePageElement)
		{
			this._ePageElement = ePageElement;
		}

		internal DocumentElement PageElement
		{
			get{ return this._ePageElement; }
		}

		internal ElementRecord Next
		{
			get{ return this._Next; }
			set{ this._Next = value; }
		}

		#region Methods

		/// <summary>
		/// The clone's Next is left null, so only this node is copied, not the rest of the chain.
		/// </summary>
		internal ElementRecord CloneNode()		
		{
			return new ElementRecord ( this._ePageElement.Clone ( ) );
		}
		
		#endregion Methods
	}
}
