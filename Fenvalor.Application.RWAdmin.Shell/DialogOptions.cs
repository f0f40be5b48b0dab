/*
 * Holds the settings DialogService reads when it builds a modal window, with defaults for a window
 * that sizes itself to its content, keeps a single border and opens centred on its owner.
 */
using System.Windows;
using Fenvalor.Application.RWAdmin.Common.Dialog;

namespace Fenvalor.Application.RWAdmin.Shell
{
    /// <summary>
    /// How DialogService shows a dialog; a fresh instance is resolved for each dialog.
    /// </summary>
    public class DialogOptions : IDialogOptions
    {
        public DialogOptions()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStyle = WindowStyle.SingleBorderWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // NaN is the automatic size in WPF, so by default the window's width and height come
            // from SizeToContent and its content rather than from a fixed number.
            Width = double.NaN;
            Height = double.NaN;
            OkText = "OK";
            CancelText = "Cancel";
        }

        public bool AllowResize { get; set; }

        public Size DialogSize { get; set; }

        public string DialogTitle { get; set; }

        public bool ShowInTaskBar { get; set; }

        public SizeToContent SizeToContent { get; set; }

        public WindowStyle WindowStyle { get; set; }

        public WindowStartupLocation WindowStartupLocation { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public bool ShowOnlyOK { get; set; }

        public string OkText { get; set; }

        public string CancelText { get; set; }
    }
}
