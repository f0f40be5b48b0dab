/*
 * Searches a FlowDocument one context position at a time from a stored TextPointer, so repeated
 * FindNext or FindPrevious calls carry on from the last match instead of starting over; each hit
 * comes back as a TextRange over the matched text.
 */
using System;
using System.Windows.Documents;

namespace Fenvalor.Application.RWAdmin.Common
{
    /// <summary>
    /// Finds text in a FlowDocument, forwards or backwards from CurrentPosition. A match moves
    /// CurrentPosition past it in the search direction; a miss leaves it at the document's end
    /// (forwards) or start (backwards).
    /// </summary>
    public class FindAndReplaceManager
    {
        private readonly FlowDocument _document;

        public TextPointer CurrentPosition { get; set; }

        public FindAndReplaceManager(FlowDocument pDocument, LogicalDirection pStartDirection)
        {
            _document = pDocument;
            CurrentPosition = pStartDirection == LogicalDirection.Forward ? pDocument.ContentStart : pDocument.ContentEnd;
        }

        public TextRange FindNext(string pText, FindOptions pOptions)
        {
            return Find(pText, pOptions, LogicalDirection.Forward);
        }

        public TextRange FindPrevious(string pText, FindOptions pOptions)
        {
            return Find(pText, pOptions, LogicalDirection.Backward);
        }

        private TextRange Find(string pText, FindOptions pOptions, LogicalDirection pDirection)
        {
            StringComparison comparison = (pOptions & FindOptions.MatchCase) != 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            // The loop ends when the pointer runs off the document (null); an empty or null search
            // text skips the loop, so CurrentPosition goes to the end and null is returned.
            for (TextPointer position = CurrentPosition; position != null && !string.IsNullOrEmpty(pText); position = position.GetNextContextPosition(pDirection))
            {
                if (position.GetPointerContext(pDirection) != TextPointerContext.Text)
                    continue;

                string run = position.GetTextInRun(pDirection);
                // Only one text run is searched at a time, so text split across runs (e.g. by a
                // formatting change) is not matched.
                int index = pDirection == LogicalDirection.Forward ? run.IndexOf(pText, comparison) : run.LastIndexOf(pText, comparison);
                if (index < 0)
                    continue;

                // Backwards, GetTextInRun returns the text before the pointer, so the offset is
                // negative: in run "abcde" a match of "cd" at index 2 gives 2 - 5 = -3, the spot
                // before 'c'.
                TextPointer start = position.GetPositionAtOffset(pDirection == LogicalDirection.Forward ? index : index - run.Length);
                TextPointer end = start.GetPositionAtOffset(pText.Length);
                // Leaving the pointer beyond the match in the search direction keeps the next call
                // from finding the same text again.
                CurrentPosition = pDirection == LogicalDirection.Forward ? end : start;
                return new TextRange(start, end);
            }
            CurrentPosition = pDirection == LogicalDirection.Forward ? _document.ContentEnd : _document.ContentStart;
            return null;
        }
    }
}
