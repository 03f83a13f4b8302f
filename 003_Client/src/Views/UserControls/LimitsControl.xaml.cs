/*
 * Exposes an AutoTradeViewModelBase through a ViewModel dependency property so a parent view can
 * bind it. The constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using TradePlugin.Client.ViewModels;

namespace TradePlugin.Client.Views.UserControls
{
	/// <summary>
	/// Interaction logic for LimitsControl.xaml
	/// </summary>
	public partial class LimitsControl
	{
		public static readonly DependencyProperty ViewModelProperty =
			DependencyProperty.Register("ViewModel", typeof(AutoTradeViewModelBase), typeof(LimitsControl),
				new PropertyMetadata(default(AutoTradeViewModelBase)));

		public AutoTradeViewModelBase ViewModel
		{
			get { return (AutoTradeViewModelBase)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}

		public LimitsControl()
		{
			InitializeComponent();
		}
	}
}
