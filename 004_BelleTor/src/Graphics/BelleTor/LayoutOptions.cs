using System;
using Graphics.BelleTor;
using Core.BelleTor.IO;



namespace Graphics.BelleTor
{
	/// <summary>
	/// Provides additional properties that define the layout of the output.
	/// </summary>
	internal class LayoutOptions
	{
		/// <summary>
		/// Constructs an instance of this class.
		/// </summary>
		public LayoutOptions()
		{
		}

		/// <summary>
		/// Constructs an instance of this class.
		/// </summary>
		/// <param name="layoutAttributes">A Boolean specifying whether or not to include layout information.</param>
		public LayoutOptions( bool layoutAttributes )
		{
			includeLayoutAttributes = layoutAttributes;
		}

		/// <summary>
		/// Defaults to false, so the parameterless constructor leaves layout information out until
		/// the property or the other constructor turns it on.
		/// </summary>
		bool includeLayoutAttributes;


		/// <summary>
		/// A Boolean specifying whether or not to include layout information.
		/// </summary>
		public bool IncludeLayoutAttributes
		{
			get
			{
				return includeLayoutAttributes;
			}
			set
			{
				includeLayoutAttributes = value;
			}
		}



	}
}
