/*
 * Code-behind that only loads the new order control's markup.
 */
namespace TradePlugin.Client.Views
{
	public partial class NewOrderControl
	{
		public NewOrderControl()
		{
			InitializeComponent();
		}
	}
}
