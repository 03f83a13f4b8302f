/*
 * Shows one action of a TradeActionType pair on an inner Button. IsFirst picks Item1 or Item2 of
 * GetActions(). RefreshView writes the localized label, the optional prefix, the command parameter
 * and the colours. RefreshView runs on Loaded and whenever TradeActionType changes; a later change
 * to Prefix or IsFirst alone does not redraw the button.
 */
using System.Windows.Media;
using Client.GUI.Base.Extensions;
using Shared.Public;

namespace TradePlugin.Client.Views.UserControls
{
	/// <summary>
	/// Interaction logic for ActionButton.xaml
	/// </summary>
	public partial class ActionButton
	{
		public static readonly System.Windows.DependencyProperty PrefixProperty =
			System.Windows.DependencyProperty.Register("Prefix", typeof(string), typeof(ActionButton),
			                                        new System.Windows.PropertyMetadata(default(string)));

		/// <summary>
		/// Returns a fixed LightBlue brush, independent of IsFirst.
		/// </summary>
		public Brush BackgroundBrush
		{
			get { return Brushes.LightBlue; }
		}

		public string Prefix
		{
			get { return (string)GetValue(PrefixProperty); }
			set {SetValue(PrefixProperty, value);}
		}

		public static readonly System.Windows.DependencyProperty TradeActionTypeProperty =
			System.Windows.DependencyProperty.Register("TradeActionType", typeof(TradeActionType), typeof(ActionButton),
				new System.Windows.PropertyMetadata(default(TradeActionType), OnTradeActionTypeChanged));

		public static readonly System.Windows.DependencyProperty IsFirstProperty =
			System.Windows.DependencyProperty.Register("IsFirst", typeof(bool), typeof(ActionButton),
				new System.Windows.PropertyMetadata(default(bool)));

		public static readonly System.Windows.DependencyProperty CommandProperty =
			System.Windows.DependencyProperty.Register("Command", typeof(System.Windows.Input.ICommand), typeof(ActionButton),
				new System.Windows.PropertyMetadata(default(System.Windows.Input.ICommand)));

		private static void OnTradeActionTypeChanged(System.Windows.DependencyObject dependencyObject,
		                                             System.Windows.DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			((ActionButton) dependencyObject).RefreshView();
		}

		public TradeActionType TradeActionType
		{
			get { return (TradeActionType) GetValue(TradeActionTypeProperty); }
			set { SetValue(TradeActionTypeProperty, value); }
		}

		public bool IsFirst
		{
			get { return (bool) GetValue(IsFirstProperty); }
			set { SetValue(IsFirstProperty, value); }
		}

		public System.Windows.Input.ICommand Command
		{
			get { return (System.Windows.Input.ICommand) GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public TradeAction TradeAction
		{
			get
			{
				var actions = TradeActionType.GetActions();
				// IsFirst true takes Item1 of the pair, and false takes Item2.
				return IsFirst ? actions.Item1 : actions.Item2;
			}
		}


		public ActionButton()
		{
			InitializeComponent();
			Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, System.Windows.RoutedEventArgs routedEventArgs)
		{
			RefreshView();
		}

		private void RefreshView()
		{
			TradeAction tradeAction = TradeAction;
			// A prefix "P" yields "P " followed by the action name. A null prefix adds nothing,
			// because concatenating null gives an empty string.
			string prefix = Prefix != null ? Prefix + " " : null;
			Button.Content = prefix + tradeAction.ToStringLocalized();
			// The action is passed as CommandParameter, so the bound command learns which action
			// was clicked.
			Button.CommandParameter = tradeAction;

			// The first action gets blue colours and the second gets pink and red, overriding the
			// template's look.
			if (IsFirst)
			{
				Button.Background = Brushes.LightBlue;
				Button.BorderBrush = Brushes.Blue;
			}
			else
			{
				Button.Background = Brushes.LightPink;
				Button.BorderBrush = Brushes.Red;
			}
		}

	
	}
}
