/*
 * Backs a four-box IPv4 address editor in WPF. Each octet is held as a string for binding and
 * copied into a four-byte array, from which IPAddressObject builds an IPAddress. Setting
 * IPAddressObject goes the other way, splitting the address back into the octet strings. An
 * attached boolean property, set on each octet TextBox, wires static handlers that filter typed
 * characters, strip non-digits and clamp to 255, select all on focus, put 0 in an emptied box, and
 * move focus between boxes on period or arrow keys. Validate flags all four octets when their
 * values add up to zero or less.
 */
using System;
using Fenvalor.Application.RWAdmin.Common;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Logging;

namespace Fenvalor.Application.RWAdmin.Navigation.ViewModels
{
    public class IPAddressViewModel : BaseViewModel
    {
        /// <summary>
        /// Byte form of the four octets, indexed 0 to 3 in address order; each Octet setter writes
        /// its own slot, so IPAddressObject always reflects the latest strings set.
        /// </summary>
        private byte[] m_IPAddress = new byte[4];
        private string _Octet1 = "0";
        private string _Octet2 = "0";
        private string _Octet3 = "0";
        private string _Octet4 = "0";

        /// <summary>
        /// Attached to each octet TextBox; when it changes, ShouldHandleNavigatedPropertyChanged
        /// adds or removes the input handlers below. It defaults to false, so a box gets no special
        /// handling unless this is set to true.
        /// </summary>
        public static readonly DependencyProperty ShouldHandleTextChangedProperty =
           DependencyProperty.RegisterAttached("ShouldHandleTextChanged",
                                     typeof(bool),
                                     typeof(IPAddressViewModel), new UIPropertyMetadata(false, ShouldHandleNavigatedPropertyChanged));

        /// <summary>
        /// Used both as the property names raised by SetPropertyValue and as the keys for messages
        /// added in Validate.
        /// </summary>
        const string OCTET1 = "Octet1";
        const string OCTET2 = "Octet2";
        const string OCTET3 = "Octet3";
        const string OCTET4 = "Octet4";

