using System;

namespace Fenvalor.Application.RWAdmin.Common
{
    /// <summary>
    /// Specifies options to use when performing a Find and Replace operation.
    /// </summary>
    [Flags]
    public enum FindOptions
    {
        /// <summary>
        /// No options specified.
        /// </summary>
        None = 0,

        /// <summary>
        /// Perform a case sensitive search.  When this option is not specified, the search is not case sensitive.
        /// </summary>
        MatchCase = 1,

        /// <summary>
        /// Matches the whole word in the search if the value being searched for is surrounded by word breaks.
        /// </summary>
        MatchWholeWord = 2
    }
}
