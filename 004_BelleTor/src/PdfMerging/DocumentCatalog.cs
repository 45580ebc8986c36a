/*
 * Reads a document catalog dictionary once, in the constructor, and moves the entries the merger
 * handles itself into fields. Most of those entries are marked Include = false, so they are left
 * out when the catalog dictionary is written. Entries are matched by the integer key that
 * GetObjectNumber returns for each name. The Apply methods later copy the captured values onto a
 * target document, and properties such as Pages, Outlines and AcroForm hand them to other code.
 * LoadAttachments is separate: it walks the embedded-files name tree found during construction and
 * adds each file to the merge document.
 */
namespace PdfMerging
{
	internal class DocumentCatalog
	{
		private PdfDictionary pages;
		private PdfObject2 acroForm;
		private PdfObject2 outlines;
		private PdfDictionary viewerPreferences;
		private PdfDictionary pageLabels;
		private PageLabelCollection pageLabelCollection;
		private PdfObject2 pageLayout;
		private PdfObject2 pageMode;
		private PdfObject2 openAction;
		private StringObjectBase language;
		private IndirectReference info;
		private PdfArray fileIds;
		private PdfDictionary rootDictionary;
		private PdfDictionary namesDictionary;
		private PdfDictionary javaScripts;
		private PdfDictionary embeddedFilesTree;
		private PdfDictionary ocProperties;
		private PdfDictionary ocDefaultConfiguration;
		private PdfArray ocGroups;
		private PdfArray ocConfigurations;
		private PdfDictionary structureTreeRoot;
		private PdfDictionary markInfo;
		private bool hasMarked;
		private bool needsRendering;
		private Core.BelleTor.Merger.MergeDocument mergeDocument;
		private PdfDictionary collection;
		private PdfDictionary embeddedFiles;
		private PdfDictionary docMdp;
		private IndirectReference dss;
		private int version = -1;

