/*
 * Contract for showing one error or a list of errors, returning nothing.
 */
using System.Collections.Generic;
using System.Windows;

namespace Fenvalor.Application.RWAdmin.Common.Dialog
{
    public interface IErrorDialog
    {
        void ShowError(string error);
        void ShowErrors(List<string> errors);
    }
}
