/*
 * Splits a template string into literal text segments and embedded expressions written between '#'
 * characters. Parse alternates between scanning text and parsing one expression until the input is
 * used up. A "##" pair is an escaped hash whose second position is recorded for the text segment.
 * A '#' quoted with six characters after it is skipped as text. An expression whose parse added
 * aggregate functions is wrapped in a ColumnWrapper. The Render methods fill a SegmentValues
 * buffer from the segments, either live or from a cursor of stored values. AggregatePageElement
 * uses the cursor form to rewrite an element at page level.
 */
using System;
using System.Collections.Generic;
using App.Pagination;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using BelleTor.PageElements;
using Native.Constants;

namespace DataBinding
{
	internal class SegmentParser
	{
		internal SegmentParser(string body)
		{
			this.parser = new ExpressionParser(body.ToCharArray(), 0, body.Length);
			this.Parse();
		}

		internal SegmentParser(ReportOptions processor, char[] data, int start, int length)
		{
			this.parser = new ExpressionParser(processor, data, start, length);
			this.Parse();
		}

		internal string BasePath
		{
			get
			{
				return this.basePath;
			}
			set
			{
				this.basePath = value;
			}
		}

		private void Parse()
		{
			int num1 = 0;
			int position1 = this.parser.Position;
			List<int> hashIndexes = null;

			while (this.parser.HasMore())
			{
				if (this.parser.Current == '#')
				{
					int position2 = this.parser.Position;
					// HandleHashDelimiter returns true only for a real delimiter; for an escape or
					// quoted text it has already moved the parser past.
					if (this.HandleHashDelimiter())
					{
						break;
					}
					else if (this.parser.CharAt(position2 + 1) == '#')
					{
						if (hashIndexes == null)
						{
							hashIndexes = new List<int>();
						}

						// Records the second '#' of an escaped pair for the text segment being
						// built.
						hashIndexes.Add(position2 + 1);
					}
				}
				else
				{
					this.parser.Position = this.parser.Position + 1;
				}
			}

			if (this.parser.Position > position1)
			{
				this.segments.Add(new TextSegment(position1, this.parser.Position - position1, hashIndexes));
				hashIndexes = null;
			}

			if (!this.parser.IsAtEnd())
			{
				this.parser.Position = this.parser.Position + 1;
				this.parser.SkipWhitespace();
				// An operator ahead means a full sub-expression. A leading digit is kept as
				// literal text, and otherwise a single operand is parsed.
				if (this.parser.HasOperatorAhead(true))
				{
					this.segments.Add(this.WrapValue(ref num1, this.parser.ParseSubExpression(true)));
				}
				else
				{
					if (this.parser.IsAtDigitValue())
					{
						this.segments.Add(this.parser.ParseLiteralText());
					}
					else
					{
						this.segments.Add(this.WrapValue(ref num1, this.parser.ParseOperand()));
					}
				}

				this.parser.SkipWhitespace();
				// Steps over the closing '#'.
				this.parser.Position = this.parser.Position + 1;
				int position2 = this.parser.Position;
				if (this.parser.HasMore() && this.parser.Current == '\r')
				{
					this.parser.Position = this.parser.Position + 1;
					if (this.parser.HasMore() && this.parser.Current == '\n')
					{
						this.parser.Position = this.parser.Position + 1;
					}

					// A line break right after the first expression that ends the input is
					// dropped, so "#Name#\r\n" renders without the trailing newline.
					if (this.parser.IsAtEnd())
					{
						this.aggregates = this.parser.AggregateFunctions;
						return;
					}
					else
					{
						// Otherwise the line break is kept as part of the following text.
						this.parser.Position = position2;
					}
				}

				position1 = this.parser.Position;
				while (this.parser.HasMore())
				{
					int position3 = this.parser.Position;
					if (this.parser.Current == '#')
					{
						if (this.HandleHashDelimiter())
						{
							if (this.parser.Position > position1)
							{
								this.segments.Add(new TextSegment(position1, this.parser.Position - position1, hashIndexes));
								hashIndexes = null;
							}

							this.parser.Position = this.parser.Position + 1;
							this.parser.SkipWhitespace();
							if (this.parser.HasOperatorAhead(true))
							{
								this.segments.Add(this.WrapValue(ref num1, this.parser.ParseSubExpression(true)));
							}
							else
							{
								if (this.parser.IsAtDigitValue())
								{
									this.segments.Add(this.parser.ParseLiteralText());
								}
								else
								{
									this.segments.Add(this.WrapValue(ref num1, this.parser.ParseOperand()));
								}
							}

							this.parser.SkipWhitespace();
							this.parser.Position = this.parser.Position + 1;
							position1 = this.parser.Position;
						}
                        else if (this.parser.CharAt(position3 + 1) == '#')
                        {
                            if (hashIndexes == null)
                            {
                                hashIndexes = new List<int>();
                            }

                            hashIndexes.Add(position3 + 1);
                        }
					}
					else
					{
						this.parser.Position = this.parser.Position + 1;
					}
				}

				if (this.parser.Position > position1)
				{
					this.segments.Add(new TextSegment(position1, this.parser.Position - position1, hashIndexes));
					hashIndexes = null;
				}

				this.aggregates = this.parser.AggregateFunctions;
			}
		}

