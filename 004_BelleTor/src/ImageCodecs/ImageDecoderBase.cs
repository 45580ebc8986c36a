/*
 * Sets the contract every decoder fills: Decode reads a PdfImage, then Image returns the result
 * and Type names its kind.
 */
using Core.BelleTor.Merger;
using Drawing;
using ImageCodecs;
using System;

namespace ImageCodecs
{
	internal abstract class ImageDecoderBase
	{
		internal abstract PixelImage Image { get; }

		internal abstract ImageDataKind Type { get; }

		/// <summary>
		/// Returns the neighbour nearest to left+above-upperLeft, with ties going to left and then
		/// to above. For example, 10, 20, 5 gives an estimate of 25, so 20 is returned.
		/// </summary>
		internal byte PaethPredictor(byte left, byte above, byte upperLeft)
		{
			int estimate = left + above - upperLeft;
			int leftDistance = Math.Abs(estimate - left);
			int aboveDistance = Math.Abs(estimate - above);
			int upperLeftDistance = Math.Abs(estimate - upperLeft);
			if (leftDistance <= aboveDistance && leftDistance <= upperLeftDistance)
			{
				return left;
			}
			if (aboveDistance <= upperLeftDistance)
			{
				return above;
			}
			return upperLeft;
		}

		internal abstract void Decode(PdfImage source);
	}
}
