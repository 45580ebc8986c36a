/*
 * Singly linked list of expandable elements kept in insertion order, with a tail pointer so each
 * append takes constant time. ExpandAll renders every expander in order with one shared expansion
 * state. RunExpanders walks a record list, and for each sub report among a record's expanders it
 * first recurses into that sub report's own records, then measures the sub report. Nested sub
 * reports are therefore handled innermost first.
 */
using BelleTor.PageElements;
using ReportRendering;
using System;

namespace Layout.PageBreaks
{
    internal class ExpanderSet
    {
        private ExpanderNode head;
        private ExpanderNode tail;

        internal ExpanderSet()
        {
        }

        internal void AddExpander(IExpandableElement expander)
        {
            if (this.head == null) {
                this.head = this.tail = new ExpanderNode(expander);
            } else {
                // The new node is linked after the current tail first, and then it becomes the new
                // tail.
                this.tail = this.tail.Next = new ExpanderNode(expander);
            }
        }

        internal Boolean HasExpanders {
            get {
                return this.head != null;
            }
        }

        internal void ExpandAll(App.Tables.ExpansionState state)
        {
            for (ExpanderNode node = this.head; node != null; node = node.Next) {
                node.Expander.Render(state);
            }
        }

        internal static void RunExpanders(RecordList records)
        {
            // Each record is cast to ExpandableRecord, so a record of another type makes the cast
            // throw InvalidCastException.
            for (ExpandableRecord record = (ExpandableRecord)records.Head_S; record != null; record = (ExpandableRecord)record.Next) {
                // This reads the private head field of another record's set, which is allowed
                // because it is the same class.
                for (ExpanderNode node = record.Expanders.head; node != null; node = node.Next) {
                    // If this expander is a sub report, try to process its records
                    if (node.Expander is SubReportElement) {
                        SubReportElement subReport = (SubReportElement)node.Expander;
                        if (subReport.HasSubReport) {

                            // Process the records of the sub report.
                            RecordList subRecords = subReport.Records;
                            if (subRecords != null) {
                                ExpanderSet.RunExpanders(subRecords);
                            }
                        }
                        // MeasureRecords runs for every sub report, including one without a sub
                        // report or records, and only after its nested records have been
                        // processed.
                        subReport.MeasureRecords();
                    }
                }
            }
        }

        private class ExpanderNode
        {
            private IExpandableElement expander;
            private ExpanderNode next;

            internal ExpanderNode(IExpandableElement nextExpander)
            {
                this.expander = nextExpander;
            }

            internal IExpandableElement Expander {
                get {
                    return this.expander;
                }
            }

            internal ExpanderNode Next {
                get {
                    return this.next;
                }
                set {
                    this.next = value;
                }
            }
        }
    }
}
