using System;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;

namespace Fenvalor.Application.RWAdmin.Common
{
    public static class RWExceptionHandler
    {
        #region HandleException
        /// <summary>
        /// Handle any managed runtime exception through the default exception policy.
        /// </summary>
        /// <param name="ex">The managed runtime exception to handle.</param>
        /// <returns>Whether the policy recommends rethrowing the exception.</returns>
        public static Boolean HandleException(Exception ex)
        {
            // "Default Policy" must match a policy name in the Enterprise Library configuration. A
            // true result means the policy wants the exception rethrown, and the caller must do
            // the throw.
            return ExceptionPolicy.HandleException(ex, "Default Policy");
        }
        #endregion
    }
}
