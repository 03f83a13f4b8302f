/*
 * Exposes an auto-trade view model, an amount and an IntervalPayout as dependency properties for
 * binding. At construction it fills TypeControl with the AutoSelectionEnum values. No property
 * here registers a change callback, so any reaction to changes comes through bindings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Client.GUI.Base.Data;
using TradePlugin.Client.ViewModels;
using TradePlugin.Proxy.Data;
using Shared.Public;
using UserControl = System.Windows.Controls.UserControl;

namespace TradePlugin.Client.Views.UserControls
{
	/// <summary>
	/// Interaction logic for AutoTradingConditions.xaml
	/// </summary>
	public partial class AutoTradingConditions
	{
		public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
			"ViewModel", typeof(AutoTradeViewModel), typeof(AutoTradingConditions), new PropertyMetadata(default(AutoTradeViewModel)));

		public static readonly DependencyProperty AmountProperty =
			DependencyProperty.Register("Amount", typeof(double), typeof(AutoTradingConditions),
				new PropertyMetadata(default(double)));

		public static readonly DependencyProperty IntervalPayoutProperty =
			DependencyProperty.Register("IntervalPayout", typeof(IntervalPayout), typeof(AutoTradingConditions),
				new PropertyMetadata(default(IntervalPayout)));

		public AutoTradeViewModel ViewModel
		{
			get { return (AutoTradeViewModel)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}

		public double Amount
		{
			get { return (double)GetValue(AmountProperty); }
			set { SetValue(AmountProperty, value); }
		}

		public IntervalPayout IntervalPayout
		{
			get { return (IntervalPayout) GetValue(IntervalPayoutProperty); }
			set { SetValue(IntervalPayoutProperty, value); }
		}

		public AutoTradingConditions()
		{
			InitializeComponent();
			// This must follow InitializeComponent, which creates TypeControl. Enum.GetValues
			// lists the values in ascending order of their underlying numbers.
			TypeControl.ItemsSource = Enum.GetValues(typeof(AutoSelectionEnum));
		}
	}
}
