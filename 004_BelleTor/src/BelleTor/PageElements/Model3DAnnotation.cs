/*
 * Places a 3D model on a PDF page as an annotation. The constructors take the model bytes from a
 * file path, an array or a stream and keep the position and size, with y and height held as
 * Length2. Draw calls RequireLicense(3), runs the inherited draw, then AddAnnotation turns the box
 * into PDF coordinates and reuses or creates a cached PdfAnnotation that it adds to the page, with
 * tagging when the document is tagged. DrawAnnotation writes the annotation dictionary entries:
 * model resource, border, activation settings, optional poster appearance, default view, contents
 * text and flags.
 */
using System.IO;
using App.Tables;
using Core.BelleTor.IO;
using FormAppearance;
using Graphics.BelleTor;
using Units;

namespace BelleTor.PageElements
{
	internal class Model3DAnnotation : Model3DAnnotationBase
	{
		public Model3DAnnotation(string filePath, float x, float y, float width, float height)
		{
			this.x = x;
			this.y = Length2.FromSingle(y);
			this.width = width;
			this.height = Length2.FromSingle(height);
			// FileShare.ReadWrite lets the file be opened while other handles have it open for
			// reading or writing; modelData is sized to the file length, and the stream is closed
			// here.
			FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			this.modelData = new byte[fileStream.Length];
			fileStream.Read(this.modelData, 0, this.modelData.Length);
			fileStream.Close();
		}

		public Model3DAnnotation(byte[] data, float x, float y, float width, float height)
		{
			this.x = x;
			this.y = Length2.FromSingle(y);
			this.width = width;
			this.height = Length2.FromSingle(height);
			// Keeps the caller's array itself, so later changes to that array show up in the model
			// written out.
			this.modelData = data;
		}

		public Model3DAnnotation(Stream stream, float x, float y, float width, float height)
		{
			this.x = x;
			this.y = Length2.FromSingle(y);
			this.width = width;
			this.height = Length2.FromSingle(height);
			// Needs a stream whose Length is known; it reads from the current position and does
			// not close the stream, which stays the caller's to dispose.
			this.modelData = new byte[stream.Length];
			stream.Read(this.modelData, 0, this.modelData.Length);
		}

		public float X
		{
			get
			{
				return this.x;
			}
			set
			{
				this.x = value;
			}
		}

		public float Y
		{
			get
			{
				// y is stored as Length2 so AddAnnotation can add height to it in Length2; X and
				// Width stay plain floats.
				return (float)Length2.ToDouble(this.y);
			}
			set
			{
				this.y = Length2.FromSingle(value);
			}
		}

		public float Width
		{
			get
			{
				return this.width;
			}
			set
			{
				this.width = value;
			}
		}

		public float Height
		{
			get
			{
				return (float)Length2.ToDouble(this.height);
			}
			set
			{
				this.height = Length2.FromSingle(value);
			}
		}

		public AnimationLoop AnimationStyle
		{
			get
			{
				return this.animationStyle;
			}
			set
			{
				this.animationStyle = value;
			}
		}

		public bool ShowToolbar
		{
			get
			{
				return this.showToolbar;
			}
			set
			{
				this.showToolbar = value;
			}
		}

		public bool OpenModelTree
		{
			get
			{
				return this.openModelTree;
			}
			set
			{
				this.openModelTree = value;
			}
		}

		public ModelViews Views
		{
			get
			{
				// No setter: callers change this ModelViews object in place, and its Default is
				// what DrawAnnotation writes as the view reference.
				return this.views;
			}
		}

