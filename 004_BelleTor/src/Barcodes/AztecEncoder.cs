using System;
using System.Collections.Generic;
using System.Text;

namespace Barcodes
{
    /// <summary>
	/// Кодировщик входных данных.
	/// </summary>
	internal class AztecEncoder
	{
		/// <summary>
		/// Создает или задает параметр структурированных составных символов.
		/// </summary>
		internal bool AllowStructuredAppend
		{
			get
			{
				return _allowStructuredAppend;
			}
			set
			{
				_allowStructuredAppend = value;
			}
		}

		#region Вспомогательные методы

		/// <summary>
		/// Возвращает код субрежима верхнего регистра для символа.
		/// </summary>
		/// <param name="b">Код символа.</param>
		/// <returns>Код субрежима для символа.</returns>
		private int GetUpper(byte b)
		{
			for (int i = 0; i < _upper.GetLength(0); i++)
				if (_upper[i, 0] == b)
					return _upper[i, 1];
			// If the byte is not in the table, it is returned unchanged, so callers must check
			// with the matching Like_ method first.
			return b;
		}

		/// <summary>
		/// Возвращает код субрежима нижнего регистра для символа.
		/// </summary>
		/// <param name="b">Код символа.</param>
		/// <returns>Код субрежима для символа.</returns>
		private int GetLower(byte b)
		{
			for (int i = 0; i < _lower.GetLength(0); i++)
				if (_lower[i, 0] == b)
					return _lower[i, 1];
			return b;
		}

		/// <summary>
		/// Возвращает код смешанного субрежима для символа.
		/// </summary>
		/// <param name="b">Код символа.</param>
		/// <returns>Код субрежима для символа.</returns>
		private int GetMixed(byte b)
		{
			for (int i = 0; i < _mixed.GetLength(0); i++)
				if (_mixed[i, 0] == b)
					return _mixed[i, 1];
			return b;
		}

		/// <summary>
		/// Возвращает код пунктуационного субрежима для символа.
		/// </summary>
		/// <param name="b">Код символа.</param>
		/// <returns>Код субрежима для символа.</returns>
		private int GetPunct(byte b)
		{
			for (int i = 0; i < _punct.GetLength(0); i++)
				if (_punct[i, 0] == b)
					return _punct[i, 1];
			return b;
		}

		/// <summary>
		/// Возвращает код цифрового субрежима для символа.
		/// </summary>
		/// <param name="b">Код символа.</param>
		/// <returns>Код субрежима для символа.</returns>
		private int GetDigit(byte b)
		{
			for (int i = 0; i < _digit.GetLength(0); i++)
				if (_digit[i, 0] == b)
					return _digit[i, 1];
			return b;
		}

		/// <summary>
		/// Получает субрежим, подходящий для данного символа.
		/// </summary>
		/// <param name="ch">Код символа.</param>
		/// <returns>Подходящий субрежим.</returns>
		private VariantD GetMode(byte ch)
		{
			// The loop body returns on its first pass. The check order sets the priority Upper >
			// Lower > Mixed > Punct > Digit. Space is in every table, so it is always classed as
			// Upper.
			foreach (VariantD value in Enum.GetValues(typeof(VariantD)))
			{
				if (Like_upper(ch))
					return VariantD.Upper;
				if (Like_lower(ch))
					return VariantD.Lower;
				if (Like_mixed(ch))
					return VariantD.Mixed;
				if (Like_punct(ch))
					return VariantD.Punct;
				if (Like_digit(ch))
					return VariantD.Digit;
				return VariantD.Byte;
			}
			return VariantD.Byte;
		}

		/// <summary>
		/// Определяет, можно ли кодировать символ в субрежиме цифровых символов.
		/// </summary>
		/// <param name="b">Код символа.</param>
		/// <returns>True, если можно закодировать, otherwise - false.</returns>
		private bool Like_digit(byte b)
		{
			for (int i = 0; i < _digit.GetLength(0); i++)
				if (_digit[i, 0] == b)
					return true;
			return false;
		}

		/// <summary>
		/// Определяет, можно ли кодировать символ в субрежиме пунктуационных символов.
		/// </summary>
		/// <param name="b">Код символа.</param>
		/// <returns>True, если можно закодировать, otherwise - false.</returns>
		private bool Like_punct(byte b)
		{
			for (int i = 0; i < _punct.GetLength(0); i++)
				if (_punct[i, 0] == b)
					return true;
			return false;
		}

		/// <summary>
		/// Определяет, можно ли кодировать символ в субрежиме cмешанных символов.
		/// </summary>
		/// <param name="b">Код символа.</param>
		/// <returns>True, если можно закодировать, otherwise - false.</returns>
		private bool Like_mixed(byte b)
		{
			for (int i = 0; i < _mixed.GetLength(0); i++)
				if (_mixed[i, 0] == b)
					return true;
			return false;
		}

