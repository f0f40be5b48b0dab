using System.Collections.Generic;
using Fenvalor.Application.RWAdmin.Common.Dialog;

namespace Fenvalor.Application.RWAdmin.Common.Services
{
    public interface IDialogService
    {
        /// <summary>
        /// Show Error Message If the error from SSH Runcommand
        /// </summary>
        /// <param name="error">Single command result output</param>
        void OpenErrorDialog(string error);
        /// <summary>
        /// Show Error Message If the error from SSH Runcommand
        /// </summary>
        /// <param name="errors">List FOr Command results output</param>
        void OpenErrorDialog(List<string> errors);
        /// <summary>
        /// Returns the user's answer, or null if none was given.
        /// </summary>
        bool? OpenWarningDialog(string warning);
        bool? OpenWarningDialog(List<string> warnings);
        bool? OpenMessageDialog(string message);
        bool? OpenMessageDialog(List<string> messages);
        /// <summary>
        /// Shows the view in an empty dialog until CloseEmptyDialog is called.
        /// </summary>
        void OpenEmptyDialog(object view);
        void OpenEmptyDialog(object view, IDialogOptions dialogOptions);
        void CloseEmptyDialog();
    }
}
