/*
 * Settings contract for a hosted dialog window: WPF window traits such as size, title, resizing,
 * taskbar, style and start position, plus the OK and Cancel captions and an OK-only flag.
 */
using System.Windows;

namespace Fenvalor.Application.RWAdmin.Common.Dialog
{
    public interface IDialogOptions
    {
        bool AllowResize { get; set; }

        System.Windows.Size DialogSize { get; set; }
        

        string DialogTitle { get; set; }

        bool ShowInTaskBar { get; set; }

        SizeToContent SizeToContent { get; set; }

        WindowStyle WindowStyle { get; set; }

        WindowStartupLocation WindowStartupLocation { get; set; }

        double Width { get; set; }

        double Height { get; set; }

        bool ShowOnlyOK { get; set; }


        string OkText { get; set; }

        string CancelText { get; set; }
    }
}
