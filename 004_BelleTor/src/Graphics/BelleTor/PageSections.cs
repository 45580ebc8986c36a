/*
 * Keeps page-label sections in the order they are begun and writes them as a PageLabels dictionary
 * holding a Nums array. Each Begin or AddSection call first closes the open section by setting its
 * TotalPages, then makes the new section current. The list is created on the first call, and if
 * the document already has pages at that point a default section is put first.
 */
using System.Collections;

using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
	///<summary>
	///Represents an index of all of the labels in the document.
	///</summary>
	internal class PageSections
	{
		/// <summary>
		/// Null until the first Begin or AddSection call; Count and WritePageLabels treat null as
		/// having no sections.
		/// </summary>
		private ArrayList sections;
		private PdfResources document;
		/// <summary>
		/// The last section added, which is the one closed when the next section starts.
		/// </summary>
		private PageSection currentSection;

		internal PageSections(PdfResources document)
		{
			this.document = document;
		}

		///<overloads>
		///<summary>
		///Begins a new section which is used to change the numbering
		///style, prefix, and template. Returns the updated section. 
		///</summary>
		///</overloads>
		public PageSection Begin()
		{
			return Begin(SectionNumberStyle.Numeric, string.Empty, null);
		}

		public PageSection Begin(SectionNumberStyle numberingStyle)
		{
			return Begin(numberingStyle, string.Empty, null);
		}

		public PageSection Begin(string prefix)
		{
			return Begin(SectionNumberStyle.Numeric, prefix, null);
		}

		public PageSection Begin(PageElementContainer template)
		{
			return Begin(SectionNumberStyle.Numeric, string.Empty, template);
		}

		public PageSection Begin(SectionNumberStyle numberingStyle, string prefix)
		{
			return Begin(numberingStyle, prefix, null);		
		}

		public PageSection Begin(SectionNumberStyle numberingStyle, PageElementContainer template)
		{
			return Begin(numberingStyle, string.Empty, template);		
		}

		public PageSection Begin(string prefix, PageElementContainer template)
		{
			return Begin(SectionNumberStyle.Numeric, prefix, template);		
		}

		public PageSection Begin(SectionNumberStyle numberingStyle, string prefix, PageElementContainer template)
		{
			if (sections == null)
			{
				sections = new ArrayList();
				// Pages were added before any section existed, so a leading default section is
				// added for them ahead of the new one.
				if (document.Pages.Count > 0)
				{
					currentSection = new PageSection();
					sections.Add(currentSection);
				}
			}

			// This is null only when the list was just created for a document with no pages, so
			// there is nothing to close.
			if (currentSection != null)
			{
				CloseSection(document.Pages.Count);
			}

			// The new section starts at the current page count. With 5 pages so far it gets
			// PageIndex 5, and the previous section was closed at a total of 5.
			currentSection = new PageSection(document.Pages.Count, numberingStyle, prefix, template);
			sections.Add(currentSection);
			
			return currentSection;
		}

		///<summary>
		///Internal
		///</summary>
		internal void AddSection(int index, PageSection section)
		{
			if (sections == null)
			{
				sections = new ArrayList();
				if (document.Pages.Count > 0)
				{
					currentSection = new PageSection();
					sections.Add(currentSection);
				}
			}
			
			if (currentSection != null)
			{
				CloseSection(index);
			}

			currentSection = section;
			sections.Add(currentSection);
		}
		
		///<summary>
		///Internal
		///</summary>
		internal PageSection this[int index]
		{
			get
			{
				return (PageSection)sections[index];
			}
		}

		///<summary>
		///Gets the current section.
		///</summary>
		internal PageSection CurrentSection
		{
			get
			{
				return currentSection;
			}
		}

		///<summary>
		///Returns the number of sections.
		///</summary>
		internal int Count
		{
			get
			{
				if (sections != null)
				{
					return sections.Count;
				}

				return 0;
			}
		}
		
		///<summary>
		///Internal
		///</summary>
		internal void CloseSection(int total)
		{
			// Requires an open section. For example, a section with PageIndex 3 closed at a total
			// of 10 gets TotalPages 7.
			currentSection.TotalPages = total - currentSection.PageIndex;
		}

		///<summary>
		///Internal
		///</summary>
		internal void WritePageLabels(PdfWriter writer)
		{
			if (sections ==  null)
			{
				return;
			}

			writer.WriteName(PageLabels);
			writer.WriteDictionaryOpen();
			writer.WriteName(Nums);
			writer.WriteArrayOpen();
			foreach (PageSection section in sections)
			{
				section.Draw(writer);
			}
			writer.WriteArrayClose();
			writer.WriteDictionaryClose();			
		}

		///<summary>
		///PageLabels
		///</summary>
		static private byte[] PageLabels = new byte[] { (byte)'P', (byte)'a', (byte)'g', (byte)'e', (byte)'L', (byte)'a', (byte)'b', (byte)'e', (byte)'l', (byte)'s' };
		
		///<summary>
		///Nums
		///</summary>
		static private byte[] Nums = new byte[] { (byte)'N', (byte)'u', (byte)'m', (byte)'s' };

	}	
}
