/*
 * Runs every dialog on the UI thread. The message-box methods join a list of texts into one line
 * per item and show a standard MessageBox. OpenEmptyDialog wraps a view in a new Window built from
 * IDialogOptions and shows it modally. Windows it shows are tracked on a stack, so that
 * CloseEmptyDialog can close the latest one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Fenvalor.Application.RWAdmin.Common.Dialog;
using Fenvalor.Application.RWAdmin.Common.Services;

namespace Fenvalor.Application.RWAdmin.Shell
{
    /// <summary>
    /// Shows a view model in a modal window (the modules' DataTemplates give it its view) and the
    /// error, warning and message dialogs as message boxes.
    /// </summary>
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Holds the open modal windows with the innermost on top; a nested dialog pushes above its
        /// caller and pops first, because its ShowDialog returns before the caller's does.
        /// </summary>
        private readonly Stack<Window> _openDialogs = new Stack<Window>();

        public void OpenErrorDialog(string error)
        {
            OnUIThread(() => MessageBox.Show(error, "Error", MessageBoxButton.OK, MessageBoxImage.Error));
        }

        public void OpenErrorDialog(List<string> errors)
        {
            OpenErrorDialog(string.Join(Environment.NewLine, errors));
        }

        public bool? OpenWarningDialog(string warning)
        {
            // True only when the user picks OK; Cancel, or closing the box, gives false, so the
            // result is never null.
            return OnUIThread(() => MessageBox.Show(warning, "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK);
        }

        public bool? OpenWarningDialog(List<string> warnings)
        {
            return OpenWarningDialog(string.Join(Environment.NewLine, warnings));
        }

        public bool? OpenMessageDialog(string message)
        {
            return OnUIThread(() => MessageBox.Show(message, "Message", MessageBoxButton.OK, MessageBoxImage.Information) == MessageBoxResult.OK);
        }

        public bool? OpenMessageDialog(List<string> messages)
        {
            return OpenMessageDialog(string.Join(Environment.NewLine, messages));
        }

        public void OpenEmptyDialog(object view)
        {
            OpenEmptyDialog(view, new DialogOptions());
        }

        public void OpenEmptyDialog(object view, IDialogOptions dialogOptions)
        {
            OnUIThread(() =>
            {
                Window dialog = new Window
                {
                    Content = view,
                    Title = dialogOptions.DialogTitle,
                    SizeToContent = dialogOptions.SizeToContent,
                    WindowStyle = dialogOptions.WindowStyle,
                    WindowStartupLocation = dialogOptions.WindowStartupLocation,
                    ShowInTaskbar = dialogOptions.ShowInTaskBar,
                    ResizeMode = dialogOptions.AllowResize ? ResizeMode.CanResize : ResizeMode.NoResize,
                    Width = dialogOptions.Width,
                    Height = dialogOptions.Height
                };
                // WPF throws when Owner is set to a window that has not been shown, so the main
                // window becomes the owner only while it is visible.
                if (System.Windows.Application.Current.MainWindow != dialog && System.Windows.Application.Current.MainWindow.IsVisible)
                    dialog.Owner = System.Windows.Application.Current.MainWindow;
                _openDialogs.Push(dialog);
                try
                {
                    return dialog.ShowDialog();
                }
                finally
                {
                    // Popping in finally keeps the stack matched even if ShowDialog throws; the
                    // lambda's result is discarded, since OpenEmptyDialog returns nothing.
                    _openDialogs.Pop();
                }
            });
        }

        public void CloseEmptyDialog()
        {
            OnUIThread(() =>
            {
                // With no dialog open this does nothing.
                if (_openDialogs.Count > 0)
                    _openDialogs.Peek().Close();
                return true;
            });
        }

        /// <summary>
        /// Dispatcher.Invoke blocks the calling thread until the delegate has run on the UI thread,
        /// and returns its result as object, hence the cast.
        /// </summary>
        private static bool? OnUIThread(Func<bool?> show)
        {
            if (System.Windows.Application.Current.Dispatcher.CheckAccess())
                return show();
            return (bool?)System.Windows.Application.Current.Dispatcher.Invoke(show);
        }

        private static void OnUIThread(Action show)
        {
            OnUIThread(() => { show(); return true; });
        }
    }
}
