/*
 * Reads a form dictionary from a source document and keeps its resources, default appearance,
 * justification, calculation order, signature flags and field tree, then copies those settings
 * onto a target document's form. The constructor walks the dictionary once and builds the field
 * collection with this form as its owner. ApplyFormSettings later maps calculation-order
 * references to merged fields, first through an object cache and then through a recursive search.
 * Fonts from the resource dictionary are loaded lazily under a lock on the first GetFont call, and
 * AddFont uses the same name table, where the first name registered wins.
 */
using System;
using System.Collections;

using PdfMerging;

using ImageCodecs;
using Graphics.BelleTor;
using BelleTor.Forms;

namespace BelleTor.Merger.Forms
{
	/// <summary>
	/// Represents a form.
	/// </summary>
    internal class AcroForm
    {
        private PdfObjectBase formResources;
        private PdfObject2 defaultAppearance;
    private NumberObjectBase quadding;
    private AcroFieldCollection acroFields;
    private PdfArray calculationOrder;
    private bool needAppearances;
    private SignatureStatus signatureFlags;
 private PdfObject2 xfa;
    private bool fontsLoaded;
    private bool signedSignatureField;
        private Hashtable fontTable = new Hashtable();

    private int objectNumber = -1;

        private bool retainFormFieldJavaScript = true;

		/// <summary>
		/// Keys are matched by the number GetObjectNumber yields for each name, in one pass in
		/// dictionary order, and keys that match no case are ignored. Fields built in that pass
		/// receive this form before any later entries have been read.
		/// </summary>
		internal AcroForm(PdfDictionary dictionary)
		{
			for(EntryNode node = dictionary.Head; node != null; node = node.Next)
			{
				switch(node.Key.GetObjectNumber())
				{
					case 274:
						// Resources may sit inline as a dictionary or behind an indirect
						// reference. Any other kind leaves formResources null, and LoadFonts then
						// finds nothing.
						if(node.Value.PdfObjectType == PdfObjectKind.Dictionary)
						{
							formResources = new PdfResource(node.Value);
						}
						else if(node.Value.PdfObjectType == PdfObjectKind.IndirectReference)
						{
							IndirectReference reference = (IndirectReference) node.Value;
							formResources = reference.Document.IndirectObjects[reference].GetResource();
						}
						break;
					case 329541727:
						// Stored as read and OR-ed into the target's flags in ApplyFormSettings.
						signatureFlags = (SignatureStatus) ((NumberObjectBase) node.Value).GetIntValue();
						break;
					case 207:
						calculationOrder = (PdfArray) node.Value.Resolve();
						break;
					case 535705600:
						needAppearances = ((PdfBoolean) node.Value).GetValue();
						break;
					case 257:
						defaultAppearance = node.Value.Resolve();
						break;
					case 17:
						quadding = (NumberObjectBase) node.Value;
						break;
					case 98689:
						xfa = node.Value;
						break;
					case 111565591:
						// A value that resolves to a null object leaves Fields null rather than an
						// empty collection, so callers must check for null.
						if(node.Value.Resolve().PdfObjectType != PdfObjectKind.Null)
						{
							acroFields = new AcroFieldCollection(this, null, (PdfArray) node.Value.Resolve());
						}
						break;
				}
			}
      
	  objectNumber = dictionary.ObjectNumber;
		}

		/// <summary> 
		/// The fields collection.
		/// </summary>
		public AcroFieldCollection Fields
		{
			get
			{
				return acroFields;
			}
		}


		internal bool RetainFormFieldJavaScript
		{
			get
			{
				return retainFormFieldJavaScript;
			}
			set
			{
				retainFormFieldJavaScript = value;
			}
		}


    internal PdfArray CO
    {
      get
      {
        return calculationOrder;
      }
    }


    internal bool SignedSignatureField
    {
      get
      {
        return signedSignatureField;
      }
      set
      {
        signedSignatureField = value;
      }
    }
    
    internal PdfObjectBase DR
    {
      get
      {
        return formResources;
      }
    }
	//DA - the default appearance for the fields

    internal PdfObject2 DA
    {
      get
      {
        return defaultAppearance;
      }
    }
    //Q - The quadding (justification) to be used in displaying the field value.
    internal NumberObjectBase Q
    {
      get
      {
        return quadding;
      }
    }

    internal bool IsXfaForm
    {
      get
      {
        // Presence alone decides: any value stored under the matched key counts, whatever its type
        // or content.
        if (xfa != null)
        { return true; }
        return false;
      }
    }

    internal int ObjectNumber
    {
      get
      {
        return objectNumber;
      }
    }