		internal AggregateBase WrapValue(ref int i, Expression variable)
		{
			// i holds the aggregate count already accounted for. For example, "#Sum(x)#" raises
			// the count from 0 to 1 and is wrapped, while a later "#Name#" leaves it at 1 and is
			// returned as is.
			if (this.parser.AggregateFunctions != null && this.parser.AggregateFunctions.Count > i)
			{
				ColumnWrapper wrapper = new ColumnWrapper(variable);
				i = this.parser.AggregateFunctions.Count;
				return wrapper;
			}

			return variable;
		}

		internal bool HandleHashDelimiter()
		{
			int position = this.parser.Position;
			bool findQuoteBefore = position == 0;
			// "##" is an escape: both characters are skipped and scanning goes on.
			if (this.parser.CharAt(position + 1) == '#')
			{
				this.parser.Position++;
				this.parser.Position++;
				return false;
			}

			// Fewer than seven characters remain, too few for the quoted six-character form, so
			// this is a delimiter.
			if (position + 7 > this.parser.End)
			{
				return true;
			}

			// A '#' with a matching quote just before it and seven positions after it, and no '#'
			// at the sixth, is text such as "#A1B2C3". The hex digits are skipped.
			if (
				(
				!findQuoteBefore
				&& this.parser.CharAt(position - 1) == '\"'
				&& this.parser.CharAt(position + 7) == '\"'
				&& this.parser.CharAt(position + 6) != '#')

				||

				(!findQuoteBefore
				&& this.parser.CharAt(position - 1) == '\''
				&& this.parser.CharAt(position + 7) == '\''
				&& this.parser.CharAt(position + 6) != '#')

				)
			{
				position++;

				while (this.parser.CharAt(position) != '\"' || this.parser.CharAt(position) != '\'')
				{
					if ((this.parser.CharAt(position) < '0' || this.parser.CharAt(position) > '9')
						&& (this.parser.CharAt(position) < 'A' || this.parser.CharAt(position) > 'F')
						&& (this.parser.CharAt(position) < 'a' || this.parser.CharAt(position) > 'f'))
					{
						break;
					}
					position++;
				}

				this.parser.Position = position;
				return false;
			}

			return true;
		}

		internal SegmentCollection Segments
		{
			get
			{
				return this.segments;
			}
		}

		internal bool HasAggregateFunctions
		{
			get
			{
				return this.aggregates != null && this.aggregates.Count != 0;
			}
		}

		internal AggregateFunction2 AggregateFunctions
		{
			get
			{
				return this.aggregates;
			}
		}

		internal char[] Render(LayoutContext context)
		{
			// No segments gives an empty result without allocating a buffer.
			if (this.segments.Count == 0)
			{
				return new char[0];
			}

			SegmentValues buffer = new SegmentValues(this.segments.Count);
			this.segments.Render(context, buffer, this.parser.Data);
			return buffer.Build();
		}

		internal void Render(LayoutContext context, SegmentValues buffer)
		{
			this.segments.RenderInto(context, buffer, this.parser.Data);
		}

		internal char[] Render(LayoutContext context, DataValueCursor replacements, SegmentValues buffer)
		{
			this.segments.Render(context, replacements, buffer, this.parser.Data);
			return buffer.Build();
		}

		private ExpressionParser parser;
		private SegmentCollection segments = new SegmentCollection();
		private AggregateFunction2 aggregates;
		private string basePath;
	}

    internal class AggregatePageElement : AggregateElement
    {
        internal AggregatePageElement(IBarcodeRenderer node, DataValueCursor argValues, SegmentParser segmentList, SegmentValues data) : base(node, argValues)
        {
            this.segmentParser = segmentList;
            this.buffer = data;
        }

        internal override void ApplyPageLevelFunction(LayoutContext context, bool redoFormatting)
        {
            // Sets the flag so data values read their stored values from the start, writes the
            // re-rendered text, then clears the flag to false.
            context.IsPageLevelFunctionPresent = redoFormatting;
            base.Element.Write(this.segmentParser.Render(context, this.Values, this.buffer), redoFormatting);
            context.IsPageLevelFunctionPresent = false;
        }

        private SegmentParser segmentParser;
        private SegmentValues buffer;
    }
}
