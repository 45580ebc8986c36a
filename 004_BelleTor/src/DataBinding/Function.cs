/*
 * Provides helper types for expression evaluation. AggregateState holds an aggregate page-element
 * buffer and a table of aggregate values. VariableReference parses one operand, and ValueQueue is
 * a linked list with separate fill and read cursors. ExpressionFormatter rewrites infix expression
 * text so that operators follow their operands, using a priority stack. AggregateQuery gives each
 * query an id and a lazily created aggregate set. DataValueCursor is the append-then-read queue
 * that deferred data values store into and read from.
 */
using System;
using App.Pagination;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace DataBinding
{
	internal class AggregateState
	{
		private AggregatePageElements buffer;
		private System.Collections.Specialized.HybridDictionary values;

		internal AggregateState()
		{
		}

		internal AggregatePageElements AggregatePageElementList
		{
			get
			{
				return this.buffer;
			}
			set
			{
				this.buffer = value;
			}
		}

		internal System.Collections.Specialized.HybridDictionary AggregateFunctionValues
		{
			get
			{
				return this.values;
			}
			set
			{
				this.values = value;
			}
		}
	}

	internal class VariableReference
	{
		internal VariableReference(char[] body, int start, int length)
		{
			this.parser = new ExpressionParser(body, start, length);
			this.variable = this.parser.ParseOperand();
		}

		internal Expression Variable
		{
			get
			{
				return this.variable;
			}
		}

		private Expression variable;
		private ExpressionParser parser;
	}

	internal class ListNode
	{
		private object value;
		private ListNode next;

		internal ListNode()
		{
		}

		internal object Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}

		internal ListNode Next
		{
			get
			{
				return this.next;
			}
			set
			{
				this.next = value;
			}
		}
	}

	internal class ValueQueue
	{
		private ListNode first;
		private ListNode fillCursor;
		private ListNode readCursor;
		private ListNode last;

		internal ValueQueue()
		{
		}

		/// <summary>
		/// The first node also becomes the read cursor's starting point.
		/// </summary>
		internal void Append()
		{
			if (this.last == null)
			{
				this.first = this.readCursor = this.last = new ListNode();
			}
			else
			{
				this.last = this.last.Next = new ListNode();
			}
		}

		/// <summary>
		/// fillCursor persists between calls, so each call fills only nodes appended since the
		/// previous one. For example, after three Appends, SetAll(a) sets all three; after one more
		/// Append, SetAll(b) sets only the new node.
		/// </summary>
		internal void SetAll(object o)
		{
			if (this.first != null)
			{
				if (this.fillCursor == null)
				{
					this.fillCursor = this.first;
					this.fillCursor.Value = o;
				}
				while ( this.fillCursor != this.last )
				{
					this.fillCursor = this.fillCursor.Next;
					this.fillCursor.Value = o;
				}
			}
		}

		internal void SetFirst(object o)
		{
			this.first.Value = o;
		}
			
		/// <summary>
		/// Returns the node under the read cursor and advances it. Once the cursor has run past the
		/// end, every later read returns the first value.
		/// </summary>
		internal object Read()
		{
			if (this.readCursor == null)
			{
				return this.first.Value;
			}
			else
			{
				object o = this.readCursor.Value;
				this.readCursor = this.readCursor.Next;
				return o;
			}
		}

		internal object Peek()
		{
			return this.first.Value;
		}
	}

	internal class ExpressionFormatter
	{
		/// <summary>
		/// The output buffer is three times the input length to leave room for spaces and
		/// two-character operators. blockOut is true at the start and after an operator, which
		/// makes a following + or - prefix. Operand characters are copied straight through and
		/// their operators are emitted later, so "a+b*c" lists a, b and c before * and then +.
		/// </summary>
		internal char[] Normalize(char[] text)
		{
			int size = 0;

			char[] cstr = new char[text.Length * 3];
			int pointer = -1;
			byte[] octalpoints = new byte[10];
			bool sendBack = true;
			bool blockOut = true;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == ' ') { continue; }

				// bracketed names are copied as they stand
				if (text[i] == '[')
				{
					while (text[i] != ']')
					{
						cstr[size++] = text[i];
						i++;
					}
					cstr[size++] = text[i];
					i++;
					continue;
				}

				// quoted text is copied as it stands
				if (text[i] == '\"')
				{
					do
					{
						cstr[size++] = text[i];
						i++;
					}
					while (text[i] != '\"');
					cstr[size++] = text[i];
					i++;
					continue;
				}

				if (!ExpressionFormatter.IsOperatorChar(text[i]))
				{
					cstr[size] = text[i];
					size++;
					blockOut = false;
					continue;
				}

				// function call: each argument is normalized on its own
				if (text[i] == '(' && size != 0 && this.IsIdentifierChar(cstr[size - 1]))
				{
					cstr[size++] = text[i];

					int counter = 0;
					int innerStart = i + 1;
					while (counter != -1)
					{
						if (text[i] == '(')	counter++;
						if (text[i] == ')')	counter--;
						
						if (counter == 0 || (counter == 1 && text[i] == ','))
						{
							char[] subarr = new char[i - innerStart];
							System.Array.Copy(text, innerStart, subarr, 0, i - innerStart);
							subarr = Normalize(subarr);
							System.Array.Copy(subarr, 0, cstr, size, subarr.Length);
							size += subarr.Length;
							cstr[size++] = text[i];
							innerStart = i + 1;
						}
						// Moves the depth below zero to leave the scan once the closing
						// parenthesis is handled.
						if (counter == 0) counter--;

						i++;
					}
				}
				cstr[++size] = ' ';
				int extraFormat = i;
				char nextFormat = ' ';
				char nextFormat2 = ' ';
				if (extraFormat + 1 < text.Length)
				{
					nextFormat = text[extraFormat];
					while (extraFormat + 1 < text.Length && text[++extraFormat] == ' ')
					{
						sendBack = true;
					}
					nextFormat2 = text[extraFormat];
				}

				// The next non-space character lets GetPriority recognize two-character operators
				// such as <= and move i past the second character.
				byte octalpoint = this.GetPriority(nextFormat, nextFormat2, sendBack, blockOut, ref i, extraFormat);

				blockOut = true;
				if (octalpoint == 0) blockOut = false;

				// Priority 0 is a closing parenthesis. It emits stacked operators down to the open
				// marker 141, then discards that marker.
				if (octalpoint == 0)
				{
					// closing parenthesis: flush the operators up to the opening one
					while (octalpoints[pointer] != 141)
					{
						this.Emit(cstr, ref size, this.Pop(octalpoints, ref pointer));
					}
					this.Pop(octalpoints, ref pointer);
					continue;
				}

				// Operators of tighter or equal precedence leave the stack first, so "a-b+c" emits
				// - before + is pushed.
				while (this.ShouldPop(octalpoints, pointer, octalpoint))
				{
					this.Emit(cstr, ref size, this.Pop(octalpoints, ref pointer));
				}

				this.Push(octalpoints, ref pointer, octalpoint);
			}

			// Any operators still on the stack go to the output, innermost last pushed first.
			cstr[++size] = ' ';
			while (pointer != -1)
			{
				this.Emit(cstr, ref size, this.Pop(octalpoints, ref pointer));
			}

			return this.TrimTrailing(cstr);
		}

		// next 2 functions serve as a stack
		private byte Pop(byte[] octalpoints, ref int point)
		{
			byte acces = octalpoints[point];
			octalpoints[point] = 0;
			point--;
			return acces;
		}

		private void Push(byte[] octalpoints, ref int point, byte newPriority)
		{
			point++;
			octalpoints[point] = newPriority;
		}

		/// <summary>
		/// The tens digit is the precedence group: 2x prefix and postfix, 3x multiplicative, 4x
		/// additive, 6x relational, 7x equality, then &amp; 81, ^ 91 and | 101. A lower group binds
		/// tighter. An open parenthesis on the stack (group 14) stops popping because no operator's
		/// group reaches 14.
		/// </summary>
		private bool ShouldPop(byte[] octalpoints, int point, byte priority)
		{
			// priorities are grouped in steps of 10, so we compare the tens
			if (point == -1 || (priority == 141))
			{
				return false;
			}

			if ((octalpoints[point] / 10) <= (priority / 10))
			{
				return true;
			}

			return false;
		}

		private byte GetPriority(char format, char nextFormatCharacter, bool igobackCharcter, bool prefixOk, ref int format2Skip, int i2)
		{
			switch (format)
			{
				case '(':
					return 141;
				case ')':
					return 0;
				// "++" is postfix (25) unless a space came before it, in which case it is plain
				// addition (41). A single + is prefix (21) where an operand is expected.
				case '+':
					if (nextFormatCharacter == '+')
					{
						if (igobackCharcter)
							return 41;
						format2Skip = i2;	// postfix increment
						return 25;
					}
					if (prefixOk)
						return 21;
					return 41;
				case '-':
					if (nextFormatCharacter == '-')
					{
						if (igobackCharcter)
							return 42;
						format2Skip = i2;	// postfix decrement
						return 26;
					}
					if (prefixOk)
						return 22;
					return 42;
				case '*':
					return 31;
				case '/':
					return 32;
				case '%':
					return 33;
				case '<':
					if (nextFormatCharacter == '=')
					{
						format2Skip = i2;
						return 63 ;
					}
					return 61;
				case '>':
					if (nextFormatCharacter == '=')
					{
						format2Skip = i2;
						return 64;
					}
					return 62;
				case '=':
					if (nextFormatCharacter == '=')
					{
						format2Skip = i2;
						return 71;
					}
					else
					{
						// A lone '=' is rejected because only "==" is an operator.
						throw new LayoutException( "Invalid expression for Equality Operator" );
					}

				case '&':
					return 81;
				case '^':
					return 91;
				case '|':
					return 101;
				case '!':
					if (nextFormatCharacter == '=')
					{
						format2Skip = i2;
						return 72;
					}
					return 23;
				case '~':
					return 24;
				default:
					return 161;
			}
		}

		private void Emit(char[] binaryStringArray, ref int pointer, byte octalpoint)
		{
			// writes the operator for a priority code, followed by a space
			switch (octalpoint)
			{
				case 0:
					return;
					
				case 21:	// prefix increment
					binaryStringArray[pointer] = '+';
					break;
				case 22:	// prefix decrement
					// Prefix minus is written as '_' so that it stays distinct from binary '-'.
					binaryStringArray[pointer] = '_';
					break;
				case 23:
					binaryStringArray[pointer] = '!';
					break;
				case 24:
					binaryStringArray[pointer] = '~';
					break;
				case 25:	// postfix increment
					binaryStringArray[pointer] = '+';
					binaryStringArray[++pointer] = '+';
					break;
				case 26:	// postfix decrement
					binaryStringArray[pointer] = '-';
					binaryStringArray[++pointer] = '-';
					break;

				case 31:
					binaryStringArray[pointer] = '*';
					break;
				case 32:
					binaryStringArray[pointer] = '/';
					break;
				case 33:
					binaryStringArray[pointer] = '%';
					break;
				case 41:
					binaryStringArray[pointer] = '+';
					break;
				case 42:
					binaryStringArray[pointer] = '-';
					break;
				case 61:
					binaryStringArray[pointer] = '<';
					break;
				case 62:
					binaryStringArray[pointer] = '>';
					break;
				case 63:
					binaryStringArray[pointer] = '<';
					binaryStringArray[++pointer] = '=';
					break;
				case 64:
					binaryStringArray[pointer] = '>';
					binaryStringArray[++pointer] = '=';
					break;
				case 71:
					binaryStringArray[pointer] = '=';
					binaryStringArray[++pointer] = '=';
					break;
				case 72:
					binaryStringArray[pointer] = '!';
					binaryStringArray[++pointer] = '=';
					break;
				case 81:
					binaryStringArray[pointer] = '&';
					break;
				case 91:
					binaryStringArray[pointer] = '^';
					break;
				case 101:
					binaryStringArray[pointer] = '|';
					break;
			}
			// Every emitted operator is followed by a space, and the pointer is left past that
			// space.
			binaryStringArray[++pointer] = ' ';
			pointer++;
		}

		internal static bool IsOperatorChar(char co)
		{
			// this function is just about checking for operator tokens
			switch (co)
			{
				case '+':
					return true;
				case '-':
					return true;
				case '*':
					return true;
				case '/':
					return true;
				case '%':
					return true;
				case '(':
					return true;
				case ')':
					return true;
				case '<':
					return true;
				case '>':
					return true;
				case '!':
					return true;
				case '=':
					return true;
				case '~':
					return true;
				case '^':
					return true;
				case '|':
					return true;
				case '&':
					return true;
				default:
					return false;
			}
		}

		private bool IsIdentifierChar(char co)
		{
			// returns true for a letter or a digit
			if (co > 'z') return false;
			if (co >= 'a') return true;
			if (co > 'Z') return false;
			if (co >= 'A') return true;
			if (co > '9') return false;
			if (co >= '0') return true;
			return false;
		}

		private char[] TrimTrailing(char[] cstr)
		{
			// drops the unused and blank characters at the end of the buffer
			int i = cstr.Length - 1;
			// Skips both never-written slots (char 0) and blank padding at the end.
			while (cstr[i] == 0 || (cstr[i] == ' '))
			{
				i--;
			}

			char[] reverseString = new Char[i + 1];
			System.Array.Copy(cstr, 0, reverseString, 0, i + 1);
			return reverseString;
		}
	}

	internal sealed class AggregateQuery
	{
		private string id;
		private AggregateFunction2 aggregates;

		internal AggregateQuery(string name)
		{
			// For example, the name "Orders" gives the id "Orders^ForQuery".
			this.id = name + "^ForQuery";
		}

		internal bool HasAggregateFunctions
		{
			get
			{
				// Does not create the set, unlike AggregateFunctions, so checking it allocates
				// nothing.
				return (aggregates != null) && (aggregates.Count >= 1);
			}
		}

		internal AggregateFunction2 AggregateFunctions
		{
			get
			{
				if (this.aggregates == null)
				{
					this.aggregates = new AggregateFunction2();
				}

				return this.aggregates;
			}
		}

		internal string Id
		{
			get
			{
				return this.id;
			}
		}
	}

	internal class DataValueCursor
	{
		private ValueNode head;
		private ValueNode current;

		internal DataValueCursor()
		{
		}

		/// <summary>
		/// current is both the append point and the read position, so every value must be queued
		/// before Rewind and reading start.
		/// </summary>
		internal void Enqueue(object o)
		{
			if (this.current == null)
			{
				this.head = this.current = new ValueNode(o);
			}
			else
			{
				this.current = this.current.next = new ValueNode(o);
			}
		}

		internal void Rewind()
		{
			this.current = head;
		}

		/// <summary>
		/// Returns the value under the cursor and advances it; reading past the last value is not
		/// allowed.
		/// </summary>
		internal object ReadValue()
		{
			object o = this.current.value;
			this.current = this.current.next;
			return o;
		}

		/// <summary>
		/// Starts again at the head once the cursor has run off the end. For example, with values x
		/// and y after Rewind, reads return x, y, x, y.
		/// </summary>
		internal object ReadValueFromStart()
		{
			if (this.current == null)
			{
				this.current = this.head;
			}

			object o = this.current.value;
			this.current = this.current.next;
			return o;
		}

		internal class ValueNode
		{
			internal object value;
			internal ValueNode next;

			internal ValueNode(object d)
			{
				this.value = d;
				this.next = null;
			}
		}
	}
}
