using System;
using System.Windows;

namespace TradePlugin.Client.Views.UserControls
{
	public partial class NumericUpDownPanel
	{
		public static readonly DependencyProperty LabelProperty =
			DependencyProperty.Register("Label", typeof(string), typeof(NumericUpDownPanel),
				new PropertyMetadata(default(string)));

		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(double), typeof(NumericUpDownPanel),
				new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null, CoerceValue));

		public static readonly DependencyProperty MinimumProperty =
			DependencyProperty.Register("Minimum", typeof(double), typeof(NumericUpDownPanel),
				new PropertyMetadata(double.MinValue, LimitChanged));

		public static readonly DependencyProperty MaximumProperty =
			DependencyProperty.Register("Maximum", typeof(double), typeof(NumericUpDownPanel),
				new PropertyMetadata(double.MaxValue, LimitChanged));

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

		private static object CoerceValue(DependencyObject d, object value)
		{
			var panel = (NumericUpDownPanel) d;
			return Math.Max(panel.Minimum, Math.Min(panel.Maximum, (double) value));
		}

		private static void LimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			d.CoerceValue(ValueProperty);
		}

		private void UpClick(object sender, RoutedEventArgs e)
		{
			Value += Interval;
		}

		private void DownClick(object sender, RoutedEventArgs e)
		{
			Value -= Interval;
		}
	}
}