		public override void DrawAnnotation(PdfWriter writer)
		{
			// Writes only entries, each a name then its value, into a dictionary the caller has
			// opened; no outer open or close is written here.
			writer.WriteName(Model3DAnnotation.SubtypeName);
			writer.WriteName(Model3DAnnotation.ThreeDName);
			writer.WriteName(Model3DAnnotation.ThreeDDataName);
			// A new Model3DResource is built on every call from the model bytes, animation style
			// and views, added to writer.Resources, and only its reference is written inline.
			Model3DResource data = new Model3DResource(this.modelData, this.AnimationStyle, this.Views);
			writer.WriteReference(writer.Resources.Add(data));
			// Border array of two zeros followed by the thickness cast to int.
			writer.WriteName(Model3DAnnotation.BorderName);
			writer.WriteArrayOpen();
			writer.WriteNumber0();
			writer.WriteNumber0();
			writer.WriteNumber((int)this.BorderThickness);
			writer.WriteArrayClose();
			// The border style dictionary is written only for a non-zero thickness; with zero, the
			// border array alone carries it.
			if ((int)this.BorderThickness != 0)
			{
				writer.WriteName(Model3DAnnotation.BorderStyleName);
				writer.WriteDictionaryOpen();
				writer.WriteName(83);
				writer.WriteName(83);
				writer.WriteName(Model3DAnnotation.TypeName);
				writer.WriteName(Model3DAnnotation.BorderName);
				writer.WriteName(87);
				writer.WriteNumber((int)this.BorderThickness);
				writer.WriteDictionaryClose();
			}
			writer.WriteName(Model3DAnnotation.ThreeDActivationName);
			writer.WriteDictionaryOpen();
			// Style is Windowed with a Window size dictionary when PlaybackWindow is set,
			// otherwise Embedded.
			writer.WriteName(Model3DAnnotation.StyleName);
			if (this.PlaybackWindow)
			{
				writer.WriteName(Model3DAnnotation.WindowedName);
				writer.WriteName(Model3DAnnotation.WindowName);
				writer.WriteDictionaryOpen();
				writer.WriteName(Model3DAnnotation.HeightName);
				writer.WriteDictionaryOpen();
				writer.WriteName(Model3DAnnotation.DefaultName);
				// Defaults come from PlaybackWindowHeight and PlaybackWindowWidth (240 and 320
				// unless changed), followed by fixed 800 and 64 under MaxName and MinName; the
				// defaults are not clamped to that range here.
				writer.WriteNumber(this.PlaybackWindowHeight);
				writer.WriteName(Model3DAnnotation.MaxName);
				writer.WriteNumber(800);
				writer.WriteName(Model3DAnnotation.MinName);
				writer.WriteNumber(64);
				writer.WriteDictionaryClose();
				writer.WriteName(Model3DAnnotation.WidthName);
				writer.WriteDictionaryOpen();
				writer.WriteName(Model3DAnnotation.DefaultName);
				writer.WriteNumber(this.PlaybackWindowWidth);
				writer.WriteName(Model3DAnnotation.MaxName);
				writer.WriteNumber(800);
				writer.WriteName(Model3DAnnotation.MinName);
				writer.WriteNumber(64);
				writer.WriteDictionaryClose();
				writer.WriteDictionaryClose();
			}
			else
			{
				writer.WriteName(Model3DAnnotation.EmbeddedName);
			}
			// These three entries are written only when set away from their initial values:
			// openModelTree false, showToolbar true, transparentBackground false.
			if (this.OpenModelTree)
			{
				writer.WriteName(Model3DAnnotation.NavigationPaneName);
				writer.WriteBoolean(true);
			}
			if (!this.ShowToolbar)
			{
				writer.WriteName(Model3DAnnotation.ToolbarName);
				writer.WriteBoolean(false);
			}
			if (this.TransparentBackground)
			{
				writer.WriteName(Model3DAnnotation.TransparentName);
				writer.WriteBoolean(true);
			}
			// OpenTrigger.None writes no enable entry; OnPageOpen and OnPageVisible each write
			// their own name as the value.
			if (this.Enable3D != OpenTrigger.None)
			{
				writer.WriteName(65);
				if (this.Enable3D == OpenTrigger.OnPageOpen)
				{
					writer.WriteName(Model3DAnnotation.PageOpenName);
				}
				else if (this.Enable3D == OpenTrigger.OnPageVisible)
				{
					writer.WriteName(Model3DAnnotation.PageVisibleName);
				}
			}
			// OnPageInvisible, the initial value in the base class, writes nothing; OnPageClose
			// and Explicit write their names.
			if (this.Disable3D != CloseTrigger.OnPageInvisible)
			{
				writer.WriteName(68);
				if (this.Disable3D == CloseTrigger.OnPageClose)
				{
					writer.WriteName(Model3DAnnotation.PageCloseName);
				}
				else if (this.Disable3D == CloseTrigger.Explicit)
				{
					writer.WriteName(Model3DAnnotation.ExplicitDisableName);
				}
			}
			// Closes the activation dictionary; the entries that follow belong to the caller's
			// dictionary.
			writer.WriteDictionaryClose();
			// With no PosterImage, no appearance entry is written.
			if (this.PosterImage != null)
			{
				this.WritePosterAppearance(writer);
			}
			writer.WriteName(Model3DAnnotation.ThreeDViewName);
			// views.Default is added to the resources on every call and referenced here.
			writer.WriteReference(writer.Resources.Add(this.views.Default));
			writer.WriteName(Model3DAnnotation.ContentsName);
			writer.WriteLiteralString(Model3DAnnotation.ModelTitle);
			writer.WriteName(BelleTor.Forms.Annotation.FlagsName);
			writer.WriteNumber(4);
		}

