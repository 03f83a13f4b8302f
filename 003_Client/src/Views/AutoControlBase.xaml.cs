/*
 * Code-behind that only loads the auto control's markup.
 */
namespace TradePlugin.Client.Views
{
	public partial class AutoControlBase
	{
		public AutoControlBase()
		{
			InitializeComponent();
		}
	}
}
