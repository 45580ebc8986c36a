/*
 * Holds keyword parsers for empty cells and float, a NoneValue placeholder, and a stack of HTML
 * tags keyed by nesting level. The parsers follow the pattern of the other AttributeSource
 * classes: the constructor calls Apply, which maps ReadKeywordHash onto an enum, treats hash
 * 505607249 as inherited and otherwise falls back to a default. StackTracker keeps a singly linked
 * chain from Top through Previous. Push adds a tag at a level, and Pop moves the entries of one
 * level onto the ReplaceStack of the StyleContext it is given.
 */
using System;
using HtmlElements;

namespace App.Html.Styling
{
    /// <summary>
    /// Apply reads nothing, so constructing this leaves the StyleBlock where it was; only HashName
    /// carries information.
    /// </summary>
    internal class NoneValue : AttributeSource
    {
        internal NoneValue(StyleBlock reader)
        {
            Apply(reader);
        }
        internal override void Apply(StyleBlock reader)
        {
        }
        internal override int HashName
        {
            get { return 427944185; }
        }
        internal override ValueBase CssValue
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
    }

    #region Dimension
    internal class CellValueProperty : AttributeSource
    {
        private CellTypeValue _cellValue;
        internal CellValueProperty(StyleBlock reader)
        {
            Apply(reader);
        }
        internal override void Apply(StyleBlock reader)
        {
            // 2315247 gives Auto. The inherit hash and any unmatched hash give Normal, the same as
            // 10066912; only 505607249 also sets Inherited.
            switch (reader.ReadKeywordHash())
            {
                case 2315247:
                    _cellValue = new CellTypeValue(EmptyCellsKind.Auto);
                    break;
                case 10066912:
                    _cellValue = new CellTypeValue(EmptyCellsKind.Normal);
                    break;
                case 505607249:
                    _cellValue = new CellTypeValue(EmptyCellsKind.Normal);
                    _cellValue.Inherited = true;
                    break;
                default:
                    _cellValue = new CellTypeValue(EmptyCellsKind.Normal);
                    break;
            }
        }
        internal CellTypeValue CellValue
        {
            get { return _cellValue; }
        }
        internal override int HashName
        {
            get { return 2066421648; }
        }
        internal override ValueBase CssValue
        {
            get { return _cellValue; }
        }
    }
    #endregion    

    #region Float Category
    internal class FloatRule : AttributeSource
    {
        private ExtrinsicValue _float;
        internal FloatRule(StyleBlock reader)
        {
            Apply(reader);
        }
        internal override void Apply(StyleBlock reader)
        {
            // Only 7021096 and 448574430 give Left and Right. None, inherit and unknown hashes all
            // store None, and inherit also sets Inherited.
            switch (reader.ReadKeywordHash())
            {
                case 7021096:
                    _float = new ExtrinsicValue(FloatKind.Left);
                    break;
                case 448574430:
                    _float = new ExtrinsicValue(FloatKind.Right);
                    break;
                case 2250341:
                    _float = new ExtrinsicValue(FloatKind.None);
                    break;
                case 505607249:
                    _float = new ExtrinsicValue(FloatKind.None);
                    _float.Inherited = true;
                    break;
                default:
                    _float = new ExtrinsicValue(FloatKind.None);
                    break;
            }
        }
        internal ExtrinsicValue FloatValue
        {
            get { return _float; }
        }
        internal override int HashName
        {
            get { return 436574770; }
        }
        internal override ValueBase CssValue
        {
            get { return _float; }
        }
    }
    #endregion

    /// <summary>
    /// Adjacent entries in the chain may share a level number.
    /// </summary>
    internal class StackTracker
    {
        private StackEntry _top;
        private StackEntry _current;

        internal StackTracker()
        {
        }

        internal StackEntry Top
        {
            get { return _top; }
        }

        /// <summary>
        /// This is a linear walk from the top. Pop calls it first, so a level that is not present
        /// makes Pop do nothing.
        /// </summary>
        internal bool Contains(int level)
        {
            for (StackEntry entry = _top; entry != null; entry = entry.Previous)
            {
                if (entry.LevelNumber == level)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Both branches produce an entry whose Previous is the old top, which is null for the
        /// first push.
        /// </summary>
        internal void Push(HtmlTagBase tag, int level)
        {
            if (_top == null)
            {
                _top = new StackEntry();
                _top.Tag = tag;
                _top.LevelNumber = level;
                _top.Previous = null;
                return;
            }
            _current = new StackEntry();
            _current.Tag = tag;
            _current.LevelNumber = level;
            _current.Previous = _top;
            _top = _current;
        }

        internal void Pop(int level, StyleContext context)
        {
            StackEntry entry = null;
            if (Contains(level))
            {
                if (_top.LevelNumber == level)
                {
                    // Removes every consecutive top entry with this level, so a level pushed twice
                    // in a row goes in one call; the entries reach ReplaceStack in top-to-bottom
                    // order.
                    while (_top != null && _top.LevelNumber == level)
                    {
                        context.ReplaceStack.Push(_top);
                        _top = _top.Previous;
                    }
                }
                else
                {
                    // The level lies below the top. Find returns its highest entry, that run is
                    // moved to ReplaceStack, and then the top is linked straight to the entry
                    // below the run.
                    entry = Find(level);
                    while (entry != null && entry.LevelNumber == level)
                    {
                        context.ReplaceStack.Push(entry);
                        entry = entry.Previous;
                    }
                    _top.Previous = entry;
                }
                _current = _top;
            }
        }

        /// <summary>
        /// Returns the entry nearest the top with the level, or null if there is none.
        /// </summary>
        internal StackEntry Find(int level)
        {
            for (StackEntry entry = _top; entry != null; entry = entry.Previous)
            {
                if (entry.LevelNumber == level)
                    return entry;
            }
            return null;
        }
    }
}