		public override void Draw(ContentWriter writer)
		{
			// The licence check runs first; base.Draw resolves above Model3DAnnotationBase, which
			// has no Draw of its own, and the annotation is added after it.
			writer.Document.RequireLicense(3);
			base.Draw(writer);
			this.AddAnnotation(writer);
		}

		private void AddAnnotation(ContentWriter writer)
		{
			// Converts the top-left (x, y) and bottom-right (x + width, y + height) corners under
			// RelativeTo and IgnoreMargins; for x 10 and width 200, pdfX comes from 10 and pdfX2
			// from 210. The y sum is done in Length2 before converting.
			float pdfX = writer.Dimensions.GetPdfX(this.x, this.RelativeTo, this.IgnoreMargins);
			float pdfY = writer.Dimensions.GetPdfY((float)Length2.ToDouble(this.y), this.RelativeTo, this.IgnoreMargins);
			float pdfX2 = writer.Dimensions.GetPdfX(this.x + this.width, this.RelativeTo, this.IgnoreMargins);
			float pdfY2 = writer.Dimensions.GetPdfY((float)Length2.ToDouble(Length2.Add(this.y, this.height)), this.RelativeTo, this.IgnoreMargins);
			BoundingBox2 bounds = writer.Dimensions.GetBoundingBox(pdfX, pdfY, pdfX2, pdfY2);
			// Reuses the cached PdfAnnotation and builds a new one only when none exists, any
			// bound differs from its Left, Top, Right or Bottom, the document is tagged while
			// neither element nor annotation has a tag, or the annotation's tag differs from the
			// element's.
			if (this.annotation == null || bounds.minX != this.annotation.Left || bounds.minY != this.annotation.Top || bounds.maxX != this.annotation.Right || bounds.maxY != this.annotation.Bottom || (writer.Document.Tag != null && base.Tag == null && this.annotation.Tag == null) || (this.annotation.Tag != null && base.Tag != this.annotation.Tag))
			{
				this.annotation = new PdfAnnotation(bounds.minX, bounds.minY, bounds.maxX, bounds.maxY, this);
			}
			// Added to the page on every draw, reused or new.
			writer.Annotations.Add(this.annotation);
			// On a tagged document and taggable page, a StructureElement is made once with
			// TagOrder, shared with the annotation, and marked content begun; the return skips the
			// untagged line below.
			if (writer.Document.Tag != null && writer.Page.IsPageTaggable)
			{
				if (base.Tag == null)
				{
					base.Tag = new StructureElement(StructureTagType.Annotation, true);
					((StructureElement)base.Tag).Order = this.TagOrder;
				}
				this.annotation.Tag = base.Tag;
				base.Tag.BeginMarkedContent(writer, this, this.annotation);
				return;
			}
			// Untagged path: the annotation is marked as not needing a struct parent.
			this.annotation.SetStructParentRequired(false);
		}

		/// <summary>
		/// Called only when PosterImage is set; the canvas is completed before being added as a
		/// resource and referenced under AppearanceName with key 78.
		/// </summary>
		private void WritePosterAppearance(PdfWriter writer)
		{
			// The canvas is the annotation's size, and the poster is drawn at the canvas origin
			// inside it.
			ContentCanvas canvas = new ContentCanvas(this.width, (float)Length2.ToDouble(this.height), writer, writer.AnnotationContentBuffer);
			canvas.DrawImage(this.PosterImage, 0f, 0f);
			canvas.Complete();
			writer.WriteName(Model3DAnnotation.AppearanceName);
			writer.WriteDictionaryOpen();
			writer.WriteName(78);
			writer.WriteReference(writer.Resources.Add(canvas));
			writer.WriteDictionaryClose();
		}

