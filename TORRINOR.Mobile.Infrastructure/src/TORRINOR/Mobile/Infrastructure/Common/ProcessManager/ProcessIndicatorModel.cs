/*
 * Pairs a loading indicator with an optional list of process ids. With no ids, or a null array,
 * GlobalIndicator is true. The constructor hides the indicator, so it starts invisible until Show
 * is called.
 */
using System;
using TORRINOR.Mobile.Infrastructure.UIController.LoadingIndicator;

namespace TORRINOR.Mobile.Infrastructure.Common.ProcessManager
{
	public class ProcessIndicatorModel
	{
		public ILoadingIndicator LoadingIndicator { get; }

		public string[] Processes { get; }

		public bool GlobalIndicator => Processes == null || Processes.Length == 0;

		public ProcessIndicatorModel(ILoadingIndicator loadingIndicator, params string[] processes)
		{
			LoadingIndicator = loadingIndicator ?? throw new ArgumentNullException(nameof(loadingIndicator));
			Processes = processes;
			LoadingIndicator.Hide();
		}

		public void Show()
		{
			LoadingIndicator.Show();
		}

		public void Hide()
		{
			LoadingIndicator.Hide();
		}
	}
}
