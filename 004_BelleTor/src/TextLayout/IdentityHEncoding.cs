/*
 * Encodes text for a PDF font as one two-byte big-endian UTF-16 code unit per character, either
 * returned as bytes by Encode or written by WriteText as escaped bytes inside a parenthesized
 * string. Both reverse the character order for right-to-left runs. DrawEncoding writes the
 * encoding key followed by the name stored in identityHName, and the subsetter argument is not
 * used here.
 */
using Graphics.BelleTor;
using Core.BelleTor.Text;
using Core.BelleTor.IO;
using App.Pdf.Writing;

namespace TextLayout
{
	internal class IdentityHEncoding:IEncoderSource
	{

		#region Constructors

			internal IdentityHEncoding():base(false)
			{
			}

		#endregion //Constructors

		#region Methods and Properties

			#region Public Methods and Properties

				public override void DrawEncoding(PdfWriter writer)
				{
					// write to stream
					writer.WriteName(IEncoderSource.EncodingName);
					writer.WriteName(identityHName);
				}


				/// <summary>
				/// For right-to-left text, copies the range into a new array in reverse so GetBytes
				/// can encode it as one run; with start 2 and length 3, revtext[0] is text[4].
				/// </summary>
				public override byte[] Encode(FontSubset subsetter, char[] text, int start, int length, bool rightToLeft)
				{
					if ( rightToLeft )
					{
						char[] revtext = new char[length];
						
						for ( int i = 0; i < length; i++ )
						{
							revtext[i] = text[start + length - 1 - i];
						}

	                    return System.Text.Encoding.BigEndianUnicode.GetBytes(revtext, 0, length);
					}
                                        
                    return System.Text.Encoding.BigEndianUnicode.GetBytes(text, start, length);
				}

				/// <summary>
				/// Matches the two bytes each code unit produces in Encode and WriteText.
				/// </summary>
				internal override int MaxBytesPerCharacter
				{
					get 
					{
						return 2;
					}
				}

			#endregion //Public Methods and Properties

			#region Internal Methods and Properties			

				#region ReplaceSurrogate

					private ushort ReplaceSurrogate(char character)
					{
						// this function will remove all the surrogate values out of the 
						// BigEndianUnicode string by replacing them with the
						// replacement character 0xFFFD.

						if ( character >= 0xD800 && character <= 0xDFFF )
						{
							return 0xFFFD;
						}

						return (ushort)character;
					}

				#endregion //ReplaceSurrogate

				/// <summary>
				/// Writes each code unit high byte first after ReplaceSurrogate, so 0x4E2D becomes
				/// 0x4E then 0x2D; the right-to-left branch walks the range from its last index
				/// down to start.
				/// </summary>
				internal override void WriteText(BufferChunk renderPage, FontSubset subsetter, char[] text, int start, int length, bool rightToLeft)
				{
					renderPage.WriteOpenParen();

					if ( rightToLeft )
					{
						for ( int i = start + length - 1; i >= start; i-- )
						{
							ushort c = ReplaceSurrogate(text[i]);
							
							renderPage.WriteEscapedByte((byte)(c >> 8));
							renderPage.WriteEscapedByte((byte)(c));
						}

						renderPage.WriteCloseParen();

						return;
					}

					for ( int i = start; i < start + length; i++ )
					{
						ushort c = ReplaceSurrogate(text[i]);
						
						renderPage.WriteEscapedByte((byte)(c >> 8));
						renderPage.WriteEscapedByte((byte)(c));
					}

					renderPage.WriteCloseParen();
				}	
			#endregion //Internal Methods and Properties

		#endregion //Methods and Properties		

		#region Fields
	
		private static readonly byte[] identityHName 
			= new byte[] {73, 100, 101, 110, 116, 105, 116, 121, 45, 72};

		#endregion //Fields
	}
}
