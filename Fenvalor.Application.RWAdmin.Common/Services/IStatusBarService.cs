namespace Fenvalor.Application.RWAdmin.Common.Services
{
    /// <summary>
    /// Operations that can be done on the status-bar
    /// </summary>
    public interface IStatusBarService
    {
        /// <summary>
        /// Turn status bar indicator on and set default message to "Processing..."
        /// </summary>
        void ProcessingOn();

        /// <summary>
        /// Turn status bar indicator on and set message to supplied string
        /// </summary>
        /// <param name="pMessage">Message to display</param>
        void ProcessingOn(string pMessage);

        /// <summary>
        /// Turn status bar indicator of and set message to "Ready"
        /// </summary>
        void ProcessingOff();

        /// <summary>
        /// Turn status bar indicator of and set message to supplied string
        /// </summary>
        /// <param name="pMessage">Message to display</param>
        void ProcessingOff(string pMessage);

        /// <summary>
        /// Set message to supplied string
        /// </summary>
        /// <param name="pMessage">Message to display</param>
        void DisplayMessage(string pMessage);

        /// <summary>
        /// Determine if status indicator is on (processing)
        /// </summary>
        /// <returns>True if indicator is on</returns>
        bool IsProcessingOn();

        /// <summary>
        /// Set status indicator control to indeterminent state
        /// </summary>
        /// <param name="pValue">Indeterminent or not</param>
        void SetIndeterminent(bool pValue);

        /// <summary>
        /// Set whether the running operation can be cancelled
        /// </summary>
        /// <param name="pValue">Cancellable or not</param>
        void SetCanCancel(bool pValue);

        /// <summary>
        /// Determine if cancel was requested
        /// </summary>
        /// <returns>True if cancel was requested</returns>
        bool IsCancelFired();

        /// <summary>
        /// Set the count property of the status indicator. Used when dispay steps 1of10, 2of10, etc.
        /// </summary>
        /// <param name="pCount">Count value</param>
        void DisplayCount(int pCount);

        /// <summary>
        /// Get status indicator count (step) value.
        /// </summary>
        /// <returns>Returned count</returns>
        int GetCount();

        /// <summary>
        /// Set the percentage complete property of the status indicator (progress).
        /// </summary>
        /// <param name="pPercent">Percentage complete out of 100</param>
        void SetPercentComplete(int pPercent);

        /// <summary>
        /// Set the count complete proporty of the status indicator (progress).
        /// </summary>
        /// <param name="pCount">Count complete out of maximum count value, which is determined by DisplayCount.</param>
        void SetCountComplete(int pCount);

        /// <summary>
        /// Hides the message
        /// </summary>
        void HideMessage();
    }
}