		/// <summary>
		/// Определяет, можно ли кодировать символ в субрежиме cимволов нижнего регистра.
		/// </summary>
		/// <param name="b">Код символа.</param>
		/// <returns>True, если можно закодировать, otherwise - false.</returns>
		private bool Like_lower(byte b)
		{
			for (int i = 0; i < _lower.GetLength(0); i++)
				if (_lower[i, 0] == b)
					return true;
			return false;
		}

		/// <summary>
		/// Определяет, можно ли кодировать символ в субрежиме символов верхнего регистра.
		/// </summary>
		/// <param name="b">Код символа.</param>
		/// <returns>True, если можно закодировать, otherwise - false.</returns>
		private bool Like_upper(byte b)
		{
			for (int i = 0; i < _upper.GetLength(0); i++)
				if (_upper[i, 0] == b)
					return true;
			return false;
		}

		/// <summary>
		/// Кодирует байтовый массив данных в Latch-mode=Byte
		/// </summary>
		/// <param name="data">Байтовый массив</param>
		/// <param name="i">Начальный индекс генератор битовых/байтовых последовательностей.</param>
		/// <param name="pVal">Генерируемый выходной массив данных</param>
		/// <param name="qVal">Режим генерируемых выходных данных</param>
		private void LatchToBytes(byte[] data, ref int i, List<int> pVal, List<VariantD> qVal)
		{
			// Latch to Byte and set BYTE mode
			if (_currentMode == VariantD.Punct)
			{
				// Byte shift is emitted only from Upper, Lower or Mixed, so Punct and Digit
				// latches are undone first. Those two modes reach Upper with different codes: 31
				// from Punct and 14 from Digit.
				pVal.Add(_punctLatchUpper);  // unlatch
				qVal.Add(_currentMode);
				_currentMode = VariantD.Upper;
			}
			else if (_currentMode == VariantD.Digit)
			{
				pVal.Add(_digitLatchUpper);  // unlatch
				qVal.Add(_currentMode);
				_currentMode = VariantD.Upper;
			}

			// _currentMode is not changed here, so encoding resumes in the mode that was active
			// before the byte run.
			pVal.Add(_byteShiftCode); // latch to Byte
			qVal.Add(_currentMode);

			// for add chars number
			int byteQty = 0;
			pVal.Add(_byteCountPlaceholder); // dumy value
			// This entry is tagged Upper only so that it is written as a 5-bit value. Its value is
			// fixed up once the run length is known.
			qVal.Add(VariantD.Upper);

			// The first byte is taken unconditionally, so a run always holds at least one byte,
			// even if the caller's byte could have been encoded some other way.
			pVal.Add(data[i]);
			qVal.Add(VariantD.Byte);
			i++;
			byteQty++;

			while (i < data.Length)
			{
				// The run stops at the first byte that any text submode can encode. A run can
				// therefore also end in the middle of a "~1" sequence.
				if (GetMode(data[i]) != VariantD.Byte)
					break;

				// можем закодировать Byte до конца
				pVal.Add(data[i]);
				qVal.Add(VariantD.Byte);
				i++;
				byteQty++;
			}

			// учитывая кол-во символов
			if (byteQty <= 31)
				pVal[pVal.Count - byteQty - 1] = byteQty;   // вместо dumy value вставляем кол-во символов
			if (byteQty > 31)
			{
				// разбиваем режим ввода Byte на две части
				int insertIndex = pVal.Count - byteQty;
				// For more than 31 bytes, the 5-bit count stays 0 and an 11-bit ByteEx value of
				// byteQty - 31 is inserted before the first byte. For example, 40 bytes give a
				// 5-bit 0 followed by an 11-bit 9.
				pVal.Insert(insertIndex, byteQty - 31);
				qVal.Insert(insertIndex, VariantD.ByteEx);
			}
		}

		#endregion

		/// <summary>
		/// Кодирует данные входной наборной строки в пару байт (int, mode)
		/// </summary>
		/// <param name="cstrData">Входная наборная строка</param>
		/// <param name="latchAvailable">Используется ли LatchCode</param>
		/// <param name="i">Начальный индекс генератор битовых/байтовых последовательностей</param>
		/// <returns>Генерируемый выходной массив битов</returns>
		internal List<string> EncodeSegment(string cstrData, bool latchAvailable, int i)
		{
			// Encoding.Default is UTF-8 on .NET 8, so any character outside ASCII becomes two or
			// more bytes, and those bytes fall through to Byte mode.
			return EncodeSegment(Encoding.Default.GetBytes(cstrData), latchAvailable, i);
		}

