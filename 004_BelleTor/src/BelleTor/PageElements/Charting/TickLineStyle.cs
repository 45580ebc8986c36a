using Graphics.BelleTor;
using Core.BelleTor.IO;
namespace BelleTor.PageElements.Charting{
	internal abstract class TickLineStyle{

		private DashPattern lineStyle;
		/// <summary>
		/// Interval, width and length start at -1 until assigned; ApplyLineStyle passes width and
		/// color on unchanged.
		/// </summary>
		private float interval=-1;
		private Color2 color;
		private float width=-1;
		private float length=-1;
		private bool visible=true;

		internal TickLineStyle(){}

		internal TickLineStyle(float interval){
			this.interval=interval;
		}

		/// <summary>Data interval on which to show the gridline.</summary>
		public float Interval{
			get{
				return this.interval;
			}
			set{
				this.interval=value;
			}
		}

		/// <summary>Gets or sets the style of the gridline.</summary>
		public DashPattern LineStyle{
			get{
				return this.lineStyle;
			}
			set{
				this.lineStyle=value;
			}
		}

		/// <summary>Gets or sets the width of the gridline.</summary>
		public float Width{
			get{
				return this.width;
			}
			set{
				this.width=value;
			}
		}

		/// <summary>Gets or sets the color of the gridline.</summary>
		public Color2 Color{
			get{
				return this.color;
			}
			set{
				this.color=value;
			}
		}

		/// <summary>Gets or sets length of the tick mark.</summary>
		public float Length{
			get{
				return this.length;
			}
			set{
				this.length=value;
			}
		}

		/// <summary>Gets or sets whethet to show the gridline.</summary>
		public bool Visible{
			get{
				return this.visible;
			}
			set{
				this.visible=value;
			}
		}

		/// <summary>
		/// Butt caps end each line exactly at its endpoints, so tick marks keep their set length.
		/// </summary>
		internal void ApplyLineStyle(ContentWriter a){
			a.SetGraphicsMode();
			a.SetLineWidth(this.width);
			a.SetStrokeColor(this.color);
			a.SetLineStyle(this.lineStyle);
			a.SetLineCap(LineCapStyle.Butt);
		}

		
		/// <summary>
		/// Only appends a move and a line segment to the path; stroking is left to the caller, so
		/// several lines can share one stroke.
		/// </summary>
		internal void DrawLine(ContentWriter a,float xFrom,float yFrom,float xTo,float yTo){
			a.Write_m_(xFrom,yFrom);
			a.Write_l_(xTo,yTo);
		}
	}
}
