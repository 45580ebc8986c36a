/*
 * Supports date axes: GetUnitForSpan picks the largest unit that fits in a date span,
 * GetDifferenceInUnit counts the span in a given unit, and GetNiceNumber rounds a value to 1, 2 or
 * 5 times a power of ten. Both date methods work in whole milliseconds, taking Ticks / 10000, with
 * a 365-day year and a 30-day month. The only state is the instance GetInstance creates on first
 * call.
 */
using System;
using BelleTor.PageElements.Charting;

namespace Imaging.Ico.Options
{
	internal class DateLabelCalculator
	{
		private static DateLabelCalculator instance;

		internal DateLabelCalculator()
		{
		}

		internal static DateLabelCalculator GetInstance()
		{
			if (instance == null)
			{
				instance = new DateLabelCalculator();
			}

			return instance;
		}

		/// <summary>
		/// Undefined gives 0; 36 hours counted in Day gives 129600000 / 86400000 = 1.5.
		/// </summary>
		internal double GetDifferenceInUnit(System.DateTime max, System.DateTime min, BelleTor.PageElements.Charting.DateTimeUnit type)
		{
			double result = 0;
			if (type != BelleTor.PageElements.Charting.DateTimeUnit.Undefined)
			{
				if (type == BelleTor.PageElements.Charting.DateTimeUnit.Year)
				{
					result = (max.Ticks / 10000 - min.Ticks / 10000) / 31536000000.0;
				}
				else if (type == BelleTor.PageElements.Charting.DateTimeUnit.Month)
				{
					result = (max.Ticks / 10000 - min.Ticks / 10000) / 2592000000.0;

				}
				else if (type == BelleTor.PageElements.Charting.DateTimeUnit.Day)
				{
					result = (max.Ticks / 10000 - min.Ticks / 10000) / 86400000.0;
				}
				else if (type == BelleTor.PageElements.Charting.DateTimeUnit.Hour)
				{
					result = (max.Ticks / 10000 - min.Ticks / 10000) / 3600000.0;
				}
				else if (type == BelleTor.PageElements.Charting.DateTimeUnit.Minute)
				{
					result = (max.Ticks / 10000 - min.Ticks / 10000) / 60000.0;
				}
				else if (type == BelleTor.PageElements.Charting.DateTimeUnit.Second)
				{
					result = (max.Ticks / 10000 - min.Ticks / 10000) / 1000.0;
				}
			}

			return result;
		}

		internal BelleTor.PageElements.Charting.DateTimeUnit GetUnitForSpan(System.DateTime max, System.DateTime min)
		{
			// Checks the largest unit first: 90 minutes (5,400,000 ms) gives Hour, and anything
			// under a second, including a negative span, stays Undefined.
			long timeDiff = (max.Ticks / 10000 - min.Ticks / 10000);
			BelleTor.PageElements.Charting.DateTimeUnit typeOfTimeFrame = BelleTor.PageElements.Charting.DateTimeUnit.Undefined;

			if (timeDiff >= 31536000000)
			{
				typeOfTimeFrame = BelleTor.PageElements.Charting.DateTimeUnit.Year;
			}
			else if (timeDiff >= 2592000000)
			{
				typeOfTimeFrame = BelleTor.PageElements.Charting.DateTimeUnit.Month;

			}
			else if (timeDiff >= 86400000)
			{
				typeOfTimeFrame = BelleTor.PageElements.Charting.DateTimeUnit.Day;
			}
			else if (timeDiff >= 3600000)
			{
				typeOfTimeFrame = BelleTor.PageElements.Charting.DateTimeUnit.Hour;
			}
			else if (timeDiff >= 60000)
			{
				typeOfTimeFrame = BelleTor.PageElements.Charting.DateTimeUnit.Minute;
			}
			else if (timeDiff >= 1000)
			{
				typeOfTimeFrame = BelleTor.PageElements.Charting.DateTimeUnit.Second;
			}

			return typeOfTimeFrame;
		}

		/// <summary>
		/// Picks whichever of 10^(n-1), 5·10^(n-2) and 2·10^(n-2) divides d closest to 10 times,
		/// with n the digit count of d rounded. For 47, the quotients 4.7, 9.4 and 23.5 pick 5, and
		/// ties favour the earlier candidate. Zero or negative input yields 0.1.
		/// </summary>
		internal float GetNiceNumber(float d)
		{
			float value = 0;
			int digitsToLeftOfDecimal = 0;
			float originalVal = d;
			// A fraction is scaled up by ten per printed decimal, then scaled back at the end:
			// 0.25 becomes 25, picks 2, and returns 0.02.
			if (d > 0 && d < 1)
				d = (float)(d * Math.Pow(10, (double)((d.ToString("#.0######").Substring(d.ToString("#.0######").IndexOf('.') + 1)).Length)));
			if (d > 0)
				digitsToLeftOfDecimal = (Convert.ToString((Math.Round(d))).Length);
			float part1 = (float)Math.Pow(10, (digitsToLeftOfDecimal - 1));
			float part2 = 5f * (float)Math.Pow(10, (digitsToLeftOfDecimal - 2));
			float part3 = 2f * (float)Math.Pow(10, (digitsToLeftOfDecimal - 2));
			float option1 = (float)Math.Abs((d / part1) - 10);
			float option2 = (float)Math.Abs((d / part2) - 10);
			float option3 = (float)Math.Abs((d / part3) - 10);
			float closestPartition = (float)Math.Min(Math.Min(option1, option2), option3);
			if (closestPartition == option1)
				value = part1;
			else if (closestPartition == option2)
				value = part2;
			else if (closestPartition == option3)
				value = part3;
			if (originalVal > 0 && originalVal < 1)
				value = (float)(value / (float)(Math.Pow(10, (double)((originalVal.ToString("#.0######").Substring(originalVal.ToString("#.0######").IndexOf('.') + 1)).Length))));
			return value;
		}
	}
}
