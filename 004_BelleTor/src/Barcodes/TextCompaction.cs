using System;

namespace Barcodes
{
    /// <summary>
    /// This class encodes the given 417 barcode data.
    /// </summary>
    class TextCompaction
    {
        private CodewordEncoder ezsCB;
        internal TextCompaction()
        {
        }

        internal TextCompaction(CodewordEncoder ccBarcodeInfo)
        {
            ezsCB = ccBarcodeInfo;
        }
        /// <summary>
        /// This function returns the data in the decimal format.
        /// </summary>
        /// <param name="baInputData"></param>
        /// <returns></returns>
        internal int[] ConvertBase900Decimal(byte[] baInputData)
        {
            int iCw = 0;
            int[] iBaDecimal = new int[15];
            int iLength = baInputData.Length;
            // Initial room is about 15 codewords per 44 digits; DoubleTheCWArray grows it when
            // needed.
            int[] iBaCw = new int[((iLength * 15) / 44) + 1];
            //Check if all the data is digits
            for (int i = 0; i < baInputData.Length; i++)
            {
                if ((baInputData[i] < 48) || (baInputData[i] > 57))
                {
                    throw new BarcodeDataException("Invalid numeric data");
                }
            }
            int iCounter = 0;
            string sTemp = "123";
            string sLastTemp = "123";
            int ILastTempLen = 0;
            while (iLength > 0)
            {
                // Data is taken in groups of 44 digits, with the shorter remainder last; each
                // group gets a leading "1" before conversion so its leading zeros are kept.
                if (iLength >= 44)
                {
                    sTemp = System.Text.Encoding.ASCII.GetString(baInputData, iCounter, 44);

                    ILastTempLen = sTemp.Length;

                }
                else
                {
                    sLastTemp = System.Text.Encoding.ASCII.GetString(baInputData, iCounter, baInputData.Length - iCounter);

                }


                //1 At the beginning add the number 1 to the start of a
                //sequence where there are 44 digits
                //left to encode. If the leftover bit has more 
                //than 22 digits i.e LBDs > 22 else it has less than 22 digits LBDs < = 22
                //This step runs the three steps again.
                if (ILastTempLen == 44)
                {
                    sTemp = "1" + sTemp;
                    LargeInteger ce = new LargeInteger(sTemp, 10);

                    iBaDecimal = ConvertDecimalBase900(ce);

                    //2 Divide the value determined in step 1 by 900 (the decimal value of
                    //0x039A). The remainder = Code word.
                    //3 Divide the quotient determined in step 3 by
                    //900. The new remainder = Code word. Repeat step 3 until 
                    //the quotient is zero (passed 0).
                    for (int i = 0; i < iBaDecimal.Length; i++)
                    {
                        if (iCw < iBaCw.Length)
                        {
                            iBaCw[iCw] = iBaDecimal[i];
                            iCw++;
                        }
                        else
                        {
                            iBaCw = DoubleTheCWArray(iBaCw);
                            iBaCw[iCw] = iBaDecimal[i];
                            iCw++;
                        }
                    }
                    ILastTempLen = 0;

                }
                else
                {
                    sLastTemp = "1" + sLastTemp;
                    LargeInteger ce1 = new LargeInteger(sLastTemp, 10);

                    iBaDecimal = ConvertDecimalBase900(ce1);

                    for (int i = 0; i < iBaDecimal.Length; i++)
                    {
                        if (iCw < iBaCw.Length)
                        {
                            iBaCw[iCw] = iBaDecimal[i];
                            iCw++;
                        }
                        else
                        {
                            iBaCw = DoubleTheCWArray(iBaCw);
                            iBaCw[iCw] = iBaDecimal[i];
                            iCw++;
                        }
                    }
                }


                // Both branches move forward by 44. The last, short group makes iLength zero or
                // negative, which ends the loop.
                iLength = iLength - 44;
                iCounter = iCounter + 44;
            }
            int[] iBaFinal = new int[iCw];
            Array.Copy(iBaCw, 0, iBaFinal, 0, iCw);
            return iBaFinal;
        }
        /// <summary>
        /// This function returns the array of decimal value of input data array.
        /// </summary>
        /// <returns></returns>
        internal int[] ConvertBase900Decimal()
        {
            int iCw = 0;
            int ILastTempLen = 0;
            int[] ibaDecimal = new int[15];
            byte[] bytInput = ezsCB.Values;
            int iCC = ezsCB.CodeCount;

            int iNumStart = ezsCB.Start;
            //Check if all the data is digits
            for (int i = iNumStart; i < bytInput.Length; i++)
            {
                if ((bytInput[i] < 48) || (bytInput[i] > 57))
                {
                    throw new BarcodeDataException("Invalid numeric data");
                }
            }
            int iLength = bytInput.Length - iNumStart;
            int[] iBaCw = new int[128]; //initial capacity
            string sTemp = "123";
            string sLastTemp = "123";
            // Start of the loop that runs the main algorithm
            iCC = iCC - 1;
            // After taking 1 off the code count, CcMinus1 counts full 15 codeword blocks and
            // CcMod15 the codewords left over. For a count of 31: 30 / 15 = 2 and 30 % 15 = 0.
            int CcMinus1 = iCC / 15;
            int CcMod15 = iCC % 15;
            // The loop stops once the full blocks are used up, even if digits remain; ezsCB.Start
            // then shows where to resume.
            while (iLength > 0 && CcMinus1 > 0)
            {
                if (iLength >= 44)
                {
                    sTemp = System.Text.Encoding.ASCII.GetString(bytInput, iNumStart, 44);
                    ILastTempLen = sTemp.Length;
                }
                else
                {
                    sLastTemp = System.Text.Encoding.ASCII.GetString(bytInput, iNumStart, bytInput.Length - iNumStart);
                }
                //1 At the beginning add the number 1 to the start of a
                //squence where there are 44 digits
                //left to encode. If the leftover bit has more 
                //than 22 digits i.e LBDs > 22 else it has less than 22 digits LBDs < = 22
                //This step runs the three steps again.
                if (ILastTempLen == 44)
                {
                    sTemp = "1" + sTemp;
                    LargeInteger ce = new LargeInteger(sTemp, 10);

                    ibaDecimal = ConvertDecimalBase900(ce);

                    //2 Divide the value determined in step 1 by 900 (the decimal value of
                    //0x039A). The remainder = Code word.
                    //3 Divide the quotient determined in step 3 by
                    //900. The new remainder = Code word. Repeat step 3 until 
                    //the quotient is zero (passed 0).
                    for (int i = 0; i < ibaDecimal.Length; i++)
                    {
                        if (iCw < iBaCw.Length)
                        {
                            iBaCw[iCw] = ibaDecimal[i];
                            iCw++;
                        }
                        else
                        {
                            iBaCw = DoubleTheCWArray(iBaCw);
                            iBaCw[iCw] = ibaDecimal[i];
                            iCw++;
                        }
                    }
                    ILastTempLen = 0;
                    iLength = iLength - 44;
                    iNumStart = iNumStart + 44;
                    CcMinus1--;
                }
                else
                {
                    int iLastTempLen = sLastTemp.Length;
                    sLastTemp = "1" + sLastTemp;
                    LargeInteger ce1 = new LargeInteger(sLastTemp, 10);
                    ibaDecimal = ConvertDecimalBase900(ce1);

                    for (int i = 0; i < ibaDecimal.Length; i++)
                    {
                        if (iCw < iBaCw.Length)
                        {
                            iBaCw[iCw] = ibaDecimal[i];
                            iCw++;
                        }
                        else
                        {
                            iBaCw = DoubleTheCWArray(iBaCw);
                            iBaCw[iCw] = ibaDecimal[i];
                            iCw++;
                        }
                    }
                    iLength -= iLastTempLen;
                    iNumStart += iLastTempLen;
                    CcMod15 -= ibaDecimal.Length;
                }
            }
            // Spare codewords are filled with the value 900 only once no full blocks are left.
            if (CcMod15 > 0 && CcMinus1 == 0)
            {
                for (int i = 0; i < CcMod15; i++)
                {
                    if (iCw < iBaCw.Length)
                    {
                        iBaCw[iCw] = 900;
                        iCw++;
                    }
                    else
                    {
                        iBaCw = DoubleTheCWArray(iBaCw);
                        iBaCw[iCw] = 900;
                        iCw++;
                    }
                }
            }
            ezsCB.Start = iNumStart;
            int[] iBaFinal = new int[iCw];
            Array.Copy(iBaCw, 0, iBaFinal, 0, iCw);
            return iBaFinal;
        }