		/// <summary>
		/// Walks the root dictionary's entries in order, so a later duplicate key overwrites the
		/// field an earlier one set. A value that resolves to an unexpected type makes the cast
		/// throw.
		/// </summary>
		internal DocumentCatalog(Pdf.Parsing.ObjectHandle manager, IndirectReference xRef, Core.BelleTor.Merger.MergeDocument mergeDoc)
		{
			mergeDocument = mergeDoc;
			rootDictionary = (PdfDictionary) xRef.Resolve();
			for (EntryNode item = rootDictionary.Head; item != null; item = item.Next)
			{
				NameObjectBase pdfName;
				PdfObject2 pdfObject;
				int key = item.Key.GetObjectNumber();
				switch (key)
				{
					case 379004679:	// Version
						// Include = false makes EntryNode.WriteEntry skip this entry when the
						// catalog is written; the value lives on in a field instead.
						item.Include = false;
						pdfName = (NameObjectBase) item.Value.Resolve();
						// The version name is turned into an int through GetGeneration with the
						// parser handle; ApplyViewerSettings later compares it with the target's
						// PdfVersion.
						version = pdfName.GetGeneration(manager);
						continue;
					case 5479461:
						item.Include = false;
						continue;
					case 277248371: // Pages
						pages = (PdfDictionary) item.Value.Resolve();
						item.Include = false;
						continue;
					case 26072939:	// AcroForm
						acroForm = item.Value;
						item.Include = false;
						continue;
					case 265658970:	// Outlines
						outlines = item.Value;
						item.Include = false;
						continue;
					case 19867219:	// ViewerPreferences
						viewerPreferences = (PdfDictionary) item.Value.Resolve();
						item.Include = false;
						continue;
					case 822878847: // PageLabels
						pageLabels = (PdfDictionary) item.Value.Resolve();
						item.Include = false;
						continue;
					case 828408888: // PageLayout
						pageLayout = item.Value;
						item.Include = false;
						continue;
					case 277119080: // PageMode
						pageMode = item.Value;
						item.Include = false;
						continue;
					case 739295343: // OpenAction
						openAction = item.Value;
						item.Include = false;
						continue;
					// Only an indirect reference is kept in info; a direct value is dropped, but
					// the entry is excluded from output either way.
					case 227890501:
						if (item.Value.PdfObjectType == PdfObjectKind.ReferenceUpdatedObject)
						{
							info = (IndirectReference) item.Value;
						}
						item.Include = false;
						continue;
					case 1005800483:
						fileIds = (PdfArray) item.Value.Resolve();
						item.Include = false;
						continue;
					case 243718515:	// Names
						namesDictionary = (PdfDictionary) item.Value.Resolve();
						ReadNameTrees(namesDictionary);
						FindEmbeddedFilesTree(namesDictionary);
						item.Include = false;
						continue;
					case 3283879:	// Lang
						language = (StringObjectBase) item.Value.Resolve();
						item.Include = false;
						continue;
					// docMdp is set only when the resolved object is a stream; the entry is
					// excluded from output either way.
					case 278342515:
						pdfObject = item.Value.Resolve();
						if (pdfObject.PdfObjectType == PdfObjectKind.Stream)
						{
							docMdp = (PdfDictionary) pdfObject;
						}
						item.Include = false;
						continue;
					case 1067067637: // OCProperties
						ocProperties = (PdfDictionary) item.Value.Resolve();
						ReadOptionalContent(ocProperties);
						item.Include = false;
						continue;
					case 667615218:	// StructTreeRoot
						// Only a reference is handled here: it is excluded from output and kept
						// when it resolves to a stream. A direct value stays included, and
						// structureTreeRoot stays null.
						if (item.Value.PdfObjectType == PdfObjectKind.ReferenceUpdatedObject)
						{
							PdfObject2 pdfItem = item.Value.Resolve();
							if(pdfItem !=null && pdfItem.PdfObjectType == PdfObjectKind.Stream)
								structureTreeRoot = (PdfDictionary) pdfItem;
							item.Include = false;
						}
						continue;
					case 226870118: // MarkInfo
						markInfo = (PdfDictionary) item.Value.Resolve();
						item.Include = false;
						continue;
					// Only a direct boolean sets needsRendering; this entry, like Collection and
					// DSS below, stays included in output.
					case 483011505:
						if (item.Value.PdfObjectType == PdfObjectKind.PdfBoolean)
						{
							needsRendering = ((PdfBoolean) item.Value).GetValue();
						}
						continue;
					// Any collection first marks the merge document as a Package;
					// ReadCollectionType may then switch it to the portfolio type.
					case 543969483:	// Collection
						collection = (PdfDictionary) item.Value.Resolve();
						mergeDoc.CollectionType = Core.BelleTor.Merger.DocumentCollectionType.Package;
						ReadCollectionType();
						continue;
					case 17619: // DSS
						dss = (IndirectReference) item.Value;
						continue;
					default:
						continue;
				}
			}
		}

		/// <summary>
		/// Finds the first collection entry with key 5937527 and passes its resolved name to
		/// ApplyCollectionView; without that entry the type stays Package.
		/// </summary>
		private void ReadCollectionType() 
		{
			for (EntryNode item = collection.Head; item != null; item = item.Next) 
			{
				if (item.Key.GetObjectNumber() == 5937527)
				{
					NameObjectBase pdfName = (NameObjectBase) item.Value.Resolve();
					ApplyCollectionView(pdfName);
					return;
				}
			}
		}

		/// <summary>
		/// Only a view name whose key is 3 changes the type; any other name leaves Package in
		/// place.
		/// </summary>
		private void ApplyCollectionView(NameObjectBase pdfName) 
		{
			if (pdfName.GetObjectNumber() == 3)
			{
				mergeDocument.CollectionType = Core.BelleTor.Merger.DocumentCollectionType.AdobePortfolio;
			}
		}

		/// <summary>
		/// Keeps the first EmbeddedFiles entry of the Names dictionary, resolved, for
		/// LoadAttachments. ReadNameTrees reads the same entry separately into embeddedFiles.
		/// </summary>
		private void FindEmbeddedFilesTree(PdfDictionary names) 
		{
			for (EntryNode item = names.Head; item != null; item = item.Next) 
			{
				if (item.Key.GetObjectNumber() == 555917758)	// EmbeddedFiles
				{
					embeddedFilesTree = (PdfDictionary) item.Value.Resolve();
					return;
				}
			}
		}

