/*
 * Contract for showing one warning or a list, each returning a nullable result.
 */
using System.Collections.Generic;

namespace Fenvalor.Application.RWAdmin.Common.Dialog
{
    public interface IWarningDialog
    {
        bool? ShowWarning(string error);
        bool? ShowWarnings(List<string> errors);
    }
}
