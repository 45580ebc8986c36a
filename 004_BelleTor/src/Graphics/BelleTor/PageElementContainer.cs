/*
 * Base layer holding page elements and drawing them between PDF q and Q operators, so graphics
 * state changed by the elements is restored afterwards.
 */
using Graphics.BelleTor;
using BelleTor.PageElements;

namespace Graphics.BelleTor
{
	internal class PageElementContainer {
		#region Fields (2)
		int id;
		ElementCollection elements = new ElementCollection ();
		#endregion

		#region Constructors (1)

		public PageElementContainer () {

		}

		#endregion

		#region Methods (1)

		// Public Methods (1) 


		public virtual void Draw(Core.BelleTor.IO.ContentWriter writer) {
			writer.Write_q_(true);
			elements.Draw(writer);
			writer.Write_Q(true);
		}

		#endregion

		#region Properties (3)

		// Public Properties (2) 


		public ElementCollection Elements {
			get {
				return elements;
			}
		}

		/// <summary>
		/// The page number is ignored here; subclasses such as EvenOddPageLayer override this to
		/// vary by page.
		/// </summary>
		public virtual bool HasPageElements(int pageNumber) {
			return this.elements.Count > 0;
		}

		// Internal Properties (1) 

		internal virtual int Id {
			get {
				return this.id;
			}
		}
		#endregion
	}
}
