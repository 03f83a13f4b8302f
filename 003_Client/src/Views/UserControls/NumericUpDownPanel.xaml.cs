/*
 * A numeric up-down panel: its up and down buttons move Value by Interval. Any change to Value,
 * Minimum or Maximum runs Clamp, which queues a write that brings Value back within the two
 * limits.
 */
using System;
using System.Windows;

namespace TradePlugin.Client.Views.UserControls
{
	public partial class NumericUpDownPanel
	{
		/// <summary>
		/// The caption text shown with the panel.
		/// </summary>
		public static readonly DependencyProperty LabelProperty =
			DependencyProperty.Register("Label", typeof(string), typeof(NumericUpDownPanel),
				new PropertyMetadata(default(string)));

		/// <summary>
		/// Binds two-way by default, so a XAML binding writes the user's value back without setting
		/// Mode.
		/// </summary>
		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(double), typeof(NumericUpDownPanel),
				new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, Clamp));

		/// <summary>
		/// The defaults span the whole double range, so a panel with no limits set never clamps.
		/// Setting a limit re-clamps the current value; for example, a Maximum lowered to 10 while
		/// Value is 12 gives 10.
		/// </summary>
		public static readonly DependencyProperty MinimumProperty =
			DependencyProperty.Register("Minimum", typeof(double), typeof(NumericUpDownPanel),
				new PropertyMetadata(double.MinValue, Clamp));

		public static readonly DependencyProperty MaximumProperty =
			DependencyProperty.Register("Maximum", typeof(double), typeof(NumericUpDownPanel),
				new PropertyMetadata(double.MaxValue, Clamp));

		/// <summary>
		/// The step for the buttons; it has no callback, so changing it changes no value.
		/// </summary>
		public static readonly DependencyProperty IntervalProperty =
			DependencyProperty.Register("Interval", typeof(double), typeof(NumericUpDownPanel),
				new PropertyMetadata(1d));

		public string Label
		{
			get { return (string) GetValue(LabelProperty); }
			set { SetValue(LabelProperty, value); }
		}

		public double Value
		{
			get { return (double) GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public double Minimum
		{
			get { return (double) GetValue(MinimumProperty); }
			set { SetValue(MinimumProperty, value); }
		}

		public double Maximum
		{
			get { return (double) GetValue(MaximumProperty); }
			set { SetValue(MaximumProperty, value); }
		}

		public double Interval
		{
			get { return (double) GetValue(IntervalProperty); }
			set { SetValue(IntervalProperty, value); }
		}

		public NumericUpDownPanel()
		{
			InitializeComponent();
		}

		// A coerced value is not written back through a binding, so the clamped value is set as the current value
		// once the change is done: the box and the binding's source then hold the same value.
		private static void Clamp(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Example: with Minimum 1, Maximum 5 and Value 7, the queued action sets Value to 5.
			// That change runs Clamp again, which writes 5 once more and raises no further change.
			var panel = (NumericUpDownPanel) d;
			Action clamp = () => panel.SetCurrentValue(ValueProperty,
				Math.Max(panel.Minimum, Math.Min(panel.Maximum, panel.Value)));
			panel.Dispatcher.BeginInvoke(clamp);
		}

		private void UpClick(object sender, RoutedEventArgs e)
		{
			// The bound is not checked here: with Maximum 10, a Value of 9.5 plus 1 shows 10.5
			// until the queued clamp sets it to 10.
			Value += Interval;
		}

		private void DownClick(object sender, RoutedEventArgs e)
		{
			Value -= Interval;
		}
	}
}