        /// <summary>
        /// iCountLeft caps how many codewords this call may produce. Data beyond the cap is left
        /// and shown through ezsCB.Start and ezsCB.AllcodeCount.
        /// </summary>
        internal int[] ConvertBase900Decimal(byte[] baInputData, int iCountLeft)
        {
            int iCw = 0;
            int[] ibaDecimal = new int[15];
            //Check if all the data is digits
            for (int i = 0; i < baInputData.Length; i++)
            {
                if ((baInputData[i] < 48) || (baInputData[i] > 57))
                {
                    throw new BarcodeDataException("Invalid numeric data");
                }
            }
            int iLength = baInputData.Length;
            // ezsCB is null when the parameterless constructor was used, and this method writes to
            // it at the end.
            int[] iBaCw = new int[((iLength * 15) / 44) + 1];
            int iCounter = 0;
            string sTemp = "123";
            string sLastTemp = "123";
            int iLTempLen = 0;
            // Start of the loop that runs the main algorithm
            while (iLength > 0 && iCountLeft > 0)
            {
                if (iLength >= 44)
                {
                    sTemp = System.Text.Encoding.ASCII.GetString(baInputData, iCounter, 44);

                    iLTempLen = sTemp.Length;
                }
                else
                {
                    sLastTemp = System.Text.Encoding.ASCII.GetString(baInputData, iCounter, baInputData.Length - iCounter);

                }
                //1 At the beginning add the number 1 to the start of a
                //squence where there are 44 digits
                //left to encode. If the leftover bit has more 
                //than 22 digits i.e LBDs > 22 else it has less than 22 digits LBDs < = 22
                //This step runs the three steps again.
                if (iLTempLen == 44)
                {
                    // A full group of 44 digits converts to 15 codewords, so it is converted only
                    // when 15 or more remain.
                    if (iCountLeft >= 15)
                    {
                        sTemp = "1" + sTemp;
                        LargeInteger ce = new LargeInteger(sTemp, 10);

                        ibaDecimal = ConvertDecimalBase900(ce);

                        //2 Divide the value determined in step 1 by 900 (the decimal value of
                        //0x039A). The remainder = Code word.
                        //3 Divide the quotient determined in step 3 by
                        //900. The new remainder = Code word. Repeat step 3 until 
                        //the quotient is zero (passed 0).
                        for (int i = 0; i < ibaDecimal.Length; i++)
                        {
                            if (iCw < iBaCw.Length)
                            {
                                iBaCw[iCw] = ibaDecimal[i];
                                iCw++;
                            }
                            else
                            {
                                iBaCw = DoubleTheCWArray(iBaCw);
                                iBaCw[iCw] = ibaDecimal[i];
                                iCw++;
                            }
                        }
                        iLength = iLength - 44;
                        iCounter = iCounter + 44;
                        iLTempLen = 0;
                        iCountLeft = iCountLeft - ibaDecimal.Length;
                    }
                    else
                    {
                        // With fewer than 15 left, the rest are filled with 900 and no digits are
                        // used.
                        for (int i = 0; i < iCountLeft; i++)
                        {
                            if (iCw < iBaCw.Length)
                            {

                                iBaCw[iCw] = 900;
                                iCw++;
                            }
                            else
                            {
                                iBaCw = DoubleTheCWArray(iBaCw);
                                iBaCw[iCw] = 900;
                                iCw++;
                            }
                        }
                        iCountLeft = iCountLeft - iCountLeft;
                    }

                }
                else
                {
                    int iLastTempLen = sLastTemp.Length;
                    sLastTemp = "1" + sLastTemp;
                    LargeInteger ce1 = new LargeInteger(sLastTemp, 10);

                    ibaDecimal = ConvertDecimalBase900(ce1);
                    while (ibaDecimal.Length > iCountLeft)
                    {
                        iLastTempLen--;
                        sLastTemp = sLastTemp.Substring(0, sLastTemp.Length - 1);
                        ibaDecimal = ConvertDecimalBase900(new LargeInteger(sLastTemp, 10));
                    }

                    for (int i = 0; i < ibaDecimal.Length; i++)
                    {
                        if (iCw < iBaCw.Length)
                        {
                            iBaCw[iCw] = ibaDecimal[i];
                            iCw++;
                        }
                        else
                        {
                            iBaCw = DoubleTheCWArray(iBaCw);
                            iBaCw[iCw] = ibaDecimal[i];
                            iCw++;
                        }
                    }

                    iLength = iLength - iLastTempLen;
                    iCounter = iCounter + iLastTempLen;
                    iCountLeft = iCountLeft - ibaDecimal.Length;
                }

            }
            ezsCB.Start = iCounter;
            ezsCB.AllcodeCount = iCountLeft;
            int[] iBaFinal = new int[iCw];
            Array.Copy(iBaCw, 0, iBaFinal, 0, iCw);
            return iBaFinal;
        }

