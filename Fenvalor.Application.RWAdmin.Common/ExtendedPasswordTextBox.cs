using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Threading;

namespace Fenvalor.Application.RWAdmin.Common
{
    /// <summary>
    /// Custom Control for Password TextBox
    /// </summary>
    public class ExtendedPasswordTextBox : TextBox
    {
        /// <summary>
        /// Caret position to restore after the masked text is rebuilt; set to one past the
        /// character just typed.
        /// </summary>
        private int caretIndex;
        /// <summary>
        /// Whether the text of TextBox will be displayed as plain text or in password style.
        /// </summary>
        public bool ShowPW
        {
            get { return (bool)GetValue(ShowPWProperty); }
            set { SetValue(ShowPWProperty, value); }
        }
        /// <summary>
        /// The real Password of TextBox
        /// </summary>
        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                SetValue(PasswordProperty, value);
            }
        }
        /// <summary>
        /// Dependency property changed action. Will update the text of TextBox if the ShowPW or Password property was changed.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private static void OnPasswordPropertyChanged(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            // Runs for both ShowPW and Password changes. Text is always rebuilt from Password,
            // which holds the real value, while Text holds only what is displayed.
            if (source as ExtendedPasswordTextBox is ExtendedPasswordTextBox)
            {
                ExtendedPasswordTextBox textBox = source as ExtendedPasswordTextBox;
                if (textBox.ShowPW)
                {
                    textBox.Text = textBox.Password;
                }
                else
                {
                    // One '*' per password character, so a 5-character password shows "*****".
                    textBox.Text = "";
                    for(int i=0;i< textBox.Password.Length;i++)
                    {
                        textBox.Text += "*";
                    }
                    textBox.CaretIndex = textBox.Text.Length;// let the caret in the end
                }
            }
        }

        /// <summary>
        /// Constructor, initiating the command bingings and dependency properties
        /// </summary>
        public ExtendedPasswordTextBox()
        {
            PreviewTextInput += ExtendedTextBox_PreviewTextInput;
            PreviewKeyDown += ExtendedTextBox_PreviewKeyDown;
            // Cut, paste and undo are turned off because they would change Text, which holds only
            // the mask, without touching Password.
            CommandBinding cut = new CommandBinding(ApplicationCommands.Cut);
            cut.CanExecute += CanExecute;
            CommandBinding paste = new CommandBinding(ApplicationCommands.Paste);
            paste.CanExecute += CanExecute;
            CommandBinding undo = new CommandBinding(ApplicationCommands.Undo);
            undo.CanExecute += CanExecute;
            CommandBindings.Add(cut);
            CommandBindings.Add(paste);
            CommandBindings.Add(undo);
            ShowPW = false;//RWAdmin does not need to show PW stuff
        }
        /// <summary>
        /// Cancel the cut, paste and undo.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;//cancel the command
            e.Handled = true;
        }
        /// <summary>
        /// To deal with the delete and press "Esc" condition.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExtendedTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Delete and Backspace are applied to Password here, because the box's own edit would
            // only change the mask in Text.
            if (e.Key == Key.Delete||e.Key == Key.Back)
            {
                if (Password.Length > 0)
                {
                    int tempCaretIndex;
                    int selectionMove=0;
                    if (e.Key == Key.Back)
                    {
                        // Backspace removes the character before the caret and Delete the one at
                        // it; with the caret at 3, Backspace removes index 2 and Delete removes
                        // index 3.
                        selectionMove = 1;
                    }
                    tempCaretIndex = CaretIndex-selectionMove;
                    // Backspace at the very start with no selection has nothing to remove, so the
                    // key is swallowed.
                    if (tempCaretIndex < 0&&e.Key == Key.Back&&SelectionLength==0)
                    {
                        e.Handled = true;
                        return;
                    }
                    if (tempCaretIndex < 0)
                    {
                        tempCaretIndex = 0;
                    }
                    if (SelectionLength > 0)
                    {
                        int tempSelectionLength = SelectionLength;
                        int selectionStartingChar = SelectionStart;
                        // With a selection only the selected span is removed, so the Backspace
                        // step back is undone.
                        tempCaretIndex += selectionMove;
                        Password = Password.Remove(selectionStartingChar, tempSelectionLength);
                    }
                    else
                    {
                        // Delete with the caret at the end finds no character and leaves Password
                        // as it is.
                        if (tempCaretIndex < Password.Length)
                        {
                            Password = Password.Remove(tempCaretIndex, 1);
                        }
                    }
                    if (ShowPW)
                    {
                        Text = Password;
                    }
                    else
                    {
                        Text = "";
                        for (int i = 0; i < Password.Length; i++)
                        {
                            Text += "*";
                        }
                    }
                    CaretIndex = tempCaretIndex;
                    // Marked handled so the box does not also delete from the masked Text.
                    e.Handled = true;
                }
                // With an empty Password the key is left to the box's default handling.
                return;
            }
            else if (e.Key == Key.Space||e.Key == Key.Escape)
            {
                // Space and Escape are swallowed before the box processes them.
                e.Handled = true;
                return;
            }
        }
        /// <summary>
        /// To deal with the input of TextBox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExtendedTextBox_PreviewTextInput(object sender,TextCompositionEventArgs e)
        {
            // Enter is not added to the password; it only shows the last character again and moves
            // the caret to the end.
            if (e.Text=="\r")
            {
                e.Handled = true;
                ShowLastCharacter();
                CaretIndex = Text.Length;
                return;
            }
            if (SelectionLength > 0)
            {
                // The caret is read before the removal because setting Password runs the change
                // callback, which moves the caret to the end.
                int tempCaretIndex = CaretIndex;
                int selectionLength = SelectionLength;
                int selectionStartingChar = SelectionStart;
                Password = Password.Remove(selectionStartingChar, selectionLength);
                CaretIndex = tempCaretIndex;
            }
            // Stored before Password changes, since the change callback moves the caret to the
            // end. With the caret at 2, typing "a" inserts at 2 and the caret returns to 3.
            caretIndex = CaretIndex + 1;
            Password = Password.Insert(CaretIndex, e.Text); //Add input text to password
            
            e.Handled = true;
            // Only a character typed at the end is briefly shown in plain; input in the middle is
            // masked at once.
            if (caretIndex == Password.Length)
            {
                ShowLastCharacter();
            }
            else
            {
                if (ShowPW)
                {
                    Text = Password;
                }
                else
                {
                    Text = "";
                    for (int i = 0; i < Password.Length; i++)
                    {
                        Text += "*";
                    }
                }
            }
            CaretIndex = caretIndex;// let the caret in the position of last character
        }
        //Background worker to hide character
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The Password length at the moment the character was shown.
            int lastCharIndex = System.Convert.ToInt32(e.Result);
            // If the text length has changed since then, a later edit or reveal now owns the text
            // and this one does nothing.
            if (Text.Length == lastCharIndex)
            {
                char lastCharacter = Password[lastCharIndex - 1];
                if (!ShowPW)
                {
                    // Every other position is already '*', so replacing by value changes only the
                    // revealed character.
                    Text = Text.Replace(lastCharacter, '*');
                }
                CaretIndex = caretIndex;// let the caret in the position of last character
            }

        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs off the UI thread, so the wait does not block typing; the completion handler
            // runs on the UI thread when the worker is started from it. The length is passed back
            // unchanged.
            Thread.Sleep(100);
            e.Result = e.Argument;
        }
        /// <summary>
        /// To show last character of password. 
        /// </summary>
        private void ShowLastCharacter()
        {
            // Assigning Text here leaves Password unchanged; all but the last character are masked
            // or shown, and the last one is appended in plain below.
            if (ShowPW)
            {
                Text = Password.Substring(0, System.Math.Max(0, Password.Length - 1));
            }
            else
            {
                Text = "";
                for (int i = 0; i < Password.Length - 1; i++)
                {
                    Text += "*";
                }
            }
            if (!string.IsNullOrEmpty(Password))
            {
                Text += Password.Substring(Password.Length - 1);
                var bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(bw_DoWork);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
                // The length is sent along so the completion handler can tell whether the text is
                // still the one it revealed.
                bw.RunWorkerAsync((object)(Password.Length));
            }
        }

        //A dependency property needs to have a static read-only field called "XxxxProperty" of type DependencyProperty
        //To register the dependency property, we need to use this call. For the FrameworkPropertyMetadata class, the first 
        //parameter is the default value, the second is the callback funtion
        public static readonly DependencyProperty ShowPWProperty = DependencyProperty.Register("ShowPW",
                            typeof(bool), typeof(ExtendedPasswordTextBox), new FrameworkPropertyMetadata(false, OnPasswordPropertyChanged));

        /// <summary>
        /// Both properties share the same callback, so changing either one rebuilds Text.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password",
                            typeof(string), typeof(ExtendedPasswordTextBox), new FrameworkPropertyMetadata(string.Empty, OnPasswordPropertyChanged));
    }
}
