/*
 * Mutable argument for ValueSetting handlers. Text starts as the rendered value, and whatever the
 * handlers leave in it becomes the encoded value.
 */
using System;

namespace BelleTor.LayoutEngine.LayoutElements
{
	internal class BarcodeValueSettingEventArgs: EventArgs
	{
        private string text;
        private bool supplimentValue;

		public BarcodeValueSettingEventArgs(string text, bool supplimentValue = false)
		{
            this.text = text;
            SupplimentValue = supplimentValue;
		}

        /// <summary>
        /// Fixed at construction and false unless the caller passes true.
        /// </summary>
        public bool SupplimentValue
        {
            get
            {
                return supplimentValue;
            }

            private set
            {
                supplimentValue = value;
            }
        }

		public string Text
		{
			get
			{
                return text;
			}

			set
			{
                text = value;
			}
		}
	}
}
