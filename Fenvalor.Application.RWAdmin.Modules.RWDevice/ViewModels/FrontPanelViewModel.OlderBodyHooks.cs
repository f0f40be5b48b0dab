using System;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class FrontPanelViewModel : BaseViewModel
    {
        /// <summary>
        /// Queues one finished step of the older bodies (FrontPanelViewModel.OlderBodies) for the status list,
        /// as DoReboot does. The step ran to its end, so the row is titled OperationSucess; its
        /// message is the operation name and the detail the body worked out (its success text or
        /// the unit's error).
        /// </summary>
        private void AddCompletedMessage(string ip, string name, string operation, string detail)
        {
            OpStatus result = new OpStatus(ip, name, Resources.OperationSucess, operation + Environment.NewLine + detail.Trim());
            // Workers for several devices add to DeferredOps concurrently.
            _DeferLock.WaitOne();
            DeferredOps.Add(result);
            _DeferLock.Release();
        }

        /// <summary>
        /// Called by the older bodies before each shell call. Nothing in this console registers
        /// handlers per command (ShellAccess raises no events and each body makes its own
        /// BackgroundWorker), so there is nothing to reset.
        /// </summary>
        private void ResetRegistertedEvents()
        {
        }
    }
}