        /// <summary>
        /// Static, so every instance and the static event handlers share one logger; each
        /// constructor call fetches it again from GetInstance.
        /// </summary>
        private static EnterpriseLibLoggerAdapter _logger;
        public IPAddressViewModel()
        {
            try
            {
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        protected override void RegisterPropertyMap()
        {
        }

        protected override void RaiseCommands()
        {
        }

        public string Octet1
        {
            get { return _Octet1; }
            set
            {
                // An empty or null string counts as 0. The byte is written before SetPropertyValue
                // stores the string, so the array and the string change together.
                m_IPAddress[0] = (byte)Convert.ToInt32((String.IsNullOrEmpty(value)) ? "0" : value);
                this.SetPropertyValue(ref _Octet1, value, OCTET1);
            }
        }

        public string Octet2
        {
            get { return _Octet2; }
            set
            {
                m_IPAddress[1] = (byte)Convert.ToInt32((String.IsNullOrEmpty(value)) ? "0" : value);
                this.SetPropertyValue(ref _Octet2, value, OCTET2);
            }
        }

        public string Octet3
        {
            get { return _Octet3; }
            set
            {
                m_IPAddress[2] = (byte)Convert.ToInt32((String.IsNullOrEmpty(value)) ? "0" : value);
                this.SetPropertyValue(ref _Octet3, value, OCTET3);
            }
        }

        public string Octet4
        {
            get { return _Octet4; }
            set
            {
                m_IPAddress[3] = (byte)Convert.ToInt32((String.IsNullOrEmpty(value)) ? "0" : value);
                this.SetPropertyValue(ref _Octet4, value, OCTET4);
            }
        }

        public IPAddress IPAddressObject
        {
            // A new IPAddress is built from the current bytes on each read, for example bytes
            // 192,168,1,10 give 192.168.1.10.
            get { return new IPAddress(m_IPAddress); }
            set
            {
                // The array is replaced by the address bytes, and then each Octet setter rewrites
                // its slot from the same value and raises its change notification, so bound boxes
                // show the new address.
                m_IPAddress = value.GetAddressBytes();
                Octet1 = Convert.ToString(m_IPAddress[0]);
                Octet2 = Convert.ToString(m_IPAddress[1]);
                Octet3 = Convert.ToString(m_IPAddress[2]);
                Octet4 = Convert.ToString(m_IPAddress[3]);
            }
        }

        public override void Validate()
        {
            try
            {
                // Empty octets count as 0 here too. A non-numeric octet makes Convert.ToInt32
                // throw, which the catch below handles instead of adding messages.
                int lSumIPAddress = Convert.ToInt32((String.IsNullOrEmpty(Octet1)) ? "0" : Octet1) + Convert.ToInt32((String.IsNullOrEmpty(Octet2)) ? "0" : Octet2)
                                       + Convert.ToInt32((String.IsNullOrEmpty(Octet3)) ? "0" : Octet3) + Convert.ToInt32((String.IsNullOrEmpty(Octet4)) ? "0" : Octet4);
                if (lSumIPAddress <= 0)
                {
                    ErrorMessages.Add(OCTET1, RWAdmin.Navigation.Properties.Resources.msgIpValidation.ToString());
                    ErrorMessages.Add(OCTET2, RWAdmin.Navigation.Properties.Resources.msgIpValidation.ToString());
                    ErrorMessages.Add(OCTET3, RWAdmin.Navigation.Properties.Resources.msgIpValidation.ToString());
                    ErrorMessages.Add(OCTET4, RWAdmin.Navigation.Properties.Resources.msgIpValidation.ToString());
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        public static bool GetShouldHandleTextChanged(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShouldHandleTextChangedProperty);

        }

        public static void SetShouldHandleTextChanged(DependencyObject obj, bool value)
        {
            obj.SetValue(ShouldHandleTextChangedProperty, value);
        }

        public override string ToString()
        {
            // Uses the strings, not the bytes, so an empty box shows as an empty part, for example
            // 10..0.1.
            return string.Format("{0}.{1}.{2}.{3}", Octet1, Octet2, Octet3, Octet4);
        }

        public static void ShouldHandleNavigatedPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Targets that are not a TextBox are ignored, so setting the property elsewhere
                // has no effect.
                TextBox lTextBox = o as TextBox;

                if (lTextBox != null)
                {
                    if ((bool)e.NewValue)
                    {
                        lTextBox.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(lTextBox_GotKeyboardFocus);
                        lTextBox.TextChanged += new TextChangedEventHandler(lTextBox_TextChanged);
                        lTextBox.LostFocus += new RoutedEventHandler(lTextBox_LostFocus);
                        lTextBox.KeyDown += new KeyEventHandler(lTextBox_KeyDown);
                        lTextBox.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(lTextBox_GotKeyboardFocus);
                        lTextBox.PreviewTextInput += new TextCompositionEventHandler(lTextBox_PreviewTextInput);
                    }
                    else
                    {
                        // The handlers are static methods, so a new delegate built from the same
                        // method matches the one added earlier and -= removes it.
                        lTextBox.GotKeyboardFocus -= new KeyboardFocusChangedEventHandler(lTextBox_GotKeyboardFocus);
                        lTextBox.TextChanged -= new TextChangedEventHandler(lTextBox_TextChanged);
                        lTextBox.LostFocus -= new RoutedEventHandler(lTextBox_LostFocus);
                        lTextBox.KeyDown -= new KeyEventHandler(lTextBox_KeyDown);
                        lTextBox.GotKeyboardFocus -= new KeyboardFocusChangedEventHandler(lTextBox_GotKeyboardFocus);
                        lTextBox.PreviewTextInput -= new TextCompositionEventHandler(lTextBox_PreviewTextInput);
                    }
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
            }

        }

        private static void lTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Rejects the whole input if any character is not a digit, a control character or
                // a period; the period is let through here, and TextChanged strips it from the
                // text.
                foreach (char c in e.Text)
                {
                    if (!char.IsDigit(c) && !char.IsControl(c) && (c != '.'))
                    {
                        e.Handled = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        private static void lTextBox_GotKeyboardFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox text = (TextBox)sender;
                // Selecting everything on focus means the next digit typed replaces the old octet
                // rather than being added to it.
                text.SelectAll();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        private static void lTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {

            //Only numbers
            try
            {
                string num = String.Empty;
                // Splitting on an empty pattern gives one piece per character plus empty pieces at
                // the ends; empty pieces match nothing and add nothing to num.
                string[] arreglo = Regex.Split(((TextBox)sender).Text, "");
                foreach (string palabra in arreglo)
                {
                    // Keeps only pieces with no non-digit character, so text 1a2. becomes 12.
                    if (!Regex.IsMatch(palabra, "[^0-9]"))
                        num += palabra;
                }

                // Blank input stays blank rather than becoming 0; LostFocus fills in the 0 later.
                // Any number over 255 is clamped, so typing 300 leaves 255.
                if (string.IsNullOrWhiteSpace(num))
                    num = "";
                else if (int.Parse(num) > 255)
                    num = "255";
                ((TextBox)sender).Text = num;
                ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateSource();

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
            }
        }


        private static void lTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                TraversalRequest tRequest;
                UIElement keyboardFocus;

                // Boxes are told apart by their Name, so the XAML must use TextOctet1 and
                // TextOctet4 for the first and last boxes for these rules to apply.
                if (((TextBox)sender).Name != "TextOctet4")
                {
                    // A period or numeric-pad decimal moves to the next box, like typing the dot
                    // in an address. The key is marked handled so the dot is not typed.
                    if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
                    {
                        tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                        keyboardFocus = Keyboard.FocusedElement as UIElement;
                        if (keyboardFocus != null)
                        {
                            keyboardFocus.MoveFocus(tRequest);
                        }
                        e.Handled = true;
                    }
                    else if (e.Key == Key.Right && ((TextBox)sender).Name != "TextOctet4")
                    {
                        // Right arrow leaves the box only when the caret is already after the last
                        // character; otherwise it moves the caret as usual.
                        if (((TextBox)sender).CaretIndex == ((TextBox)sender).Text.Length)
                        {
                            tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                            keyboardFocus = Keyboard.FocusedElement as UIElement;
                            if (keyboardFocus != null)
                            {
                                keyboardFocus.MoveFocus(tRequest);
                            }
                            e.Handled = true;
                        }
                    }
                    else if (e.Key == Key.Left && ((TextBox)sender).Name != "TextOctet1")
                    {
                        // Left arrow at the start of any box but the first moves focus back to the
                        // previous box.
                        if (((TextBox)sender).CaretIndex == 0)
                        {
                            tRequest = new TraversalRequest(FocusNavigationDirection.Previous);
                            keyboardFocus = Keyboard.FocusedElement as UIElement;
                            if (keyboardFocus != null)
                            {
                                keyboardFocus.MoveFocus(tRequest);
                            }
                            e.Handled = true;
                        }
                    }
                }
                else
                {

                    if (e.Key == Key.Right && ((TextBox)sender).Name != "TextOctet4")
                    {
                        if (((TextBox)sender).CaretIndex == ((TextBox)sender).Text.Length)
                        {
                            tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                            keyboardFocus = Keyboard.FocusedElement as UIElement;
                            if (keyboardFocus != null)
                            {
                                keyboardFocus.MoveFocus(tRequest);
                            }
                            e.Handled = true;
                        }
                    }
                    else if (e.Key == Key.Left && ((TextBox)sender).Name != "TextOctet1")
                    {
                        // In the last box, Left at caret position 0 still steps back to the third
                        // box.
                        if (((TextBox)sender).CaretIndex == 0)
                        {
                            tRequest = new TraversalRequest(FocusNavigationDirection.Previous);
                            keyboardFocus = Keyboard.FocusedElement as UIElement;
                            if (keyboardFocus != null)
                            {
                                keyboardFocus.MoveFocus(tRequest);
                            }
                            e.Handled = true;
                        }
                    }
                    else if ((e.Key == Key.Decimal || e.Key == Key.OemPeriod) && ((TextBox)sender).Name != "TextOctet1")
                    {
                        tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                        keyboardFocus = Keyboard.FocusedElement as UIElement;
                        if (keyboardFocus != null)
                        {
                            keyboardFocus.MoveFocus(tRequest);
                        }
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        private static void lTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // A box left empty gets 0. Setting Text raises TextChanged, which pushes the 0 to
                // the bound Octet property.
                if (string.IsNullOrWhiteSpace(((TextBox)sender).Text))
                    ((TextBox)sender).Text = "0";
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
            }
        }

    }
}
