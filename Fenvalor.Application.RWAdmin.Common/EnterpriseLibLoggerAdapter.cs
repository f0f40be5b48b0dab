using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.Prism.Logging;
namespace Fenvalor.Application.RWAdmin.Common
{
    //This class adapts Microsoft Enterprise Library Loggre to ILoggerFacade used by Prism.  Microsoft Enterprise Library is a better logger library than Prism.
    //While Prism uses a trace.listener class, it only supports one type of trace listeners which is ugly and it takes a lot of work to mod the logger.
    //Microsoft Enterprise Library allows us to use a configuration file as a mean to specify trace listeners which allows us to dynamically add/remove trace listeners etc...
    public class EnterpriseLibLoggerAdapter : ILoggerFacade
    {
        /// <summary>
        /// Lazy singleton without locking: two threads calling GetInstance at once could each build
        /// an instance, though any instance behaves the same since it holds no state.
        /// </summary>
        static EnterpriseLibLoggerAdapter _EnterpriseLibLoggerAdapter = null;
        public static EnterpriseLibLoggerAdapter GetInstance()
        {
            if (_EnterpriseLibLoggerAdapter == null)
            {
                _EnterpriseLibLoggerAdapter = new EnterpriseLibLoggerAdapter();
            }
            return _EnterpriseLibLoggerAdapter;
        }

        /// <summary>
        /// Private so GetInstance is the only way to obtain the adapter.
        /// </summary>
        private EnterpriseLibLoggerAdapter()
        {
            
        }

       
        /// <summary>
        /// Maps Prism's category enum name to an Enterprise Library category string and the
        /// priority enum to its integer value, so configured trace listeners filter on those names
        /// and numbers.
        /// </summary>
        public void Log(string message, Category category, Priority priority)
        {
            try
            {
                // Any failure while writing is swallowed so logging can never throw into the
                // shell; a misconfigured listener therefore drops messages silently.
                Logger.Write(message, category.ToString(), (int)priority);
            }
            catch
            {
            }
        }

    }
}