    /// <summary>
    /// Depth-first search that returns the first field whose PdfFormField has the given object
    /// number, or null. It descends only into fields with no PdfFormField of their own, so children
    /// of a field already tied to a form field are never searched.
    /// </summary>
    private BelleTor.Forms.Annotation FindField(int objectNumber, FieldCollection fields)
    {
      for (int j = 0; j < fields.Count; j++)
      {
        BelleTor.Forms.Annotation field = fields[j];
        if (field.PdfFormField != null
          && field.PdfFormField.ObjectNumber == objectNumber)
        { return fields[j]; }

        if (field.PdfFormField == null)
        {
          if (field.HasChildFields)
          {
            FieldCollection tempFields = fields[j].ChildFields;
            field = FindField(objectNumber, tempFields);
            if (field != null)
            {
              return field;
            }
          }
        }

      }
      return null;
    }

    internal void ApplyFormSettings(PdfResources document, ObjectIndex objectCache, 
	  bool raiseIncompatibilityWarning)
    {
      // This only ever raises NeedsAppearances, so a false value here never clears a flag set by
      // another merged form.
      if (needAppearances)
      {
        document.GetFormSettings().NeedsAppearances = true;
      }
      // Flags accumulate across forms by bitwise OR, so a flag set by any source survives.
      document.GetFormSettings().SignatureFlags |= signatureFlags;

      // Each entry is read as an indirect reference. The cache is tried first and the tree search
      // is the fallback. References that match no field are skipped, so the target keeps the
      // source order minus the unmatched entries.
      if (objectCache != null && calculationOrder != null)
      {
        for (int i = 0; i < calculationOrder.Length; i++)
        {
          BelleTor.Forms.Annotation field = objectCache[((IndirectReference)calculationOrder[i]).ObjectNumber];
          if (field == null)
          {
            field = FindField(((IndirectReference)calculationOrder[i]).ObjectNumber,
              document.Form.Fields);
          }
          if (field != null)
          {
            document.Form.CalculationOrder.Add(field);
          }
        }
      }
      if (raiseIncompatibilityWarning)
      {
         document.Form.RaiseIncompatibilityWarning(xfa);
      }
    }
    private void LoadFonts()
    {
      // Locks the form and checks fontsLoaded again, so concurrent first calls from GetFont fill
      // the table only once.
      lock (this)
      {
        if (!fontsLoaded)
        {
          if (formResources != null && formResources is PdfResource)
          {
            PdfObject2 defaultResources = ((PdfResource)formResources).PdfObject;
            PdfObject2 fonts = null;
            PdfObject2 fontObject = null;
            if (defaultResources.PdfObjectType == PdfObjectKind.Dictionary)
            {
              for (EntryNode node = ((PdfDictionary)defaultResources).Head;
                node != null; node = node.Next)
              {
                // Only the first matching entry whose value resolves to a dictionary is read,
                // because the break below ends the scan there.
                if (node.Key.GetObjectNumber() == 1768372)
                {
                  fontObject = node.Value;
                  if (fontObject.PdfObjectType == PdfObjectKind.IndirectReference)
                  {
                    fonts = fontObject.Resolve();
                  }
                  else
                  {
                    fonts = fontObject;
                  }
                  if (fonts != null && fonts.PdfObjectType == PdfObjectKind.Dictionary)
                  {
                    for (EntryNode fontNode = ((PdfDictionary)fonts).Head;
                      fontNode != null; fontNode = fontNode.Next)
                    {
                      // Only fonts held by indirect reference are registered. Inline font
                      // dictionaries are skipped.
                      if (fontNode.Value.PdfObjectType == PdfObjectKind.IndirectReference)
                      {
                        FormMerging.FontAccessor subDictionary = new FormMerging.FontAccessor(fontNode.Value);
                        string fontName = string.Empty;
                        // A name with no '+', or with '+' as its first character, is used as it
                        // stands. Otherwise, as in ABCDEF+Arial where '+' sits at index 6, the
                        // name comes from the font object and stays empty if that object has none.
                        if (fontNode.Key.GetName().IndexOf('+') <= 0)
                        {
                          fontName = fontNode.Key.GetName();
                        }
                        else if (subDictionary.Font != null)
                        {
                          fontName = subDictionary.Font.Name;
                        }

                        // The first entry under a name wins, including any entry registered
                        // earlier through AddFont.
                        if (!fontTable.ContainsKey(fontName))
                        {
                          fontTable.Add(fontName, subDictionary);
                        }
                      }
                    }
                    break;
                  }
                }
              }
            }
          }
          // Set even when nothing was found, so the resources are not searched again.
          fontsLoaded = true;
        }
      }
    }
    internal PdfFont GetFont(string name)
    {
      // This check is unlocked, and LoadFonts repeats it under the lock.
      if (!fontsLoaded)
      {
        LoadFonts();
      }
      if (fontTable != null && fontTable.ContainsKey(name))
      { return ((PdfFont)fontTable[name]); }
      return null;
    }

    internal void AddFont(string name, PdfFont font)
    {
      // Existing names are kept, so this cannot replace a font already loaded from the resources.
      if (!fontTable.ContainsKey(name))
      {
        fontTable.Add(name, font);
      }
    }
	}
}
