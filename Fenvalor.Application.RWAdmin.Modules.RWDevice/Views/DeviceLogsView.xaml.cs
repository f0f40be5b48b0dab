/*
 * Runs a keyword search in a rich text box that holds device logs, with Next and Previous buttons
 * sharing one FindAndReplaceManager and its CurrentPosition. Each click searches from that
 * position and selects the match; when nothing more is found, the position wraps to the start or
 * end of the document. The keyword box's handlers set searchTextChanged, so a new keyword is also
 * searched for in the other direction before "no matches" is reported. LastButtonNext records
 * which button last wrapped, so the opposite button restarts from the right edge.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Services;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for DeviceLogsView.xaml
    /// </summary>
    public partial class DeviceLogsView : UserControl
    {
        private IDialogService _dialogService;

        public DeviceLogsView()
        {
            InitializeComponent();
            textKeyWord.Focus();
            // The dialog service is fetched once from UnityHelper.GetObjet() at construction and
            // serves every message box in this view.
            _dialogService = UnityHelper.GetObjet()._dialogService;
        }

        /// <summary>
        /// Created on the first click, using the direction of whichever button was pressed, and
        /// kept for the life of the view, so later keywords continue from its position.
        /// </summary>
        private FindAndReplaceManager flowDocManager = null;

        /// <summary>
        /// True after the keyword box changes while it has text; cleared once a search with that
        /// keyword finds a match.
        /// </summary>
        private bool searchTextChanged = false;

        /// <summary>
        /// Starts true; btnPrevious sets it false when it wraps to the document end, and btnNext
        /// sets it back to true when it wraps to the start.
        /// </summary>
        private bool LastButtonNext = true;

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(textKeyWord.Text))
            {
                _dialogService.OpenMessageDialog("Please provide search keyword to search log.");
            }
            else
            {

                if (flowDocManager == null)
                    flowDocManager = new FindAndReplaceManager(DeviceLogs.Document, LogicalDirection.Forward);

                // FindOptions.None means no search options are set.
                var caretPosition = flowDocManager.FindNext(textKeyWord.Text, FindOptions.None);

                // While LastButtonNext is false, meaning Previous was the last button to wrap, a
                // forward miss restarts from ContentStart and retries once.
                if ((caretPosition == null) && (!LastButtonNext))
                {
                    DeviceLogs.CaretPosition = DeviceLogs.Document.ContentStart;
                    flowDocManager.CurrentPosition = DeviceLogs.CaretPosition;
                    LastButtonNext = true;
                    caretPosition = flowDocManager.FindNext(textKeyWord.Text, FindOptions.None);
                }

                // For a new keyword, a forward miss may still have matches behind the current
                // position, so one backward search runs before reporting none; a match clears the
                // flag.
                if (searchTextChanged == true && !string.IsNullOrEmpty(textKeyWord.Text))
                {
                    if (caretPosition == null)
                    {
                        caretPosition = flowDocManager.FindPrevious(textKeyWord.Text, FindOptions.None);
                        if (caretPosition == null)
                        {
                            _dialogService.OpenMessageDialog("Not matches found.");
                            return;
                        }                        
                    }
                    else searchTextChanged = false;
                }



                if (caretPosition != null)
                {
                    DeviceLogs.Focus();
                    DeviceLogs.Selection.Select(caretPosition.Start, caretPosition.End);
                }
                else
                {
                    // Only when the search position sits at ContentEnd does it announce the end
                    // and move back to the start, so the next click begins at the top; any other
                    // miss does nothing.
                    if (flowDocManager.CurrentPosition.CompareTo(DeviceLogs.Document.ContentEnd) == 0)
                    {
                        _dialogService.OpenMessageDialog("You've reached the end of the log!");
                        DeviceLogs.CaretPosition = DeviceLogs.Document.ContentStart;
                        flowDocManager.CurrentPosition = DeviceLogs.CaretPosition;
                        LastButtonNext = true;
                    }
                }

            }
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(textKeyWord.Text))
            {
                _dialogService.OpenMessageDialog("Please provide search keyword to search log.");
            }
            else
            {
                if (flowDocManager == null)
                    flowDocManager = new FindAndReplaceManager(DeviceLogs.Document, LogicalDirection.Backward);
                var caretPosition = flowDocManager.FindPrevious(textKeyWord.Text, FindOptions.None);

                // Mirror of btnNext: while LastButtonNext is still true, a backward miss restarts
                // from ContentEnd and retries once.
                if ((caretPosition == null) && (LastButtonNext == true))
                {
                    DeviceLogs.CaretPosition = DeviceLogs.Document.ContentEnd;
                    flowDocManager.CurrentPosition = DeviceLogs.CaretPosition;
                    LastButtonNext = false;
                    caretPosition = flowDocManager.FindPrevious(textKeyWord.Text, FindOptions.None);
                }

                if (searchTextChanged == true)
                {
                    if (caretPosition == null)
                    {
                        caretPosition = flowDocManager.FindNext(textKeyWord.Text, FindOptions.None);
                        if (caretPosition == null)
                        {
                            _dialogService.OpenMessageDialog("Not matches found.");
                            return;
                        } 
                    }
                    else searchTextChanged = false;
                }

                if (caretPosition != null)
                {
                    DeviceLogs.Focus();
                    DeviceLogs.Selection.Select(caretPosition.Start, caretPosition.End);
                }
                else
                {
                    if (flowDocManager.CurrentPosition.CompareTo(DeviceLogs.Document.ContentStart) == 1)
                    {
                        _dialogService.OpenMessageDialog("You've reached the start of the log!");
                        DeviceLogs.CaretPosition = DeviceLogs.Document.ContentEnd;
                        flowDocManager.CurrentPosition = DeviceLogs.CaretPosition;
                        LastButtonNext = false;
                    }
                }
            }
        }

        private void textKeyWord_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // PreviewKeyUp and TextChanged apply the same rule, so releasing any key while text is
            // present, even an arrow key, marks the keyword as changed.
            if (string.IsNullOrEmpty(textKeyWord.Text))
            {
                btnNext.IsEnabled = false;
                btnPrevious.IsEnabled = false;
            }
            else
            {
                searchTextChanged = true;
                // The test above is IsNullOrEmpty, so whitespace-only text still enables the
                // buttons, whose click handlers then ask for a keyword instead.
                btnNext.IsEnabled = true;
                btnPrevious.IsEnabled = true;
            }
        }

        /// <summary>
        /// Tells the view model the log is on show (its ILoaded command ends the status bar's busy
        /// indicator).
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            DeviceLogsViewModel viewModel = this.DataContext as DeviceLogsViewModel;
            if (viewModel != null && viewModel.ILoaded != null)
            {
                viewModel.ILoaded.Execute();
            }
        }

        private void textKeyWord_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same enabling rule as textKeyWord_PreviewKeyUp, so typing, pasting or a change made
            // from code all set searchTextChanged.
            if (string.IsNullOrEmpty(textKeyWord.Text))
            {
                btnNext.IsEnabled = false;
                btnPrevious.IsEnabled = false;
            }
            else
            {
                searchTextChanged = true;
                btnNext.IsEnabled = true;
                btnPrevious.IsEnabled = true;
            }
        }
    }
}
