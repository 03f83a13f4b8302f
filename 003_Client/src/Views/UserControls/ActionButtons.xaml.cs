/*
 * Declares bindable properties for a group of action buttons: trade action type, current price,
 * command and prefix. The XAML can forward these to its buttons. The code-behind itself only loads
 * the XAML, and no property registers a change callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Shared.Public;

namespace TradePlugin.Client.Views.UserControls
{
	/// <summary>
	/// Interaction logic for ActionButtons.xaml
	/// </summary>
	public partial class ActionButtons
	{
		public static readonly DependencyProperty TradeActionTypeProperty =
			DependencyProperty.Register("TradeActionType", typeof(TradeActionType), typeof(ActionButtons),
				new PropertyMetadata(default(TradeActionType)));

		public static readonly DependencyProperty CurrentPriceProperty =
			DependencyProperty.Register("CurrentPrice", typeof(decimal), typeof(ActionButtons),
				new PropertyMetadata(decimal.Zero));

		public static readonly DependencyProperty CommandProperty =
			DependencyProperty.Register("Command", typeof(ICommand), typeof(ActionButtons),
				new PropertyMetadata(default(ICommand)));

		public static readonly DependencyProperty PrefixProperty =
			DependencyProperty.Register("Prefix", typeof(string), typeof(ActionButtons),
				new PropertyMetadata(default(string)));

		public TradeActionType TradeActionType
		{
			get { return (TradeActionType) GetValue(TradeActionTypeProperty); }
			set { SetValue(TradeActionTypeProperty, value); }
		}

		public decimal CurrentPrice
		{
			get { return (decimal) GetValue(CurrentPriceProperty); }
			set { SetValue(CurrentPriceProperty, value); }
		}

		public ICommand Command
		{
			get { return (ICommand) GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public string Prefix
		{
			get { return (string) GetValue(PrefixProperty); }
			set { SetValue(PrefixProperty, value); }
		}

		public ActionButtons()
		{
			InitializeComponent();
		}
	}
}
