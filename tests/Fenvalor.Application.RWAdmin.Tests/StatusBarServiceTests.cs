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

            // Calls nest: each on needs its own off before the bar hides.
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
            // Cancelling also disables the button.
            viewModel.ICancel.Execute();

            Assert.False(viewModel.CanCancel);
            Assert.True(service.IsCancelFired());
            // Reading the cancel resets it, so a later job does not see it.
            Assert.False(service.IsCancelFired());
        }
    }
}
