// Stand-in for Enterprise Library 5 Exception Handling (not served by any registry): every
// policy logs the exception to trace.log and recommends no rethrow.
using System;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
    public static class ExceptionPolicy
    {
        public static bool HandleException(Exception exceptionToHandle, string policyName)
        {
            Logger.Write(policyName + ": " + exceptionToHandle, "Exception", 1);
            return false;
        }
    }
}