		/// <summary>
		/// Кодирует данные входного байтового массива в пару байт (int, mode)
		/// </summary>
		/// <param name="absData">Входной байтовый массив</param>
		/// <param name="latchAvailable">Используется ли LatchCode</param>
		/// <param name="i">Начальный индекс генератор битовых/байтовых последовательностей</param>
		/// <returns>Генерируемый выходной массив битов</returns>
		internal List<string> EncodeSegment(byte[] absData, bool latchAvailable, int i)
		{
			VariantD mode;
			List<int> pVal = new List<int>();
			List<VariantD> qVal = new List<VariantD>();

			int j = 0;
			List<string> sData;

			do
			{
				#region Check for leading "~1" string (Punct Shift -> FLG(0))

				bool leadingChecked = false;

				// A leading FLG(0) is recognised only in the first segment (i == 1) and only
				// within the first three bytes. At position 1 it is recognised only after a
				// letter, and at position 2 only after two digits.
				if (i == 1 && latchAvailable && j + _fnc1String.Length < absData.Length)
				{
					if (j == 0 || j == 1 || j == 2)
					{
						if (absData[j] == _tildeByte &&
							absData[j + 1] == _oneByte &&
							(j == 0 || j == 1 && (Like_lower(absData[j - 1]) || Like_upper(absData[j - 1])) || j == 2 && (Like_digit(absData[j - 1]) && Like_digit(absData[j - 2]))))
						// Yes. Matched "~1" string
						{
							// This encodes Punct shift (0 in the current mode), then the Punct
							// code 0 (FLG), then a 3-bit flag value of 0.
							pVal.Add(0);
							qVal.Add(_currentMode);

							pVal.Add(0);
							qVal.Add(VariantD.Punct);

							pVal.Add(0);
							qVal.Add(VariantD.Flag);

							j += _fnc1String.Length;
							continue;
						}

						// Once the leading position has been examined, a "~1" here is not encoded
						// again as the in-data Mixed form.
						leadingChecked = true;
					}
				}

				#endregion

				#region Process "~1" string inside data

				// An in-data "~1" needs at least one byte after it, so a trailing "~1" at the end
				// of the data is encoded as plain characters.
				if (!leadingChecked && latchAvailable && j + 2 < absData.Length &&
					absData[j] == _tildeByte &&
					absData[j + 1] == _oneByte)
				{
					switch (_currentMode)
					{
						case VariantD.Upper:
						case VariantD.Lower:
							pVal.Add(29); // Latch to MIXED
							qVal.Add(_currentMode);

							_currentMode = VariantD.Mixed;
							break;
						case VariantD.Punct:
							pVal.Add(31); // Unlatch to upper
							qVal.Add(_currentMode);
							_currentMode = VariantD.Upper;

							pVal.Add(29); // Latch to MIXED
							qVal.Add(_currentMode);

							_currentMode = VariantD.Mixed;
							break;
						case VariantD.Digit:
							pVal.Add(14); // Unlatch to upper
							qVal.Add(_currentMode);
							_currentMode = VariantD.Upper;

							pVal.Add(29); // Latch to MIXED
							qVal.Add(_currentMode);

							_currentMode = VariantD.Mixed;
							break;
					}

					// 17 is written as a Mixed value after the latch into Mixed.
					pVal.Add(17);
					qVal.Add(_currentMode);

					j += _fnc1String.Length;
					continue;
				}

				#endregion

				#region Process Extended Channel Interpretation (ECI) ("~2nnnnnn")

				// The test requires a byte after the six ECI digits, so "~2" followed by exactly
				// six digits at the end of the data is not treated as ECI.
				if (latchAvailable && j + 2 + _eciNumberLength < absData.Length &&
					absData[j] == _tildeByte &&
					absData[j + 1] == _twoByte)
				{
					switch (_currentMode)
					{
						case VariantD.Upper:
						case VariantD.Lower:
							pVal.Add(30); // Latch to Digit
							qVal.Add(_currentMode);

							_currentMode = VariantD.Digit;
							break;
						case VariantD.Mixed:
							pVal.Add(29); // Unlatch to upper
							qVal.Add(_currentMode);
							_currentMode = VariantD.Upper;

							pVal.Add(30); // Latch to Digit
							qVal.Add(_currentMode);

							_currentMode = VariantD.Digit;
							break;
						case VariantD.Punct:
							pVal.Add(31); // Unlatch to upper
							qVal.Add(_currentMode);
							_currentMode = VariantD.Upper;

							pVal.Add(30); // Latch to Digit
							qVal.Add(_currentMode);

							_currentMode = VariantD.Digit;
							break;
					}

					// Punct shift (0) followed by Punct 0 introduces the FLG. The following 3-bit
					// Flag value carries the digit count.
					pVal.Add(0);
					qVal.Add(_currentMode);
					pVal.Add(0);
					qVal.Add(VariantD.Punct);

					j += 2;

					// Get ECI number
					string result = string.Empty;
					for (int n = j; n < j + _eciNumberLength; n++)
					{
						// Only the ASCII digits '0' to '9' (48 to 57) are accepted. Any other byte
						// among the six raises EciFormatException.
						if (absData[n] > 47 && absData[n] < 58)
							result += (absData[n] - 48).ToString();
						else
							throw new EciFormatException("ECI number must be 6 digits long.");
					}

					// Leading zeros are dropped by the parse, so "000123" gives the value 123, a
					// Flag count of 3, and three Digit codes for '1', '2' and '3'.
					int eciNumberValue = int.Parse(result);
					int eciBytesTotalQty = eciNumberValue.ToString().Length;

					// Add total number of ECI digits
					pVal.Add(eciBytesTotalQty);
					qVal.Add(VariantD.Flag);

					// Add chars
					for (int n = 0; n < eciNumberValue.ToString().Length; n++)
					{
						// Each ECI digit is mapped through the digit table; for example, '1' (49)
						// maps to 3.
						pVal.Add(GetDigit((byte)eciNumberValue.ToString()[n]));
						qVal.Add(VariantD.Digit);
					}

					// move pointer by ECI value number
					j += _eciNumberLength;
					continue;
				}

				#endregion

				#region Handle Space

				// Space is in the digit table (code 1), so a space followed by a digit can be
				// written as two Digit codes after one latch.
				if (absData[j] == 32 && // {SPACE}
				j + 1 < absData.Length && Like_digit(absData[j + 1]))
				// Space followed by a digit is encoded in Digit mode.
				{
					switch (_currentMode)
					{
						case VariantD.Upper:
						case VariantD.Lower:
							pVal.Add(30); // Latch to Digit
							qVal.Add(_currentMode);
							_currentMode = VariantD.Digit;
							break;
						case VariantD.Mixed:
							// Mixed and Punct reach Digit through Upper. The latch code is
							// therefore tagged Upper, while _currentMode jumps straight to Digit.
							pVal.Add(29); // Unlatch
							qVal.Add(_currentMode);
							pVal.Add(30); // Latch to Digit
							qVal.Add(VariantD.Upper);
							_currentMode = VariantD.Digit;
							break;
						case VariantD.Punct:
							pVal.Add(31); // Unlatch
							qVal.Add(_currentMode);
							pVal.Add(30); // Latch to Digit
							qVal.Add(VariantD.Upper);
							_currentMode = VariantD.Digit;
							break;
					}
					pVal.Add(GetDigit(absData[j]));
					qVal.Add(_currentMode);

					pVal.Add(GetDigit(absData[j + 1]));
					qVal.Add(_currentMode);

					j += 2;

					continue;
				}

				#endregion

				#region Handle Double Punct Symbols

				// {13, 10} || {46, 32} || {44, 32} || {58, 32} <- two char string
				if (absData[j] == 13 || // {CR}
				absData[j] == 44 || // {,}
				absData[j] == 46 || // {.}
				absData[j] == 58) // {:}
				{
					if (j + 1 < absData.Length)
					{
						bool found = false;
						for (int i1 = 0; i1 < _dualChars.GetLength(0); i1++)
						{
							// A pair match writes one Punct code for two bytes: CR LF gives 2, ".
							// " gives 3, ", " gives 4 and ": " gives 5.
							if (_dualChars[i1, 0] == absData[j] && _dualChars[i1, 1] == absData[j + 1])
							{
								// When already latched to Punct, no shift is needed. Otherwise, a
								// one-character Punct shift (0) precedes the code and the mode
								// stays unchanged.
								if (_currentMode != VariantD.Punct)
								{
									pVal.Add(0);
									qVal.Add(_currentMode);
								}
								pVal.Add(_dualChars[i1, 2]);
								qVal.Add(VariantD.Punct);
								found = true;
								break;
							}
						}

						if (found)
						{
							j += 2;
							continue; // for cycle
						}
					}
				}

				#endregion

				#region Handle New Line

				if (absData[j] == 13) // {CR}
				{
					switch (_currentMode)
					{
						case VariantD.Mixed:
							pVal.Add(GetMixed(absData[j]));
							qVal.Add(_currentMode);
							j++;
							continue;
						case VariantD.Punct:
							pVal.Add(GetPunct(absData[j]));
							qVal.Add(_currentMode);
							j++;
							continue;
						case VariantD.Upper:
						case VariantD.Lower:
							// search for avail second char
							if (j + 1 < absData.Length && Like_mixed(absData[j + 1]))
							{
								// using it
								pVal.Add(29);  // store latch to mixed, only for new code
								qVal.Add(_currentMode);

								_currentMode = VariantD.Mixed;

								pVal.Add(GetMixed(absData[j]));
								qVal.Add(_currentMode);

								pVal.Add(GetMixed(absData[j + 1]));
								qVal.Add(_currentMode);

								j += 2;
								continue;
							}
							break;
					}

					// using old variant
					pVal.Add(0);      // Shift
					qVal.Add(_currentMode);

					pVal.Add(GetPunct(absData[j]));
					qVal.Add(VariantD.Punct);
					j++;
					continue;
				}

				#endregion

				#region Handle Punct

				// '.' and ',' exist in both Digit and Punct. Staying in Digit avoids a shift, and
				// from Upper or Lower the Digit latch is preferred.
				if (absData[j] == 46 || absData[j] == 44) // {.} or {,}
				{
					switch (_currentMode)
					{
						case VariantD.Digit:
							pVal.Add(GetDigit(absData[j]));
							qVal.Add(_currentMode);
							j++;
							continue;
						case VariantD.Punct:
							pVal.Add(GetPunct(absData[j]));
							qVal.Add(_currentMode);
							j++;
							continue;
						case VariantD.Upper:
						case VariantD.Lower:
							pVal.Add(30);  // store lacth to digit
							qVal.Add(_currentMode);

							_currentMode = VariantD.Digit;

							pVal.Add(GetDigit(absData[j]));
							qVal.Add(_currentMode);

							j++;
							continue;
						case VariantD.Mixed:
							// From Mixed, code 30 latches to Punct, not to Digit.
							pVal.Add(30);  // store lacth to punct
							qVal.Add(_currentMode);

							_currentMode = VariantD.Punct;

							pVal.Add(GetPunct(absData[j]));
							qVal.Add(_currentMode);

							j++;
							continue;
					}
				}

				#endregion

				mode = GetMode(absData[j]);

				switch (_currentMode)
				{
					case VariantD.Upper:
						switch (mode)
						{
							case VariantD.Upper:
								pVal.Add(GetUpper(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Punct:
								pVal.Add(0); // Shift
								qVal.Add(_currentMode);

								pVal.Add(GetPunct(absData[j]));
								qVal.Add(VariantD.Punct);
								j++;
								break;
							case VariantD.Mixed:
								pVal.Add(29); // Latch
								qVal.Add(_currentMode);
								_currentMode = VariantD.Mixed;

								pVal.Add(GetMixed(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Lower:
								pVal.Add(28); // Latch
								qVal.Add(_currentMode);
								_currentMode = VariantD.Lower;

								pVal.Add(GetLower(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Digit:
								pVal.Add(30); // Latch
								qVal.Add(_currentMode);
								_currentMode = VariantD.Digit;

								pVal.Add(GetDigit(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Byte:
								LatchToBytes(absData, ref j, pVal, qVal);
								break;
						}
						break;
					case VariantD.Lower:
						switch (mode)
						{
							case VariantD.Upper:
								// In Lower, 28 shifts to Upper for one character only, so
								// _currentMode stays Lower.
								pVal.Add(28); // Shift
								qVal.Add(_currentMode);

								pVal.Add(GetUpper(absData[j]));
								qVal.Add(VariantD.Upper);
								j++;
								break;
							case VariantD.Punct:
								pVal.Add(0); // Shift
								qVal.Add(_currentMode);

								pVal.Add(GetPunct(absData[j]));
								qVal.Add(VariantD.Punct);
								j++;
								break;
							case VariantD.Mixed:
								pVal.Add(29); // Latch
								qVal.Add(_currentMode);
								_currentMode = VariantD.Mixed;

								pVal.Add(GetMixed(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Lower:
								pVal.Add(GetLower(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Digit:
								pVal.Add(30); // Latch
								qVal.Add(_currentMode);
								_currentMode = VariantD.Digit;

								pVal.Add(GetDigit(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Byte:
								LatchToBytes(absData, ref j, pVal, qVal);
								break;
						}
						break;
					case VariantD.Mixed:
						switch (mode)
						{
							case VariantD.Upper:
								pVal.Add(29); // Unlatch
								qVal.Add(_currentMode);
								_currentMode = VariantD.Upper;

								pVal.Add(GetUpper(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Punct:
								pVal.Add(30);  // Latch
								qVal.Add(_currentMode);

								_currentMode = VariantD.Punct;

								pVal.Add(GetPunct(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Mixed:
								pVal.Add(GetMixed(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Lower:
								pVal.Add(28); // Latch
								qVal.Add(_currentMode);
								_currentMode = VariantD.Lower;

								pVal.Add(GetLower(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Digit:
								// Mixed has no direct latch to Digit, so the path goes through
								// Upper (29, then 30).
								pVal.Add(29); // Unlatch
								qVal.Add(_currentMode);
								_currentMode = VariantD.Upper;

								pVal.Add(30); // Latch
								qVal.Add(_currentMode);
								_currentMode = VariantD.Digit;

								pVal.Add(GetDigit(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Byte:
								LatchToBytes(absData, ref j, pVal, qVal);
								break;
						}
						break;
					case VariantD.Punct:
						switch (mode)
						{
							case VariantD.Upper:
								pVal.Add(31); // Unlatch
								qVal.Add(_currentMode);

								_currentMode = VariantD.Upper;
								pVal.Add(GetUpper(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Punct:
								pVal.Add(GetPunct(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Mixed:
								pVal.Add(31); // Unlatch
								qVal.Add(_currentMode);

								_currentMode = VariantD.Upper;

								pVal.Add(29); // Latch
								qVal.Add(_currentMode);

								_currentMode = VariantD.Mixed;

								pVal.Add(GetMixed(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Lower:
								pVal.Add(31); // Unlatch
								qVal.Add(_currentMode);

								_currentMode = VariantD.Upper;

								pVal.Add(28); // Latch
								qVal.Add(_currentMode);

								_currentMode = VariantD.Lower;

								pVal.Add(GetLower(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Digit:
								// Punct leaves only through Upper (31), and from there the target
								// is latched.
								pVal.Add(31); // Unlatch
								qVal.Add(_currentMode);

								_currentMode = VariantD.Upper;

								pVal.Add(30); // Latch
								qVal.Add(_currentMode);

								_currentMode = VariantD.Digit;

								pVal.Add(GetDigit(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Byte:
								LatchToBytes(absData, ref j, pVal, qVal);
								break;
						}
						break;
					case VariantD.Digit:
						switch (mode)
						{
							case VariantD.Upper:
								// Digit returns to Upper with code 14, which is a 4-bit code.
								pVal.Add(14); // Unlatch
								qVal.Add(_currentMode);

								_currentMode = VariantD.Upper;

								pVal.Add(GetUpper(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Punct:
								pVal.Add(0); // Shift
								qVal.Add(_currentMode);

								pVal.Add(GetPunct(absData[j]));
								qVal.Add(VariantD.Punct);
								j++;
								break;
							case VariantD.Mixed:
								pVal.Add(14); // Unlatch
								qVal.Add(_currentMode);

								_currentMode = VariantD.Upper;

								pVal.Add(29); // Latch
								qVal.Add(_currentMode);

								_currentMode = VariantD.Mixed;

								pVal.Add(GetMixed(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Lower:
								pVal.Add(14); // Unlatch
								qVal.Add(_currentMode);

								_currentMode = VariantD.Upper;

								pVal.Add(28); // Latch
								qVal.Add(_currentMode);

								_currentMode = VariantD.Lower;

								pVal.Add(GetLower(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Digit:
								pVal.Add(GetDigit(absData[j]));
								qVal.Add(_currentMode);
								j++;
								break;
							case VariantD.Byte:
								LatchToBytes(absData, ref j, pVal, qVal);
								break;
						}
						break;
				}

			} while (j < absData.Length);

			sData = new List<string>();

			// Each value is written with the width of its tag: Digit 4 bits, Byte 8, ByteEx 11,
			// Flag 3, and all other submodes 5.
			for (int n = 0; n < pVal.Count; n++)
			{
				// особая обработка для субрежима цифр
				if (qVal[n] == VariantD.Digit)
				{
					sData.Add(Convert.ToString(pVal[n], 2).PadLeft(4, '0'));
					continue;
				}

				// особая обработка для байтового режима
				if (qVal[n] == VariantD.Byte)
				{
					sData.Add(Convert.ToString(pVal[n], 2).PadLeft(8, '0'));
					continue;
				}

				// особая обработка для длины расширенного байтового режима
				if (qVal[n] == VariantD.ByteEx)
				{
					sData.Add(Convert.ToString(pVal[n], 2).PadLeft(11, '0'));
					continue;
				}

				// особая обработка для значения FLG
				if (qVal[n] == VariantD.Flag)
				{
					sData.Add(Convert.ToString(pVal[n], 2).PadLeft(3, '0'));
					continue;
				}

				// стандартная обработка для субрежимов Upper, Lower, Mixed, Punct
				sData.Add(Convert.ToString(pVal[n], 2).PadLeft(5, '0'));
			}

			return sData;
		}

		/// <summary>
		/// Кодирует значение байта
		/// (8 битов двумя частями по 4, с префиксом FLG(0) для строки "~1")
		/// </summary>
		/// <param name="absData">Данные байта.</param>
		/// <param name="latchAvailable">Используется ли LatchCode</param>
		/// <returns></returns>
		internal List<string> EncodeRuneValue(byte[] absData, bool latchAvailable)
		{
			int j = 0;
			List<string> sData = new List<string>();

			// Ecode int to binary 

			List<int> pVal = new List<int>();
			List<VariantD> qVal = new List<VariantD>();

			// An optional "~1" prefix adds FLG(0) as Upper shift 0, Punct 0 and a 3-bit 0 before
			// the byte value.
			if (latchAvailable && absData.Length > _fnc1String.Length && absData[0] == _tildeByte
				&& absData[1] == _oneByte)
			{
				pVal.Add(0);
				qVal.Add(VariantD.Upper);

				pVal.Add(0);
				qVal.Add(VariantD.Punct);

				pVal.Add(0);
				qVal.Add(VariantD.Flag);

				j += _fnc1String.Length;
			}

			for (int i = 0; i < pVal.Count; i++)
			{
				// особая обработка для значения FLG
				if (qVal[i] == VariantD.Flag)
				{
					sData.Add(Convert.ToString(pVal[i], 2).PadLeft(3, '0'));
					continue;
				}

				// стандартная обработка для субрежимов Upper, Punct
				sData.Add(Convert.ToString(pVal[i], 2).PadLeft(5, '0'));
			}

			// Ecode byte-int to binary 
			int byteValue = 0;

			for (int i = j; i < absData.Length; i++)
			{
				if (absData[i] > 47 && absData[i] < 58)
				{
					// Adding each digit and then multiplying leaves one extra factor of ten, which
					// is removed after the loop. For example, "123" builds 10, 120, 1230, and then
					// 1230 / 10 gives 123.
					byteValue += absData[i] - 48;
					byteValue *= 10;
				}
				else
				{
					// Any non-digit throws, including a prefix other than "~1". An input with no
					// digits after the prefix gives the value 0.
					throw new BarcodeDataException("Incorrect Rune value. The value may be 0 to 255 only.");
				}
			}

			byteValue /= 10;

			if (byteValue > 255)
				throw new BarcodeDataException("Incorrect Rune value. The value may be 0 to 255 only.");

			// The value is padded to 8 bits and written as two 4-bit groups. For example, 200
			// gives 1100 and 1000.
			string rzult = Convert.ToString(byteValue, 2).PadLeft(8, '0');

			sData.Add(rzult.Substring(0, 4));
			sData.Add(rzult.Substring(4));

			return sData;
		}

		internal List<string> EncodeStructuredAppend(string abS, int k, int p, byte[] absData, bool latchAvailable)
		{
			// The mode is forced back to Upper because _currentMode is instance state that
			// persists between calls. The two 29 codes below assume the encoder starts from Upper.
			_currentMode = VariantD.Upper;
			List<int> pVal = new List<int>();
			List<VariantD> qVal = new List<VariantD>();

			// The first 29 is written as an Upper value, which latches to Mixed. The second 29 is
			// written as a Mixed value.
			pVal.Add(29);
			qVal.Add(_currentMode);

			pVal.Add(29);
			qVal.Add(VariantD.Mixed);

			List<string> sData = new List<string>();
			for (int i = 0; i < pVal.Count; i++)
			{
				// Digit submode processing
				if (qVal[i] == VariantD.Digit)
				{
					sData.Add(Convert.ToString(pVal[i], 2).PadLeft(4, '0'));
					continue;
				}

				// stundart Upper, Lower, MIXED submodes processing
				sData.Add(Convert.ToString(pVal[i], 2).PadLeft(5, '0'));
			}

			// The file identifier is encoded with latches disabled, so a "~1" or "~2" inside it is
			// encoded as ordinary characters and not as FLG codes.
			sData.AddRange(EncodeSegment(abS, false, 0));
			// Symbol position and count are sent as letters, with 1 mapping to 'A' (1 + 64 = 65).
			// For example, k = 2 and p = 5 give "BE".
			sData.AddRange(EncodeSegment(((char)(k + 64)).ToString() + ((char)(p + 64)).ToString(), latchAvailable, 0));
			// The symbol index k is passed as the start index, so the leading "~1" FLG(0) check in
			// EncodeSegment runs only for the first symbol (k == 1).
			sData.AddRange(EncodeSegment(absData, latchAvailable, k));

			return sData;
		}

		#region Tables

		/// <summary>
		/// Таблица соответствий кодов символов верхнего регистра
		/// </summary>
		static readonly short[,] _upper = new short[,] {{32,1},
														{65, 2}, {66, 3}, {67, 4}, {68, 5},
														{69, 6}, {70, 7}, {71, 8}, {72, 9},
														{73, 10}, {74, 11}, {75, 12}, {76, 13},
														{77, 14}, {78, 15}, {79, 16}, {80, 17},
														{81, 18}, {82, 19}, {83, 20}, {84, 21},
														{85, 22}, {86, 23}, {87, 24}, {88, 25},
														{89, 26}, {90, 27}};
		/// <summary>
		/// Таблица соответствий кодов символов нижнего регистра
		/// </summary>
		static readonly short[,] _lower = new short[,] {{32,1},
														{97, 2}, {98, 3}, {99, 4}, {100, 5},
														{101, 6}, {102, 7}, {103, 8}, {104, 9},
														{105, 10}, {106, 11}, {107, 12}, {108, 13},
														{109, 14}, {110, 15}, {111, 16}, {112, 17},
														{113, 18}, {114, 19}, {115, 20}, {116, 21},
														{117, 22}, {118, 23}, {119, 24}, {120, 25},
														{121, 26}, {122, 27}};
		/// <summary>
		/// Таблица соответствий кодов смешанных символов
		/// </summary>
		static readonly short[,] _mixed = new short[,] {{32,1},
														{1, 2}, {2, 3}, {3, 4}, {4, 5},
														{5, 6}, {6, 7}, {7, 8}, {8, 9},
														{9, 10}, {10, 11}, {11, 12}, {12, 13},
														{13, 14}, {27, 15}, {28, 16}, {29,17},
														{30,18}, {31,19}, {64, 20}, {92, 21},
														{94, 22}, {95, 23}, {96, 24}, {124, 25},
														{126, 26}, {127, 27}};
		/// <summary>
		/// Таблица соответствий кодов пунктуационных символов
		/// </summary>
		static readonly short[,] _punct = new short[,] { {13,1}, {33, 6}, {34, 7}, {35, 8}, {36, 9},
														{37, 10}, {38, 11}, {39, 12}, {40, 13},
														{41, 14}, {42, 15}, {43, 16}, {44, 17},
														{45, 18}, {46, 19}, {47, 20}, {58, 21},
														{59, 22}, {60, 23}, {61, 24}, {62, 25},
														{63, 26}, {91, 27}, {93, 28}, {123, 29},
														{125, 30}};
		/// <summary>
		/// Таблица соответствий пар символов и их кодов
		/// </summary>
		static readonly short[,] _dualChars = new short[,] {{13,10,2},
															{46,32,3},
															{44,32,4},
															{58,32,5}};
		/// <summary>
		/// Таблица соответствий кодов цифровых символов
		/// </summary>
		static readonly short[,] _digit = new short[,] {{32,1}, {48, 2}, {49, 3}, {50, 4},
														  {51, 5}, {52, 6}, {53, 7}, {54, 8},
														  {55, 9}, {56, 10}, {57, 11}, {44, 12}, {46, 13}};
		/// <summary>
		/// Текущий субрежим энкодирования
		/// </summary>
		VariantD _currentMode = VariantD.Upper;

		/// <summary>
		/// Признак используются ли структурированные составные символы.
		/// </summary>
		bool _allowStructuredAppend = false;

		#endregion

		#region Constants
		/// <summary>
		/// Named codes matching the literal values used in EncodeSegment. A change here does not
		/// affect the places that still use literals.
		/// </summary>
		private const int _byteCountPlaceholder = 0;
		private const int _byteShiftCode = 31;
		private const int _upperLatchLower = 28;
		private const int _lowerShiftUpper = 28;
		private const int _latchMixed = 29;
		private const int _latchDigit = 30;
		private const int _mixedLatchUpper = 29;
		private const int _mixedLatchPunct = 30;
		private const int _punctLatchUpper = 31;
		private const int _digitLatchUpper = 14;
		private const string _fnc1String = "~1";
		private const byte _tildeByte = 126;
		private const byte _oneByte = 49;
		private const byte _twoByte = 50;
		private const int _eciNumberLength = 6;
		#endregion
	}

	/// <summary>
	/// Исключение, возникающее при кодировании данных.
	/// </summary>
	internal class EncodingException : Exception
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="message">Текст сообщения.</param>
		internal EncodingException(string message) : base(message)
		{
		}
	}
}
