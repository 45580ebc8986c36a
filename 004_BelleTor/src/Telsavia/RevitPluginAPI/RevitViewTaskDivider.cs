using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Clarity.PluginAPI.DivideTasks;

namespace Telsavia.RevitPluginAPI 
{
    /// <summary>
    /// Class for indicating the specific subset of ids (sheet numbers) that need to be processed for a given sub task
    /// </summary>
    ///  This class can be used in two different ways:
    ///     1. Pass in a document and list of sheet numbers that are valid in that document for the RetrieveItems method
    ///     2. Pre fill the full item list that will be retrieved if the RetrieveItems method is called.  
    class RevitViewTaskDivider : DividerSetBase<View>
    {
        private Document _doc;

        /// <summary>
        /// Resolves the ids against every view in the document instead of a prefilled list.
        /// </summary>
        static public IList<View> GetSubSet(Document doc, IList<string> subTaskItemIds)
        {
            return new RevitViewTaskDivider(doc).RetrieveItems(subTaskItemIds);
        }

        /// <summary>
        /// Constructor to be used when using the approach of prefilling the full task list.
        /// </summary>
        /// <param name="batchSize"></param>
        /// <param name="viewList"></param>
        public RevitViewTaskDivider(int batchSize, View[] viewList ):base(batchSize, viewList)
        {

        }

        /// <summary>
        /// Constructor to be used when using the Parent instance of this class and the RetrieveItems(subTaskItemIds) method request.
        /// </summary>
        /// <param name="doc"></param>
        private RevitViewTaskDivider (Document doc): base(0, null)
        {
            _doc = doc;
        }

        /// <summary>
        /// Returns a string for the clarity master of the subTask id
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public override string GetChunkAsSubsetList(int i)
        {
            // Example: a batch with sheet "A101" and a view with id 123 gives "A101|VE_-_123".
            return String.Join("|", convertToSheetNumbersOrElementsList(_chunks[i]));
        }

        public override View[] RetrieveItems(IList<string> subTaskItems)
        {
            // With a document, items are looked up from the model; otherwise from the list given
            // to the constructor.
            if(_doc != null )
                return FilterBySheetNumbersOrElementIdsWithDocument(subTaskItems).ToArray();

            return FilterBySheetNumbersOrElementIds(subTaskItems).ToArray();
        }

        /// <summary>
        /// Using the provided document to get the subset of views
        /// We need to have provided _doc
        /// </summary>
        /// <param name="subTaskItems"></param>
        /// <returns></returns>
        private IList<View> FilterBySheetNumbersOrElementIdsWithDocument(IList<string> subTaskItems)
        {
            IList<View> subset = new List<View>();
            var collector = new FilteredElementCollector(_doc);
            collector.OfClass(typeof(View));
            // ToList never returns null, so an empty model yields an empty subset and the
            // exception below is never raised.
            var fullTaskList = collector.Cast<View>().ToList();

            if (fullTaskList == null)
            {
                throw new ApplicationException("There are no saved View/Sheet Sets in the Revit model. ");
            }

            foreach (View view in fullTaskList)
            {
                // Sheets match on sheet number and other views on their "VE_-_" id, so both kinds
                // can share one id list.
                if (view is ViewSheet)
                {
                    if (subTaskItems.Contains((view as ViewSheet).SheetNumber))
                    {
                        subset.Add(view);
                    }
                }
                else // must be a view 
                {
                    if (subTaskItems.Contains(viewElement(view)))
                    {
                        subset.Add(view);
                    }
                }
            }

            return subset;
        }

        /// <summary>
        /// Using the provided VIEW list or Sheet Set to retrieve the chunk.
        /// We need to have filled the full item list in the constructor
        /// </summary>
        /// <param name="subTaskItems"></param>
        /// <returns></returns>
        private IList<View> FilterBySheetNumbersOrElementIds(IList<string> subTaskItems)
        {
            IList<View> subset = new List<View>();
            foreach (View view in _allItems)
            {
                if (view is ViewSheet)
                {
                    if (subTaskItems.Contains((view as ViewSheet).SheetNumber))
                    {
                        subset.Add(view);
                    }
                }
                else // must be a view 
                {
                    if (subTaskItems.Contains(viewElement(view)))
                    {
                        subset.Add(view);
                    }
                }
            }

            return subset;
        }

        /// <summary>
        /// Converts the set of VIEWs to a list of sheet numbers or view elements 
        /// </summary>
        /// <param name="views"></param>
        /// <returns></returns>
        private string[] convertToSheetNumbersOrElementsList(View[] views)
        {
            IList<string> subsetids = new List<string>();

            foreach (View view in views)
            {
                if (view is ViewSheet)
                {
                    // Duplicate sheet numbers or view ids appear only once in the batch string.
                    if (!subsetids.Contains((view as ViewSheet).SheetNumber))
                    {
                        subsetids.Add((view as ViewSheet).SheetNumber);
                    }
                }
                else // must be a view 
                {
                    if (!subsetids.Contains(viewElement(view)))
                    {
                        subsetids.Add(viewElement(view));
                    }
                }
            }

            return subsetids.ToArray();
        }

        /// <summary>
        /// Method to create a formatted Element id
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        private string viewElement(View v)
        {
            // The "VE_-_" prefix keeps a view id apart from sheet numbers in the same list.
            return $"VE_-_{v.Id}";
        }
    }
}
