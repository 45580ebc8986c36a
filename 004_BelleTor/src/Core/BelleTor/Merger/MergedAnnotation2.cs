using System;
using System.Xml.Serialization;
using Graphics.BelleTor;
using Core.BelleTor.Merger;
using ceTe.BelleTor.Merger.Parser;
using BelleTor.PageElements;
using ImageCodecs;
using PdfMerging;

namespace Core.BelleTor.Merger
{
	/// <summary>
	/// Represents an import Note annotation.
	/// </summary>
	internal class MergedAnnotation2 : MergedAnnotation, IAnnotationInfo 
	{
		private string name;
		private bool open;
		private string author;

		/// <summary>
		/// Walks every entry of the dictionary. The name and author entries are marked Include =
		/// false; the open entry keeps its Include flag unchanged.
		/// </summary>
		internal MergedAnnotation2( PageAnnotations list, int index, PdfDictionary dictionary, ConditionalPdfPage pdfPage ) : base( list, index, dictionary, pdfPage )
		{
			for ( EntryNode current = dictionary.Head; current != null; current = current.Next )
			{
				switch ( current.Key.GetObjectNumber() )
				{
					case 3808101:
						// The name is read from either a name object or a string object. Any other
						// type leaves name null, so Type returns NoteIcon.None.
						if ( current.Value.PdfObjectType == PdfObjectKind.Name )
							name = ((NameObjectBase)current.Value.Resolve()).GetName();
						else if ( current.Value.PdfObjectType == PdfObjectKind.String )
							name = ((StringObjectBase)current.Value.Resolve()).GetText();

						current.Include = false;
						break;
					// When this key is absent, open stays false.
					case 4131182:
						open = ((PdfBoolean)current.Value.Resolve()).GetValue();
						continue;
					case 20:
						// The value must resolve to a string object, or the cast throws.
						author = ((StringObjectBase)current.Value.Resolve()).GetText();
						current.Include = false;
						break;
 				}
			}
		}

		bool IAnnotationInfo.IsNoteAnnotation
		{
			get
			{
				return true;
			}
		}

		bool IAnnotationInfo.IsWidgetAnnotation
		{
			get
			{
				return false;
			}
		}
 
		/// <summary>
		/// Gets a Boolean indicating whether the text annotation is initially expanded, or in the 
		/// form of a closed icon.
		/// </summary>
		public bool Open
		{
			get
			{
				return open;
			}
		}

		/// <summary>
		/// Gets a TextAnnotationType enumeration indicating the type of the text annotation.  
		/// </summary>
		public NoteIcon Type
		{
			get
			{
				// Matching is exact and case sensitive. A null or unlisted name falls to the
				// default, NoteIcon.None.
				switch ( name )
				{
					case "Comment":
						return NoteIcon.Comment;
					case "Help":
						return NoteIcon.Help;
					case "Insert":
						return NoteIcon.Insert;
					case "Key":
						return NoteIcon.Key;
					case "NewParagraph":
						return NoteIcon.NewParagraph;
					case "Note":
						return NoteIcon.Note;
					case "Paragraph":
						return NoteIcon.Paragraph;
					default:
						return NoteIcon.None;
				}
			}
		}

		/// <summary>
		/// Gets the author of the text annotation.
		/// </summary>
		public string Author
		{
			get
			{
				return author;
			}
			set
			{
				author = value;
			}
		}

		internal string Name
		{
			get
			{
				return name;
			}
		}
	}
}
