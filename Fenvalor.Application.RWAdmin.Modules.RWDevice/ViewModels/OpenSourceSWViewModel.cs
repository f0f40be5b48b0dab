/*
 * Empty view model with no properties or commands. Its base-class overrides and the explicit
 * Dispose have empty bodies, so an instance carries only what BaseViewModel provides.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Services;
using System;
using System.Runtime.CompilerServices;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public class OpenSourceSWViewModel : BaseViewModel, IDisposable
    {

        protected override void RegisterPropertyMap()
        {
        }

        protected override void RaiseCommands()
        {
        }

        public override void Validate()
        {
        }


        #region IDisposable Members

        /// <summary>
        /// Because Dispose is implemented explicitly, it can be called only through an IDisposable
        /// reference.
        /// </summary>
        void IDisposable.Dispose()
        {

        }

        #endregion
    }
}