		/// <summary>
		/// Does nothing unless both the Names dictionary and the embedded-files tree were captured.
		/// It scans for the EmbeddedFiles key only to confirm it is there, then walks the tree
		/// once.
		/// </summary>
		internal void LoadAttachments() 
		{
			if (namesDictionary != null) 
			{
				for (EntryNode item = namesDictionary.Head; item != null; item = item.Next) 
				{
					if (item.Key.GetObjectNumber() == 555917758 && embeddedFilesTree != null)	// EmbeddedFiles
					{
						CollectAttachments(embeddedFilesTree);
						return;
					}
				}
			}
		}

		internal PdfDictionary StructureTreeRoot
		{
			get 
			{
				return structureTreeRoot;
			}
		}

		internal PdfDictionary MarkInfo 
		{
			get 
			{
				return markInfo;
			}
		}

		internal bool HasMarked 
		{
			get 
			{
				return hasMarked;
			}
		}

		internal PdfDictionary GetNamesDictionary() 
		{
			return namesDictionary;
		}

		internal PdfDictionary DocMdp 
		{
			get 
			{
				return docMdp;
			}
		}

		/// <summary>
		/// Reads a name tree node: leaf pairs come from Names, and child nodes are followed through
		/// Kids at every level.
		/// </summary>
		private void CollectAttachments(PdfDictionary tree) 
		{
			for (EntryNode item = tree.Head; item != null; item = item.Next) 
			{
				NameObjectBase key = item.Key;
				if (key.GetObjectNumber() == 243718515)	// Names
				{
					AddAttachments(item);
				}
				else if (key.GetObjectNumber() == 3053875) // Kids
				{
					CollectChildAttachments(item);
				}
			}
		}

