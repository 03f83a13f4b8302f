/*
 * Shows a trade's countdown: while the block is loaded, a one-second dispatcher timer copies the
 * model's interval and elapsed time into the bar and its remaining time into the text.
 */
using System;
using System.Windows.Threading;
using TradePlugin.Client.ViewModels;

namespace TradePlugin.Client.Views.UserControls
{
	public partial class ProgressBlock
	{
		private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

		/// <summary>
		/// Must be set before Loaded fires, since Refresh reads it without a null check.
		/// </summary>
		public TradeViewModel Model { get; set; }

		public ProgressBlock()
		{
			InitializeComponent();
			_timer.Tick += (sender, e) => Refresh();
			Loaded += (sender, e) =>
			{
				Refresh();
				_timer.Start();
			};
			// The timer stops while the block is unloaded, and Loaded starts it again.
			Unloaded += (sender, e) => _timer.Stop();
		}

		private void Refresh()
		{
			Bar.Maximum = Model.Interval.TotalSeconds;
			Bar.Value = Model.Elapsed.TotalSeconds;
			// For example, 90 seconds remaining is shown as 00:01:30.
			RemainingText.Text = Model.Remaining.ToString(@"hh\:mm\:ss");
		}
	}
}
