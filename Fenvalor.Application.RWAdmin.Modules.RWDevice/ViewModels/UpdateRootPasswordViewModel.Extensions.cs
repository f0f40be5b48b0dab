/*
 * Checks the root password typed into the dialog and drives its strength indicators and error
 * messages. Validate runs a chain of exclusive checks on RootPassword: blank, forbidden tokens, a
 * leading dash, then character classes and length. Along the way it sets six colour strings and
 * adds errors keyed by property name, then checks RootPassword2 against RootPassword separately.
 * RaiseCommands makes the OK command re-query CanExecute, which returns IsValid, so the button
 * follows the errors Validate adds. Validate depends on invalidCharactersList and
 * invalidCharacters having been filled by the constructor.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Microsoft.Practices.Prism.Logging;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Services;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Threading;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using System.Timers;
using System.Net.NetworkInformation;
using System.ComponentModel.DataAnnotations;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class UpdateRootPasswordViewModel : BaseViewModel, IDisposable
    {

        #region Public Functions

        /// <summary>
        /// Sets each strength indicator to "Red" or "Green" and adds an error per failing field;
        /// the checks are exclusive, so only the first failing rule gives a message.
        /// </summary>
        public override void Validate()
        {
            try
            {
                // A password of only spaces or tabs counts as missing, and every indicator is
                // forced red.
                if (string.IsNullOrWhiteSpace(RootPassword))
                {
                    Capital =
                            Lower =
                            Special =
                            Number =
                            Length =
                            Complexity = "Red";
                    ErrorMessages.Add(ROOTPASSWORD, "Please provide root password.");
                }
                else if (invalidCharactersList.Any(s => RootPassword.Contains(s)))
                {
                    // Convert.ToString on the builder gives the space-separated entry list built
                    // in the constructor, ending with a space.
                    ErrorMessages.Add(ROOTPASSWORD, "Root Password can not have the following special characters " + Convert.ToString(invalidCharacters));
                }
                else if(RootPassword.StartsWith("-"))
                {
                    // This is checked only after the forbidden entries pass, so "-(abc" reports
                    // the entry error, not this one.
                    ErrorMessages.Add(ROOTPASSWORD, "Root Password can not start with \"-\"");
                }
                else if ((!("ABCDEFGHIJKLMNOPQRSTUVWXYZ".Any(s => RootPassword.Contains(s)) &&
                            "abcdefghijklmnopqrstuvwxyz".Any(s => RootPassword.Contains(s)) &&
                            "0123456789".Any(s => RootPassword.Contains(s)) &&
                            "~!@#$%^*_+:;|?-=".Any(s => RootPassword.Contains(s))) ||
                            RootPassword.Length < 8 || RootPassword.Length > 64))
                {
                    // This branch is reached when any of the four classes is missing or the length
                    // is outside 8 to 64. Each indicator below is then set on its own; e.g.
                    // "abcdefg1" shows Capital and Special red, and Lower, Number and Length
                    // green.
                    if (!"ABCDEFGHIJKLMNOPQRSTUVWXYZ".Any(s => RootPassword.Contains(s)))
                    {
                        Capital = "Red";
                    }
                    else
                    {
                        Capital = "Green";
                    }
                    if (!"abcdefghijklmnopqrstuvwxyz".Any(s => RootPassword.Contains(s)))
                    {
                        Lower = "Red";
                    }
                    else
                    {
                        Lower = "Green";
                    }
                    if (!"0123456789".Any(s => RootPassword.Contains(s)))
                    {
                        Number = "Red";
                    }
                    else
                    {
                        Number = "Green";
                    }
                    // Only the sixteen symbols in this string count as special; other punctuation
                    // such as a dot or a space is neither rejected nor counted.
                    if (!"~!@#$%^*_+:;|?-=".Any(s => RootPassword.Contains(s)))
                    {
                        Special = "Red";
                    }
                    else
                    {
                        Special = "Green";
                    }
                    // Both bounds are inclusive: 8 and 64 characters pass, 7 and 65 fail.
                    if (RootPassword.Length < 8 || RootPassword.Length > 64)
                    {
                        Length = "Red";
                    }
                    else
                    {
                        Length = "Green";
                    }
                    Complexity = "Red";
                    // The message leaves out the digit rule, yet the check above requires a digit.
                    ErrorMessages.Add(ROOTPASSWORD, "Please provide a password at between 8 and 64 characters long with at least one Capital Letter, one Lowercase Letter, one Special Character.");
                }
                else
                {
                    // All checks passed; e.g. "Abcdef1!", with eight characters, turns every
                    // indicator green.
                    Capital =
                        Lower =
                        Special =
                        Number =
                        Length =
                        Complexity = "Green";
                }
                // This check runs after the chain above whatever its outcome, so both fields can
                // carry an error at once.
                if (string.IsNullOrWhiteSpace(RootPassword2))
                {
                    ErrorMessages.Add(ROOTPASSWORD2, "Please repeat root password.");
                }
                else if (!RootPassword2.Equals(RootPassword))
                {
                    // String.Equals(string) is an ordinal, case-sensitive comparison, so
                    // "Abc1!xyz" and "abc1!xyz" do not match.
                    ErrorMessages.Add(ROOTPASSWORD2, "Both Passwords must match.");
                }
            }
            catch (Exception ex)
            {
                // An exception is reported and logged, not rethrown; errors and colours set before
                // it stay in place.
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        protected override void RegisterPropertyMap()
        {

        }
        /// <summary>
        /// Re-evaluates OK after each validation so the button follows IsValid.
        /// </summary>
        protected override void RaiseCommands()
        {
            try
            {
                IOK.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        #endregion
        #region IDisposable Members
        public void Dispose()
        {
        }

        #endregion
    }
}