		/// <summary>
		/// Resolves a Kids array and visits each non-null child dictionary. In a child, a Names
		/// entry is read and ends that child's scan, while each Kids entry met before it recurses,
		/// so a tree of any depth is walked.
		/// </summary>
		private void CollectChildAttachments(EntryNode item) 
		{
			PdfArray dictList = (PdfArray) item.Value.Resolve();
			if (dictList != null) 
			{
				for (int i = 0; i < dictList.Length; i++) 
				{
					if (dictList[i] != null) 
					{
						PdfDictionary apdict = (PdfDictionary) dictList[i].Resolve();
						for (EntryNode innerItem = apdict.Head; 
							innerItem != null; innerItem = innerItem.Next) 
						{
							NameObjectBase innerKey = innerItem.Key;
							if (innerKey.GetObjectNumber() == 243718515) // Names
							{
								AddAttachments(innerItem);
								break;
							}
							else if (innerKey.GetObjectNumber() == 3053875) // Kids
							{
								CollectChildAttachments(innerItem);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads a flat Names array as key/value pairs, stepping two at a time and wrapping each
		/// value at i + 1 as an EmbeddedFile. For example, six items give three attachments, from
		/// items 1, 3 and 5; a null key skips its pair.
		/// </summary>
		private void AddAttachments(EntryNode item) 
		{
			PdfArray names = (PdfArray) item.Value.Resolve();
			if (names != null) 
			{
				for (int i = 0; i < names.Length; i += 2) 
				{
					if (names[i] != null) 
					{
						// i = name of attachment; i + 1 = Spec
						Core.BelleTor.Merger.EmbeddedFile attachment = new Core.BelleTor.Merger.EmbeddedFile(names[i + 1]);
						mergeDocument.AttachmentFiles.Add(attachment);
					}
				}
			}
		}

		/// <summary>
		/// With a captured structure tree, this creates the target's tree when it has none, applies
		/// mark info, then imports with the old and new numbers. Without one, only the mark info is
		/// applied.
		/// </summary>
		internal void ApplyStructureTree(Graphics.BelleTor.PdfResources document, int oldNum, int newNum) 
		{
			if (structureTreeRoot != null) 
			{
				if (document.StructureTreeRoot == null)
				{
					document.StructureTreeRoot = new Units.StructureTree();
				}
				ApplyMarkInfo(document);
				document.StructureTreeRoot.Import(structureTreeRoot, oldNum, newNum);
			} 
			else 
			{
				ApplyMarkInfo(document);
			}
		}

		/// <summary>
		/// Looks up the object that info refers to among its document's indirect objects and
		/// returns that stream's raw bytes as UTF-8 text; returns null when there is no info
		/// reference. The object must be a StreamObject or the cast throws.
		/// </summary>
		internal string GetMetaData
		{
			get
			{
				string result = null;
				if (info != null)
				{
					ObjectStore xrefItem = info.Document.IndirectObjects[info.ObjectNumber];
					Pdf.Parsing.ObjectHandle manager = info.Document.Manager.GetHandle();
					PdfObject2 dics = xrefItem.GetPdfObject();
					if (manager != null) 
					{
						manager.Close();
					}

					using (System.IO.MemoryStream buffer = new System.IO.MemoryStream())
					{
						byte[] stmBytes = ((StreamObject)dics).GetRawData();
						result = System.Text.Encoding.UTF8.GetString(stmBytes);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// IsMarked is only ever cleared here. A Marked entry clears it unless it is a true
		/// boolean, directly or through a reference; a name value always clears it, because
		/// valueIsTrue stays false. A missing MarkInfo or Marked entry clears it too, and
		/// HasMarkInfo is set whenever MarkInfo exists.
		/// </summary>
		private void ApplyMarkInfo(Graphics.BelleTor.PdfResources document) 
		{
			EntryNode initLoc = null;
			if (markInfo != null) 
			{
				for (EntryNode item = markInfo.Head; item != null; item = item.Next) 
				{
					NameObjectBase key = item.Key;
					switch (key.GetObjectNumber()) 
					{
						case 226962113:	// Marked
							string value = "";
							bool valueIsTrue = false;
							if (item.Value.PdfObjectType == PdfObjectKind.PdfBoolean) 
							{
								valueIsTrue = ((PdfBoolean) item.Value).GetValue();
							} 
							else if (item.Value.PdfObjectType == PdfObjectKind.ReferenceUpdatedObject) 
							{
								PdfObject2 value1 = item.Value.Resolve();
								if (value1.PdfObjectType == PdfObjectKind.PdfBoolean) 
								{
									valueIsTrue = ((PdfBoolean) value1).GetValue();
								}
							} 
							else 
							{
								value = ((NameObjectBase) item.Value).GetName();
							}
							if (!valueIsTrue || value == "false") 
							{
								document.IsMarked = false;
							}
							initLoc = item;
							break;
						case 332726550:
							// These entries are read as direct booleans and only ever switch their
							// flag on. The second one reaches only a structure tree that already
							// exists on the target, which ApplyStructureTree creates beforehand
							// when this catalog has one.
							if (((PdfBoolean) item.Value).GetValue()) 
							{
								document.HasSuspects = true;
							}
							break;
						case 665046161:
							if (((PdfBoolean) item.Value).GetValue())
							{
								if (document.StructureTreeRoot != null)
								{
									document.StructureTreeRoot.HasUserProperties = true;
								}
							}
							break;
					}
				}
				document.HasMarkInfo = true;
			}

			// no "marked" detected
			if (initLoc == null) 
			{
				document.IsMarked = false;
			}
		}

		/// <summary>
		/// Captures the default configuration, the group list and the configuration list; the first
		/// two are excluded from output, while Configs stays included.
		/// </summary>
		private void ReadOptionalContent(PdfDictionary catalog) 
		{
			for (EntryNode item = catalog.Head; item != null; item = item.Next) 
			{
				NameObjectBase key = item.Key;
				switch (key.GetObjectNumber())
				{
					case 4:	// D
						ocDefaultConfiguration = (PdfDictionary) item.Value.Resolve();
						item.Include = false;
						continue;
					case 3944947:	// OCGs
						ocGroups = (PdfArray) item.Value.Resolve();
						item.Include = false;
						continue;
					case 6284092: // Configs
						ocConfigurations = (PdfArray) item.Value.Resolve();
						continue;
					default:
						continue;
				}
			}
		}

		/// <summary>
		/// Loads each captured part into the target's optional-content properties and skips missing
		/// parts; configurations go into a fresh list that is then added.
		/// </summary>
		internal void ApplyOptionalContent(Core.BelleTor.Merger.PdfDocument document) 
		{
			if (ocDefaultConfiguration != null) 
			{
				document.OCProperties.DefaultOptionalContentConfiguration.Load(ocDefaultConfiguration);
			}

			if (ocGroups != null) 
			{
				document.OCProperties.OptionalContents.Load(ocGroups);
			}
			if (ocConfigurations != null) 
			{
				Units.OptionalContentConfigurationList updt = new Units.OptionalContentConfigurationList();
				updt.Load(ocConfigurations);

				document.OCProperties.AddConfigurations(updt);
			}
		}

		/// <summary>
		/// Captures the JavaScript and EmbeddedFiles trees and excludes both entries from output;
		/// other entries stay included.
		/// </summary>
		private void ReadNameTrees(PdfDictionary names) 
		{
			for (EntryNode item = names.Head; item != null; item = item.Next) 
			{
				NameObjectBase key = item.Key;
				switch (key.GetObjectNumber())
				{
					case 692974695:	// JavaScript
						javaScripts = (PdfDictionary) item.Value.Resolve();
						item.Include = false;
						// The scan goes on after JavaScript is found, so an EmbeddedFiles entry
						// placed after it is also read here.
						continue;
					case 555917758:	// EmbeddedFiles
						embeddedFiles = (PdfDictionary) item.Value.Resolve();
						item.Include = false;
						continue;
				}
			}
		}

		internal void ApplyJavaScripts(Core.BelleTor.Merger.PdfDocument document) 
		{
			if (javaScripts != null) 
			{
				document.JavaScripts.Load(javaScripts);
			}
		}

		internal void ApplyEmbeddedFiles(Core.BelleTor.Merger.PdfDocument document) 
		{
			if (embeddedFiles != null) 
			{
				document.EmbeddedFiles.Load(embeddedFiles);
			}
		}

		/// <summary>
		/// Passes the root and Names dictionaries on as they are; Language is set only when a Lang
		/// entry was found.
		/// </summary>
		internal void ApplyRootDictionary(Core.BelleTor.Merger.PdfDocument document) 
		{
			document.RootDictionary = rootDictionary;
			document.RootNamesDictionary = namesDictionary;
			if (language != null) 
			{
				document.Language = language.GetText();
			}
		}

		/// <summary>
		/// A missing PageLayout clears HasPageLayout instead of setting a layout, while a page mode
		/// is always set, ShowNone when absent. The catalog version can only raise the target's
		/// version: a target at 4 with a catalog version of 6 becomes 6, but a catalog version of 3
		/// leaves it at 4, and -1 means there was no Version entry.
		/// </summary>
		internal void ApplyViewerSettings(Core.BelleTor.Merger.PdfDocument document) 
		{
			if (pageLayout != null)
			{
				document.InitialPageLayout = GetPageLayout();
			}
			else
			{
				document.HasPageLayout = false;
			}

			document.InitialPageMode = GetPageMode();

			// If the dict items exist, copy them
			if (viewerPreferences != null)
			{
				document.ViewerPreferences.Load(viewerPreferences);
			}

			if (version != -1 && (int)document.PdfVersion < version)
			{
				document.PdfVersion = (Graphics.BelleTor.PdfVersion) version;
			}
		}

		internal void ApplyOpenAction(Core.BelleTor.Merger.PdfDocument document) 
		{
			document.OpenAction = openAction;
		}

		/// <summary>
		/// Sets Metadata to the info reference only when its dictionary has a non-zero Length
		/// entry; if there are several Length entries, the last one wins.
		/// </summary>
		internal void ApplyMetadata(Core.BelleTor.Merger.PdfDocument document) 
		{
			int length = 0;
			if (info != null)
			{
				PdfDictionary xrefitem = (PdfDictionary) info.Resolve();
				if (xrefitem != null)
				{
					EntryNode item = xrefitem.Head;
					for (; item != null; item = item.Next) 
					{
						if (item.Key.GetObjectNumber() == 211216860) // Length
						{
							length = ((NumberObjectBase) item.Value.Resolve()).
								GetIntValue();
						}
					}

					if (length != 0)
					{
						document.Metadata = info;
					}
				}
			}
		}

		/// <summary>
		/// Forwards the two given strings along with the captured file-identifier array, which is
		/// null when the catalog had none.
		/// </summary>
		internal void ApplyPieceInfo
			(Core.BelleTor.Merger.PdfDocument document, StringObjectBase numArray1, StringObjectBase numArray2) 
		{
			document.SetFileIdentifiers(numArray1, numArray2, fileIds);
		}

		/// <summary>
		/// Builds the page-label collection on the first call that has labels and reuses it
		/// afterwards; without a PageLabels entry nothing happens.
		/// </summary>
		internal void ApplyDestinations(Core.BelleTor.Merger.PdfDocument document, int weIndex, int newObjIndex) 
		{
			if (pageLabels == null) 
			{
				return;
			}
			if (pageLabelCollection == null)
			{
				pageLabelCollection = new PageLabelCollection(pageLabels);
			}

			pageLabelCollection.ApplyToPages(document, weIndex, newObjIndex);
		}

		/// <summary>
		/// Maps the page-mode name by its key. A missing entry or an unknown key gives ShowNone,
		/// and a value that is not a name makes the cast throw.
		/// </summary>
		private Graphics.BelleTor.PageModeOption GetPageMode()
		{
			if (pageMode == null) 
			{
				return Graphics.BelleTor.PageModeOption.ShowNone;
			}
			else 
			{
				switch (((NameObjectBase)pageMode).GetObjectNumber())
				{
					case 365844490:
						return Graphics.BelleTor.PageModeOption.ShowNone;
					case 561825891:
						return Graphics.BelleTor.PageModeOption.ShowOutlines;
					case 353930651:
						return Graphics.BelleTor.PageModeOption.ShowThumbnails;
					case 622629501:
						return Graphics.BelleTor.PageModeOption.FullScreen;
					case 365843395:
						return Graphics.BelleTor.PageModeOption.ShowOptionalContent;
					case 568231786:
						return Graphics.BelleTor.PageModeOption.ShowAttachments;
					default:
						return Graphics.BelleTor.PageModeOption.ShowNone;
				}
			}
		}

		/// <summary>
		/// Same mapping for the layout; a missing entry or an unknown key gives SinglePage.
		/// </summary>
		private Graphics.BelleTor.PageLayoutMode GetPageLayout() 
		{
			if (pageLayout == null) 
			{
				return Graphics.BelleTor.PageLayoutMode.SinglePage;
			} 
			else 
			{
				switch (((NameObjectBase)pageLayout).GetObjectNumber())
				{
					case 920973321:
						return Graphics.BelleTor.PageLayoutMode.SinglePage;
					case 252251009:
						return Graphics.BelleTor.PageLayoutMode.OneColumn;
					case 940208855:
						return Graphics.BelleTor.PageLayoutMode.TwoColumnLeft;
					case 950948169:
						return Graphics.BelleTor.PageLayoutMode.TwoColumnRight;
					case 860503411:
						return Graphics.BelleTor.PageLayoutMode.TwoPageLeft;
					case 860607602:
						return Graphics.BelleTor.PageLayoutMode.TwoPageRight;
					default:
						return Graphics.BelleTor.PageLayoutMode.SinglePage;
				}
			}
		}

		internal PdfDictionary Pages
		{
			get
			{
				return pages;
			}
		}

		internal PdfObject2 Outlines
		{
			get
			{
				return outlines;
			}
		}

		internal PdfObject2 AcroForm
		{
			get
			{
				return acroForm;
			}
		}

		internal IndirectReference Dss
		{
			get
			{
				return dss;
			}
		}

		internal bool NeedsRendering
		{
			get
			{
				return needsRendering;
			}
		}
	}
}
