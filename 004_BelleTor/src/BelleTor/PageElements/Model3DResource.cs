using System.Text;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// The 3D stream of a 3D annotation (/Type /3D): the model data as U3D or PRC, the animation
	/// style, and the views with the default view first.
	/// </summary>
	internal class Model3DResource : PdfObjectBase
	{
		private static byte[] ThreeDName = Encoding.ASCII.GetBytes("3D");
		private static byte[] U3DName = Encoding.ASCII.GetBytes("U3D");
		private static byte[] PRCName = Encoding.ASCII.GetBytes("PRC");
		private static byte[] AnimationName = Encoding.ASCII.GetBytes("AN");
		private static byte[] AnimationStyleName = Encoding.ASCII.GetBytes("3DAnimationStyle");
		private static byte[] LinearName = Encoding.ASCII.GetBytes("Linear");
		private static byte[] OscillatingName = Encoding.ASCII.GetBytes("Oscillating");
		private static byte[] ViewsName = Encoding.ASCII.GetBytes("VA");
		private static byte[] DefaultViewName = Encoding.ASCII.GetBytes("DV");

		private byte[] data;
		private AnimationLoop animation;
		private ModelViews views;

		internal Model3DResource(byte[] data, AnimationLoop animation, ModelViews views)
		{
			this.data = data;
			this.animation = animation;
			this.views = views;
		}

		/// <summary>
		/// PRC data starts with the letters "PRC"; anything else is written as U3D.
		/// </summary>
		private bool IsPrc
		{
			get
			{
				return this.data.Length >= 3 && this.data[0] == (byte)'P' && this.data[1] == (byte)'R' && this.data[2] == (byte)'C';
			}
		}

		public override void Draw(PdfWriter writer)
		{
			writer.WriteBeginObject();
			writer.WriteDictionaryOpen();
			writer.WriteName(TypeKey);
			writer.WriteName(ThreeDName);
			writer.WriteName(SubtypeKey);
			writer.WriteName(this.IsPrc ? PRCName : U3DName);
			// No animation is the viewer's default, so only Loop and Bounce write a style.
			if (this.animation != AnimationLoop.None)
			{
				writer.WriteName(AnimationName);
				writer.WriteDictionaryOpen();
				writer.WriteName(TypeKey);
				writer.WriteName(AnimationStyleName);
				writer.WriteName(SubtypeKey);
				writer.WriteName(this.animation == AnimationLoop.Loop ? LinearName : OscillatingName);
				writer.WriteDictionaryClose();
			}
			writer.WriteName(ViewsName);
			writer.WriteArrayOpen();
			writer.WriteReference(writer.Resources.Add(this.views.Default));
			writer.WriteArrayClose();
			writer.WriteName(DefaultViewName);
			writer.WriteNumber(0);
			writer.WriteName(LengthKey);
			writer.WriteStreamLength(this.data.Length);
			writer.WriteDictionaryClose();
			writer.WriteStream(this.data, this.data.Length);
			writer.WriteEndObject();
		}
	}
}