        /// <summary>
        /// This function converts decimal to base 900 value and returns the corresponding result array.
        /// </summary>
        /// <param name="convObject"></param>
        /// <returns></returns>
        private int[] ConvertDecimalBase900(LargeInteger convObject)
        {
            int[] intBase900 = new int[15];
            int[] intBase900reverse = new int[15];
            int iBase900 = 0;
            int iReverse = 0;
            //'900'
            LargeInteger obj900 = new LargeInteger("900", 10);
            //'0'
            LargeInteger objZero = new LargeInteger("0", 10);

            // At most 15 digits in base 900 are made, which is enough for "1" plus 44 decimal
            // digits. The loop stops early once the quotient reaches zero.
            for (int i = 0; i < 15; i++)
            {
                LargeInteger ce3 = LargeInteger.Remainder(convObject, obj900);
                convObject = LargeInteger.Divide(convObject, obj900);
                int codeword = ce3.IntValue();
                intBase900[iBase900] = codeword;
                iBase900++;
                if (LargeInteger.AreEqual(convObject, objZero))
                    break;
            }
            int[] iFinal = new int[iBase900];
            Array.Copy(intBase900, 0, iFinal, 0, iBase900);

            // The remainders come out least significant first and are reversed, so the most
            // significant codeword comes first.
            intBase900reverse = new int[iFinal.Length];
            for (int i = iFinal.Length - 1; i >= 0; i--)
            {
                intBase900reverse[iReverse] = iFinal[i];
                iReverse++;
            }
            return intBase900reverse;

        }
        /// <summary>
        /// This funciton doubles the size of the input array and returns it.
        /// </summary>
        /// <param name="arra"></param>
        /// <returns></returns>
        private int[] DoubleTheCWArray(int[] arra)
        {
            // An empty array stays empty when doubled.
            int[] newarray = new int[arra.Length * 2];
            Array.Copy(arra, 0, newarray, 0, arra.Length);
            return newarray;
        }
    }
}
