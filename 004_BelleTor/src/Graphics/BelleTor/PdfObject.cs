using System.Drawing;

namespace Graphics.BelleTor
{
	/// <summary>
	/// Base of everything written through Draw. The key arrays below are static and mutable, so
	/// changing one changes it for every writer.
	/// </summary>
	internal abstract class PdfObject
	{
		// 5.1.2.1.1 Item class variables.


        private int identifier;

        public abstract void Draw(Core.BelleTor.IO.PdfWriter writer);


		// 5.1.2.1.3 Item properties

        internal int Identifier
        {
            get
            {
                return this.identifier;
            }
            set
            {
                this.identifier = value;
            }
        }

		/// <summary>
		/// type name.
		/// </summary>
        internal static byte[] TypeKey = new byte[] { 0x54, 0x79, 0x70, 0x65 };

		/// <summary>
		/// symbol.
		/// </summary>
        internal static byte ActionTypeKey = 0x53;
		/// <summary>
		/// next action name.
		/// </summary>
        internal static byte[] NextKey = new byte[] { 0x4e, 0x65, 0x78, 0x74 };

	}
}
