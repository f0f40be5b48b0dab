/*
 * Tests StatusBarService through the ProgressBarViewModel it drives. Nested ProcessingOn and
 * ProcessingOff calls are counted, a cancel press is reported once to the running job, and
 * completed counts become a percent of the displayed total. Each test builds its own view model
 * and service.
 */
using Fenvalor.Application.RWAdmin.StatusBarService.ViewModels;
using Xunit;

namespace Fenvalor.Application.RWAdmin.Tests
{
    public class StatusBarServiceTests
    {
        [Fact]
        public void ProgressBarStaysUntilTheOutermostProcessingOff()
        {
            ProgressBarViewModel viewModel = new ProgressBarViewModel();
            StatusBarService.StatusBarService service = new StatusBarService.StatusBarService(viewModel);

            // Two ons and one off leave the count at 1, so processing stays on.
            service.ProcessingOn();
            service.ProcessingOn("Searching");
            service.ProcessingOff();
            Assert.True(service.IsProcessingOn());
            Assert.True(viewModel.IsStarted);

            service.ProcessingOff("Done");
            Assert.False(service.IsProcessingOn());
            Assert.False(viewModel.IsStarted);

            // An unmatched off does not leave the count below zero.
            service.ProcessingOff();
            // Had the extra off taken the count to -1, this on would bring it only to 0 and the
            // check would fail.
            service.ProcessingOn();
            Assert.True(service.IsProcessingOn());
        }

        [Fact]
        public void CancelButtonIsSeenOnceByTheRunningJob()
        {
            ProgressBarViewModel viewModel = new ProgressBarViewModel();
            StatusBarService.StatusBarService service = new StatusBarService.StatusBarService(viewModel);

            service.SetCanCancel(true);
            Assert.True(viewModel.CanCancel);
            // Executing the cancel command both disables the button and records the press.
            viewModel.ICancel.Execute();

            Assert.False(viewModel.CanCancel);
            Assert.True(service.IsCancelFired());
            // The first read returns true and resets the flag, so a second read is false.
            Assert.False(service.IsCancelFired());
        }

        [Fact]
        public void CountCompleteIsAPercentOfTheDisplayedCount()
        {
            ProgressBarViewModel viewModel = new ProgressBarViewModel();
            StatusBarService.StatusBarService service = new StatusBarService.StatusBarService(viewModel);

            // Before any count is displayed the percentage stays where it is.
            service.SetCountComplete(3);
            Assert.Equal(0, viewModel.Percent);

            service.DisplayCount(40);
            service.SetCountComplete(13);
            // 13 of 40 is 32.5 percent, and the view shows 32, a whole number.
            Assert.Equal(32, viewModel.Percent);
        }
    }
}
