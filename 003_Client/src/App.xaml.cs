using System.Windows;
using TradePlugin.Client.Extensions;
using TradePlugin.Client.Views;
using Unity;

namespace TradePlugin.Client
{
	public partial class App
	{
		public static IUnityContainer Container { get; private set; }

		// The first argument is the proxy URL of the terminal plug-in.
		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);
			Container = UnityExtensions.CreateContainer(e.Args[0]);
			Container.Resolve<MainWindow>().Show();
		}
	}
}
