/*
 * Builds a bit pattern for a digit string: a fixed start group, then five elements per digit taken
 * from a width table, then a fixed stop group. Encode sizes a BitArray with TotalBits and fills it
 * through WriteStartStop and WriteNarrowWide, which share the write index, the running X position
 * and a first-write flag. After the first element, each element is a set bit followed by one
 * cleared bit (narrow) or three (wide), and moves X by two or four resolution units.
 */
using System.Collections;

namespace Barcodes
{
	/// <summary>
	/// Interleaved Code 2 of 5
	/// </summary>
	internal class Interleaved2Of5Encoder
	{
		/// <summary>
		/// Output bits, allocated by Encode with every bit set.
		/// </summary>
		private BitArray _ba;
		/// <summary>
		/// Index of the next bit to write, advanced by both writers.
		/// </summary>
		private int _counter;
		/// <summary>
		/// One more than X after the latest write; later writes happen only while X differs from
		/// it.
		/// </summary>
		private float _fltMarkerValue;
		private float _fltResolution;
		/// <summary>
		/// Running X position, starting at the module width and passed by ref into the writers.
		/// </summary>
		private float _fltCurrentX;
		private string _sCode;
		/// <summary>
		/// While true, the next element is the first one and gets no leading set bit.
		/// </summary>
		private bool _blnFirstVisit = true;

		internal Interleaved2Of5Encoder(string strtmp, float moduleWidth, float resolution)
		{
			_fltCurrentX = moduleWidth;
			_fltResolution = resolution;
			_sCode = strtmp;
		}

		internal float GetWidth()
		{
			// Example: "12" gives 47 bits, so a width of 47 times the resolution.
			return TotalBits() * _fltResolution;
		}

		internal BitArray Encode()
		{
			_ba = new BitArray(TotalBits(), true);
			_blnFirstVisit = true;

			// Start group of wide, wide, narrow gives 3 + 4 + 2 = 9 bits, because the first
			// element lacks its set bit.
			WriteStartStop(ref _fltCurrentX);
			WriteStartStop(ref _fltCurrentX);

			WriteNarrowWide(ref _fltCurrentX);

			string strEncoded = _sCode;

			for (int index = 0; index < strEncoded.Length; index++)
			{
				char cInterleaved = strEncoded[index];
				WriteEncoded(cInterleaved, ref _fltCurrentX);
			}

			// Stop group of wide, narrow, wide adds 4 + 2 + 4 = 10 bits.
			WriteStartStop(ref _fltCurrentX);
			WriteNarrowWide(ref _fltCurrentX);
			WriteStartStop(ref _fltCurrentX);

			return _ba;
		}

		private int TotalBits()
		{
			// The 9 start bits and 10 stop bits make 19; each digit has two wide (4 bits) and
			// three narrow (2 bits) elements, so 14 bits.
			return _sCode.Length * 14 + 19;
		}

		private void WriteEncoded(char toEncode, ref float fltCurrent)
		{
			// The code is taken modulo 256 first, so a char with code 304 encodes as '0'.
			switch (toEncode % 256)
			{
				// Each case lists a digit's five elements, always two wide and three narrow.
				case '0':
					WriteNarrowWide(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteStartStop(ref fltCurrent);
					WriteStartStop(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					break;
				case '1':
					WriteStartStop(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteStartStop(ref fltCurrent);
					break;
				case '2':
					WriteNarrowWide(ref fltCurrent);
					WriteStartStop(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteStartStop(ref fltCurrent);
					break;
				case '3':
					WriteStartStop(ref fltCurrent);
					WriteStartStop(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					break;
				case '4':
					WriteNarrowWide(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteStartStop(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteStartStop(ref fltCurrent);
					break;
				case '5':
					WriteStartStop(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteStartStop(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					break;
				case '6':
					WriteNarrowWide(ref fltCurrent);
					WriteStartStop(ref fltCurrent);
					WriteStartStop(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					break;
				case '7':
					WriteNarrowWide(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteStartStop(ref fltCurrent);
					WriteStartStop(ref fltCurrent);
					break;
				case '8':
					WriteStartStop(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteStartStop(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					break;
				case '9':
					WriteNarrowWide(ref fltCurrent);
					WriteStartStop(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					WriteStartStop(ref fltCurrent);
					WriteNarrowWide(ref fltCurrent);
					break;
				default:
					throw new BarcodeDataException("Invalid Code 2 of 5 character.");
			}
		}

		private void WriteStartStop(ref float fltCurrentX)
		{
			// The first element writes only its three cleared bits but still advances X by four
			// units.
			if (_blnFirstVisit)
			{
				for (int index = 0; index < 3; index++)
				{
					_ba[_counter] = false;
					_counter++;
				}
				fltCurrentX += _fltResolution * 4;
				_fltMarkerValue = fltCurrentX + 1;
				_blnFirstVisit = false;
			}
			else
			{
				if (fltCurrentX != _fltMarkerValue)
				{
					_ba[_counter] = true;
					_counter++;
					for (int index = 0; index < 3; index++)
					{
						_ba[_counter] = false;
						_counter++;
					}
					fltCurrentX += _fltResolution * 4;
					_fltMarkerValue = fltCurrentX + 1;
				}
			}
		}

		private void WriteNarrowWide(ref float fltCurrentX)
		{
			if (_blnFirstVisit)
			{
				//Write Narrow
				_ba[_counter] = false;
				_counter++;
				// X advances two full units though only one bit was written.
				fltCurrentX += _fltResolution * 2;
				_fltMarkerValue = fltCurrentX + 1;
				_blnFirstVisit = false;
			}
			else
			{
				if (fltCurrentX != _fltMarkerValue)
				{
					_ba[_counter] = true;
					_counter++;
					_ba[_counter] = false;
					_counter++;
					fltCurrentX += _fltResolution * 2;
					_fltMarkerValue = fltCurrentX + 1;
				}
			}
		}

		/// <summary>
		/// After Encode this is the module width plus (14 × digit count + 20) resolution units,
		/// e.g. plus 48 for "12".
		/// </summary>
		internal float FltCurrentX
		{
			get
			{
				return _fltCurrentX;
			}
		}
	}
}
