/*
 * Models a signature field widget. When built with a form, it resolves the field's signature
 * value, marks the form as holding a signed signature field, and reads the contents, byte ranges,
 * filter, sub-filter and signing time from that value. The properties expose the parsed data, and
 * CoversEntirePdf compares the byte ranges with the position of the contents string to tell
 * whether the signed ranges span the file around it.
 */
using PdfMerging;

using Core.BelleTor.Merger;
using BelleTor.Forms;

namespace BelleTor.Merger.Forms
{
	/// <summary>
	/// Represents a pdf form signature field.
	/// </summary>
    internal class SignatureField : AnnotationField
	{

    private PdfObject2 signatureDictionary;
    
    private ByteRange[] byteRanges;

    private string subFilter;

    private string filter;

    private string timestamp;

    private StringObjectBase contents;

    internal SignatureField(AcroForm form, int objectNumber, AnnotationField parent, PdfDictionary dictionary)
      : base(form, objectNumber, parent, dictionary)
		{
			// With no form nothing is parsed, so Signed is false and every parsed property stays
			// null.
			if(form != null)
			{
				for(EntryNode node = dictionary.Head; node != null; node = node.Next)
				{
					int nameFragment = node.Key.GetObjectNumber();
					switch(nameFragment)
					{
						case 22:
							this.signatureDictionary = node.Value.Resolve();
							if(signatureDictionary != null)
							{
								// Set before parsing, so the form is flagged even if parsing then
								// throws.
								form.SignedSignatureField = true;
								ParseSignatureDictionary();
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Throws MergeException when the value is present but is not a dictionary.
		/// </summary>
		internal void ParseSignatureDictionary()
    {
      if(signatureDictionary != null)
      {
        // Non-dictionary values, such as arrays or strings, reach the throw below.
        if (signatureDictionary.PdfObjectType == PdfObjectKind.Dictionary)
        {

          for (EntryNode node = (signatureDictionary.Resolve() as PdfDictionary).Head;
            node != null; node = node.Next)
          {

            if (node.Key.PdfObjectType == PdfObjectKind.Name)
            {
              switch (node.Key.GetName())
              {
                case "Contents":
                  {
                    // A Contents value of any other type is ignored, which leaves Signed false.
                    if (node.Value.PdfObjectType == PdfObjectKind.String)
                    {
                      this.contents = (StringObjectBase)node.Value;
                    }

                    break;
                  }
                case "ByteRange":
                  {
                    PdfArray byteRange = node.Value.Resolve() as PdfArray;
                    // Only an array of exactly four numbers is used, read as two start/length
                    // pairs: for [0 840 960 240] the ranges are (0,840) and (960,240). Any other
                    // shape leaves Range null.
                    if (byteRange.Length == 4
                      && byteRange[0].PdfObjectType == PdfObjectKind.Number
                      && byteRange[1].PdfObjectType == PdfObjectKind.Number
                      && byteRange[2].PdfObjectType == PdfObjectKind.Number
                      && byteRange[3].PdfObjectType == PdfObjectKind.Number)
                    {
                      byteRanges = new ByteRange[2];
                      byteRanges[0] = new ByteRange(((NumberObjectBase)byteRange[0]).GetIntValue(),
                        ((NumberObjectBase)byteRange[1]).GetIntValue());
                      byteRanges[1] = new ByteRange(((NumberObjectBase)byteRange[2]).GetIntValue(),
                        ((NumberObjectBase)byteRange[3]).GetIntValue());
                    }
                    break;
                  }
                case "SubFilter":
                  {
                    NameObjectBase temp = node.Value as NameObjectBase;
                    // The first value read is kept and later ones are ignored.
                    if (this.subFilter == null)
                    {
                      this.subFilter = temp.GetName();
                    }
                    break;
                  }
                case "Filter":
                  {
                    NameObjectBase temp = node.Value as NameObjectBase;
                    if (this.filter == null)
                    {
                      this.filter = temp.GetName();
                    }
                    break;
                  }
                case "M":
                  {
                    StringObjectBase temp = node.Value as StringObjectBase;
                    if (temp != null)
                    {
                      this.timestamp = temp.GetText();
                    }

                    break;
                  }
              }
            }
          }
        }
        else
        { throw new MergeException("Unsupported signature object type."); }
			}
		}

    public bool Signed
    {
      get
      {
        // True as soon as a string contents was captured; the signature itself is not verified
        // here.
        return contents != null;
      }
    }

    public byte[] SignatureContent
    {
      get
      {
        if(contents != null)
        { return contents.GetRawBytes(); }
        return null;
      }
    }

    public ByteRange[] Range
    {
      get
      {
        return byteRanges;
      }
    }

		public string SubFilter
    {
			get
      {
				return subFilter;
      }
    }

    public string Filter
    {
      get
      {
        return filter;
      }
    }
		public string Timestamp
    {
			get
      {
				return timestamp;
      }
    }

    public bool CoversEntirePdf
    {
      get
      {
        // The first range must start at 0 and end where the contents starts, and the second must
        // start right after the contents and reach at least LastEofPosition. With contents at
        // offset 840 and length 120, the second range must start at 960, and with LastEofPosition
        // 1200 its length must be at least 240.
        if( byteRanges != null
          && byteRanges.Length == 2
          && byteRanges[0].StartIndex == 0
          && byteRanges[0].Length == contents.StartOffset
          && byteRanges[1].StartIndex == contents.StartOffset + contents.Length
          && byteRanges[1].StartIndex + byteRanges[1].Length >= contents.LastEofPosition
          )
        {
          return true;
        }
        return false;
      }
    }

    internal override BelleTor.Forms.Annotation CreateFormField(int terminalFieldSiblingIndex)
		{
      // Each signature field merges as a MergedFormFieldAnnotation built from this field and its
      // index among its terminal siblings.
      return new FormMerging.MergedFormFieldAnnotation(this,  terminalFieldSiblingIndex);
		}

    internal override bool IsSignatureField
    {
      get
      {
        return true;
      }
    }
  }
}
