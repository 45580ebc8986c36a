/*
 * Exception types for the library's errors; EmptyDocumentException derives from ColorException, so
 * handlers catching ColorException also receive it.
 */
using System;

namespace Graphics.BelleTor
{
	internal class EmptyDocumentException : Graphics.BelleTor.ColorException {
		public EmptyDocumentException (string message):base(message) {

		}
	}
	internal class ColorException : System.Exception {
		public ColorException (string message):base(message) {

		}
		internal ColorException (string message, Exception innerException):base(message, innerException) {

		}
	}
}
