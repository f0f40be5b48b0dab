using System.Windows;
using System.Windows.Controls;
using Fenvalor.Application.RWAdmin.Common;

namespace Fenvalor.Application.RWAdmin.StatusBarService.Views
{
	/// <summary>
	/// Interaction logic for ProgressBarView.xaml
	/// </summary>
	public partial class ProgressBarView : UserControl
	{


		#region ------------- Constructor ----------------
		public ProgressBarView()
		{
			// The markup binds the count, message, version, progress and cancel; the DataContext is expected to
			// be the shared ProgressBarViewModel.
			InitializeComponent();
		}

		#endregion



	}
}
