/*
 * A labelled combo box that remembers the last item the user selected. Whenever ItemsSource is
 * replaced, it restores that item or falls back to the first item. The inner combo box's
 * SelectionChanged records the remembered item, and an ItemsSource change runs ItemsSourceChanged
 * and then SelectSomething. The control disables itself when there is at most one item. On load,
 * its logger name gains the element's Name.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Client.GUI.Base.Extensions;
using NLog;

namespace TradePlugin.Client.Views.UserControls
{
	/// <summary>
	/// Interaction logic for ComboBoxPanel.xaml
	/// </summary>
	public partial class ComboBoxPanel
	{
		public static readonly DependencyProperty LabelProperty =
			DependencyProperty.Register("Label", typeof(string), typeof(ComboBoxPanel),
				new PropertyMetadata(default(string)));

		public static readonly DependencyProperty ItemsSourceProperty =
			DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ComboBoxPanel),
				new PropertyMetadata(default(IEnumerable)));

		public static readonly DependencyProperty SelectedItemProperty =
			DependencyProperty.Register("SelectedItem", typeof(object), typeof(ComboBoxPanel),
				new PropertyMetadata(default(object)));

		public static readonly DependencyProperty ComboBoxWidthProperty = DependencyProperty.Register(
			"ComboBoxWidth", typeof (int), typeof (ComboBoxPanel), new PropertyMetadata(default(int)));

		private Logger _logger = LogManager.GetLogger("ComboBoxPanel");

		private object _previousSelectedItem;

		public string Label
		{
			get { return (string) GetValue(LabelProperty); }
			set { SetValue(LabelProperty, value); }
		}

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable) GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public object SelectedItem
		{
			get { return GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		public int ComboBoxWidth
		{
			get { return (int) GetValue(ComboBoxWidthProperty); }
			set { SetValue(ComboBoxWidthProperty, value); }
		}

		public ComboBoxPanel()
		{
			InitializeComponent();
			// Set as a local value in the constructor, which replaces the metadata default of 0. A
			// width given in XAML is applied afterwards and wins.
			ComboBoxWidth = 120;
			// The metadata above registers no callback, so ItemsSourceChanged is attached here
			// instead.
			ItemsSourceProperty.AddValueChangedHandler(this, ItemsSourceChanged);

			ComboBox.SelectionChanged += ComboBoxOnSelectionChanged;
			this.Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
		{
			_logger = LogManager.GetLogger(_logger.Name + " " + this.Name);
		}

		private void ComboBoxOnSelectionChanged(object sender, SelectionChangedEventArgs args)
		{
			// Clearing the selection adds no items, so a replaced list leaves the remembered item
			// intact.
			if (args.AddedItems.Count > 0)
			{
				_previousSelectedItem = args.AddedItems[0];
			}
		}

		private void ItemsSourceChanged(object sender, EventArgs eventArgs)
		{
			if (ItemsSource == null)
			{
				return;
			}

			_logger.Debug("Items: " + String.Join(", ", ItemsSource.Cast<object>()));

			// Example: with a remembered item and a new list that contains it, that item is
			// reselected, and the combo box is enabled only if the list has two or more entries.
			SelectSomething();

			ComboBox.IsEnabled = ComboBox.Items.Count > 1;
		}

		private void SelectSomething()
		{
			if (_previousSelectedItem != null)
			{
				// Matching uses Equals, so a new list holding equal but distinct objects still
				// restores the selection when their type overrides Equals.
				var previousSelected =
					ComboBox.Items.Cast<object>().FirstOrDefault(x => _previousSelectedItem.Equals(x));
				if (previousSelected != null)
				{
					// Clearing first makes the reassignment a real change, so SelectionChanged
					// fires even if the combo box already holds that item.
					ComboBox.SelectedItem = null;
					ComboBox.SelectedItem = previousSelected;
				}
			}

			if (ComboBox.SelectedIndex == -1 && ComboBox.Items.Count > 0)
			{
				_logger.Debug("Selecting first item");
				// Deferred through the dispatcher so it runs after the current change handling. It
				// sets the panel's SelectedItem rather than the inner combo box's.
				Action action = () => SelectedItem = (ComboBox.Items.Cast<object>().First());
				Dispatcher.BeginInvoke(action);
			}
		}
	}
}
