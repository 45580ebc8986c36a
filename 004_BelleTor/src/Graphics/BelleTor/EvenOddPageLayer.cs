/*
 * Layer that draws its shared elements on every page and adds either the even or the odd
 * collection depending on the current page number.
 */
using Graphics.BelleTor;
using BelleTor.PageElements;

namespace Graphics.BelleTor
{
	internal class EvenOddPageLayer : PageElementContainer {
		ElementCollection evenElements = new ElementCollection();
		ElementCollection oddElements = new ElementCollection();

		public ElementCollection EvenElements {
			get {
				return evenElements;
			}
		}

		public ElementCollection OddElements {
			get {
				return oddElements;
			}
		}

		public EvenOddPageLayer ()
			: base() {

		}

		public override void
		Draw(Core.BelleTor.IO.ContentWriter writer) {
			writer.Write_q_(true);
			this.Elements.Draw(writer);
			// Even page numbers such as 2 use EvenElements, while odd ones such as 1 or 3 use
			// OddElements.
			if (writer.PageNumber % 2 == 0) {
				evenElements.Draw(writer);
			} else {
				oddElements.Draw(writer);
			}
			writer.Write_Q(true);
		}

		/// <summary>
		/// Follows the same parity rule as Draw, and shared elements count for every page.
		/// </summary>
		public override bool HasPageElements(int pageNumber) {
			if (this.Elements.Count > 0)
				return true;
			if ((pageNumber % 2) == 0)
				return evenElements.Count > 0;
			return oddElements.Count > 0;
		}
	}
}
