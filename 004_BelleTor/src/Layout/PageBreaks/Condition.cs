/*
 * Parses the page conditions of templates, headers and footers into filter objects and declares
 * how those filters are evaluated. Parse skips leading whitespace, then matches FirstPage,
 * LastPage or MiddlePage, or Document followed by a dot and EvenPage or OddPage. Matching goes
 * letter by letter and ignores case, and the matching filter is returned. Anything else raises
 * FormulaException. The sub report overload of Evaluate returns false unless a subclass overrides
 * it, while the two container overloads must be implemented by every subclass.
 */
using Core.BelleTor.IO;
using PageFilters;
using System;

namespace Layout.PageBreaks
{
	internal abstract class Condition
	{
		internal Condition() {}

		internal virtual Boolean Evaluate(ReportRendering.SubReportElement subReport, ContentWriter writer)
		{
			return false;
		}

		internal abstract Boolean Evaluate(ReportRendering.PageTemplateContainer container, ContentWriter writer);
		internal abstract Boolean Evaluate(ReportRendering.PageTemplateContainer container, PdfWriter writer, int pageNumber);

		/// <summary>
		/// The end value is used only for the minimum-length check, while the test for the end of a
		/// keyword looks at text.Length.
		/// </summary>
		internal static Condition Parse(Char[] text, Int32 start, Int32 end)
		{
			// Skip leading whitespace
			while (text[start] <= ' ') {
				start++;
			}

			// Eight characters is the length of the shortest keyword, LastPage. For example,
			// "Page" with start 0 and end 4 gives 4 and throws.
			if (end - start < 8) {
				throw new BelleTor.LayoutEngine.FormulaException("Invalid layout condition in a template, header or footer.");
			}

			// FirstPage
			if (text[start] == 'F' || text[start] == 'f') {
				if (text[start + 1] == 'i' || text[start + 1] == 'I') {
					if (text[start + 2] == 'r' || text[start + 2] == 'R') {
						if (text[start + 3] == 's' || text[start + 3] == 'S') {
							if (text[start + 4] == 't' || text[start + 4] == 'T') {
								if (text[start + 5] == 'P' || text[start + 5] == 'p') {
									if (text[start + 6] == 'a' || text[start + 6] == 'A') {
										if (text[start + 7] == 'g' || text[start + 7] == 'G') {
											if (text[start + 8] == 'e' || text[start + 8] == 'E') {
												// A keyword counts as complete only if it is the
												// last character of the array or the next character
												// is below 'A', such as a space, ')' or a digit.
												// "FirstPages" fails here because 's' is not below
												// 'A', and parsing falls through to the final throw.
												if (start + 9 >= text.Length || text[start + 9] < 'A') {
													return new FirstLayoutPartFilter();
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// LastPage
			if (text[start] == 'L' || text[start] == 'l') {
				if (text[start + 1] == 'a' || text[start + 1] == 'A') {
					if (text[start + 2] == 's' || text[start + 2] == 'S') {
						if (text[start + 3] == 't' || text[start + 3] == 'T') {
							if (text[start + 4] == 'P' || text[start + 4] == 'p') {
								if (text[start + 5] == 'a' || text[start + 5] == 'A') {
									if (text[start + 6] == 'g' || text[start + 6] == 'G') {
										if (text[start + 7] == 'e' || text[start + 7] == 'E') {
											if (start + 8 >= text.Length || text[start + 8] < 'A') {
												return new LastLayoutPartFilter();
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// Middlepage
			if (text[start] == 'M' || text[start] == 'm') {
				if (text[start + 1] == 'i' || text[start + 1] == 'I') {
					if (text[start + 2] == 'd' || text[start + 2] == 'D') {
						if (text[start + 3] == 'd' || text[start + 3] == 'D') {
							if (text[start + 4] == 'l' || text[start + 4] == 'L') {
								if (text[start + 5] == 'e' || text[start + 5] == 'E') {
									if (text[start + 6] == 'P' || text[start + 6] == 'p') {
										if (text[start + 7] == 'a' || text[start + 7] == 'A') {
											if (text[start + 8] == 'g' || text[start + 8] == 'G') {
												if (text[start + 9] == 'e' || text[start + 9] == 'E') {
													if (start + 10 >= text.Length || text[start + 10] < 'A') {
														// The MiddlePage keyword maps to
														// InnerLayoutPartFilter.
														return new InnerLayoutPartFilter();
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// Document
			if (text[start] == 'D' || text[start] == 'd') {
				if (text[start + 1] == 'o' || text[start + 1] == 'O') {
					if (text[start + 2] == 'c' || text[start + 2] == 'C') {
						if (text[start + 3] == 'u' || text[start + 3] == 'U') {
							if (text[start + 4] == 'm' || text[start + 4] == 'M') {
								if (text[start + 5] == 'e' || text[start + 5] == 'E') {
									if (text[start + 6] == 'n' || text[start + 6] == 'N') {
										if (text[start + 7] == 't' || text[start + 7] == 'T') {
											// Document must be followed directly by a dot, and
											// parsing continues just after it. For
											// "Document.OddPage" with start 0,
											// ParseDocumentCondition begins at index 9.
											if (text[start + 8] == '.') {
												return ParseDocumentCondition(text, start + 9);
											}
										}
									}
								}
							}
						}
					}
				}
			}

			throw new BelleTor.LayoutEngine.FormulaException("Invalid layout condition in a template, header or footer.");
		}

		/// <summary>
		/// Only the letters of EvenPage or OddPage are matched; characters after the keyword are
		/// not examined.
		/// </summary>
		private static Condition ParseDocumentCondition(Char[] text, Int32 start)
		{
			// EvenPage
			if (text[start] == 'E' || text[start] == 'e') {
				if (text[start + 1] == 'v' || text[start + 1] == 'V') {
					if (text[start + 2] == 'e' || text[start + 2] == 'E') {
						if (text[start + 3] == 'n' || text[start + 3] == 'N') {
							if (text[start + 4] == 'P' || text[start + 4] == 'p') {
								if (text[start + 5] == 'a' || text[start + 5] == 'A') {
									if (text[start + 6] == 'g' || text[start + 6] == 'G') {
										if (text[start + 7] == 'e' || text[start + 7] == 'E') {
											return new EvenPageFilter();
										}
									}
								}
							}
						}
					}
				}
			}

			// OddPage
			if (text[start] == 'O' || text[start] == 'o') {
				if (text[start + 1] == 'd' || text[start + 1] == 'D') {
					if (text[start + 2] == 'd' || text[start + 2] == 'D') {
						if (text[start + 3] == 'P' || text[start + 3] == 'p') {
							if (text[start + 4] == 'a' || text[start + 4] == 'A') {
								if (text[start + 5] == 'g' || text[start + 5] == 'G') {
									if (text[start + 6] == 'e' || text[start + 6] == 'E') {
										return new OddPageFilter();
									}
								}
							}
						}
					}
				}
			}

			// Reached when the text after "Document." is neither keyword; this message differs
			// from the one Parse throws.
			throw new BelleTor.LayoutEngine.FormulaException("Invalid document layout condition.");
		}
	}
}