		/// <summary>
		/// Cached across draws by AddAnnotation and replaced when bounds or tag state change.
		/// </summary>
		private PdfAnnotation annotation;

		/// <summary>
		/// These name arrays are static, so every instance writes from the same arrays and none may
		/// be changed.
		/// </summary>
		private static byte[] SubtypeName = new byte[]
		{
			83,
			117,
			98,
			116,
			121,
			112,
			101
		};

		private static byte[] ThreeDName = new byte[]
		{
			51,
			68
		};

		private static byte[] ThreeDDataName = new byte[]
		{
			51,
			68,
			68
		};

		private static byte[] ThreeDActivationName = new byte[]
		{
			51,
			68,
			65
		};

		private static byte[] ThreeDViewName = new byte[]
		{
			51,
			68,
			86
		};

		private static byte[] TypeName = new byte[]
		{
			84,
			121,
			112,
			101
		};

		private static byte[] DefaultName = new byte[]
		{
			68,
			101,
			102,
			97,
			117,
			108,
			116
		};

		private static byte[] StyleName = new byte[]
		{
			83,
			116,
			121,
			108,
			101
		};

		private static byte[] EmbeddedName = new byte[]
		{
			69,
			109,
			98,
			101,
			100,
			100,
			101,
			100
		};

		private static byte[] WindowedName = new byte[]
		{
			87,
			105,
			110,
			100,
			111,
			119,
			101,
			100
		};

		private static byte[] WindowName = new byte[]
		{
			87,
			105,
			110,
			100,
			111,
			119
		};

		private static byte[] ContentsName = new byte[]
		{
			67,
			111,
			110,
			116,
			101,
			110,
			116,
			115
		};

		private static byte[] ModelTitle = new byte[]
		{
			51,
			68,
			32,
			77,
			111,
			100,
			101,
			108
		};

		private static byte[] BorderName = new byte[]
		{
			66,
			111,
			114,
			100,
			101,
			114
		};

		private static byte[] HeightName = new byte[]
		{
			72,
			101,
			105,
			103,
			104,
			116
		};

		private static byte[] WidthName = new byte[]
		{
			87,
			105,
			100,
			116,
			104
		};

		private static byte[] MaxName = new byte[]
		{
			77,
			97,
			120
		};

		private static byte[] MinName = new byte[]
		{
			77,
			105,
			110
		};

		private static byte[] AppearanceName = new byte[]
		{
			65,
			80
		};

		private static byte[] PageOpenName = new byte[]
		{
			80,
			79
		};

		private static byte[] PageVisibleName = new byte[]
		{
			80,
			86
		};

		private static byte[] PageCloseName = new byte[]
		{
			80,
			67
		};

		private static byte[] ExplicitDisableName = new byte[]
		{
			88,
			68
		};

		private static byte[] BorderStyleName = new byte[]
		{
			66,
			83
		};

		private static byte[] NavigationPaneName = new byte[]
		{
			78,
			80
		};

		private static byte[] ToolbarName = new byte[]
		{
			84,
			66
		};

		private static byte[] TransparentName = new byte[]
		{
			84,
			114,
			97,
			110,
			115,
			112,
			97,
			114,
			101,
			110,
			116
		};

		/// <summary>
		/// Set by each constructor and handed to Model3DResource on every DrawAnnotation.
		/// </summary>
		private byte[] modelData;

		/// <summary>
		/// Starts true, so the toolbar entry is omitted unless the toolbar is hidden.
		/// </summary>
		private bool showToolbar = true;

		private bool openModelTree;

		private AnimationLoop animationStyle;

		/// <summary>
		/// Each instance gets its own ModelViews, which is why Views needs no setter.
		/// </summary>
		private ModelViews views = new ModelViews();

		private float x;

		private Length2 y;

		private float width;

		private Length2 height;
	}
}
