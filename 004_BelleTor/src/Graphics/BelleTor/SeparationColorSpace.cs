/*
 * Describes a named spot ink with a CMYK alternate and writes it as a PDF Separation color space.
 * Its tint transform is an exponential function with exponent 1, so a tint t maps linearly from
 * all-zero CMYK at 0 to the alternate's components at 1. DrawName registers the instance with the
 * content writer's color-space resources, while Draw writes the full array object.
 */
using System;

using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
    internal class SeparationColorSpace : ColorSpaceModel
	{
		static byte[] Separation = new byte[] { (byte)'S', (byte)'e', (byte)'p', (byte)'a', (byte)'r', (byte)'a', (byte)'t', (byte)'i', (byte)'o', (byte)'n' };
		static byte[] Range = new byte[] { (byte)'R', (byte)'a', (byte)'n', (byte)'g', (byte)'e' };
		static byte[] Domain = new byte[] { (byte)'D', (byte)'o', (byte)'m', (byte)'a', (byte)'i', (byte)'n' };
		static byte[] FunctionType = new byte[] { (byte)'F', (byte)'u', (byte)'n', (byte)'c', (byte)'t', (byte)'i', (byte)'o', (byte)'n', (byte)'T', (byte)'y', (byte)'p', (byte)'e' };
		static byte[] C0 = new byte[] { (byte)'C', (byte)'0' };
		static byte[] C1 = new byte[] { (byte)'C', (byte)'1' };

		private string name;
		private CmykColor alternateColor;

		public SeparationColorSpace(string name, CmykColor alternateColor)
		{
			this.name = name;
			this.alternateColor = alternateColor;
		}

		
		///<summary>
		///Internal
		///</summary>
		public string Name
		{
			get
			{
				return name;
			}
		}

		
		///<summary>
		///Internal
		///</summary>
		public CmykColor AlternateColor
		{
			get
			{
				return alternateColor;
			}
		}

		
		///<summary>
		///Draws the object name.
		///</summary>
		public override void DrawName(ContentWriter writer)
		{
			writer.Resources.ColorSpaces.Add(this, writer);
		}

		
		///<summary>
		///Internal
		///</summary>
		public override void DrawColorSpace(PdfWriter writer)
		{
			writer.WriteName(Separation);
		}


		///<summary>
		///Internal
		///</summary>
		public override void Draw(PdfWriter writer)
		{
			writer.WriteBeginObject();

			writer.WriteArrayOpen();
			writer.WriteName(Separation);
			// PDF names cannot hold a raw space, so spaces become #20, and "Spot Red" becomes
			// Spot#20Red; no other characters are escaped here.
			writer.WriteName(name.Replace(" ", "#20"));
			alternateColor.ColorSpace.DrawColorSpace(writer);
			writer.WriteDictionaryOpen();
			writer.WriteName(FunctionType);
			writer.WriteNumber(2);
			writer.WriteName((byte)'N');
			writer.WriteNumber1();
			writer.WriteName(Domain);
			writer.WriteArrayOpen();
			writer.WriteNumber0();
			writer.WriteNumber1();
			writer.WriteArrayClose();
			writer.WriteName(Range);
			// There are four 0 to 1 pairs, one for each CMYK output of the function.
			writer.WriteArrayOpen();
			writer.WriteNumber0();
			writer.WriteNumber1();
			writer.WriteNumber0();
			writer.WriteNumber1();
			writer.WriteNumber0();
			writer.WriteNumber1();
			writer.WriteNumber0();
			writer.WriteNumber1();
			writer.WriteArrayClose();
			writer.WriteName(C0);
			// C0 is the output at tint 0: no ink in any of the four components.
			writer.WriteArrayOpen();
			writer.WriteNumber0();
			writer.WriteNumber0();
			writer.WriteNumber0();
			writer.WriteNumber0();
			writer.WriteArrayClose();
			writer.WriteName(C1);
			// C1 is the output at tint 1, so a tint of 0.5 with alternate (0, 1, 0.2, 0) yields
			// (0, 0.5, 0.1, 0).
			alternateColor.WriteComponents(writer);
			writer.WriteDictionaryClose();
			writer.WriteArrayClose();

			writer.WriteEndObject();
		}
	}
}
