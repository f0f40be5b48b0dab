/*
 * Contract for showing a view in a modal dialog, with or without options, and for an empty dialog
 * that is closed separately by CloaseEmptyModelDialog.
 */
using Fenvalor.Application.RWAdmin.Common.Dialog;

namespace Fenvalor.Application.RWAdmin.Common.Dialog
{
    public interface IDialogRegion
    {
        bool? ShowModelDialog(object view, IDialogOptions options, Enum.DialogMode dialogMode);

        bool? ShowModelDialog(object view, Enum.DialogMode dialogMode);

        bool? ShowEmptyModelDialog(object view, IDialogOptions options, Enum.DialogMode dialogMode);

        void CloaseEmptyModelDialog();

        void ResetDialogOptions(IDialogOptions options);
    }
}
