/*
 * Code-behind that only loads the midline trading control's markup.
 */
namespace TradePlugin.Client.Views
{
	public partial class MidlineTradingControl
	{
		public MidlineTradingControl()
		{
			InitializeComponent();
		}
	}
}
