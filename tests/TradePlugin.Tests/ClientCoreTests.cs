using System;
using System.IO;
using System.Linq;
using System.Threading;
using Client.Core;
using Client.Core.Communication;
using Client.Core.Prism;
using Client.Core.REST;
using Client.GUI.Base.Communication;
using Client.GUI.Base.Communication.Rest;
using Client.GUI.Base.Storages;
using Microsoft.Practices.Prism.Events;
using Shared.Public;
using Terminal;
using TradePlugin.Proxy.Data;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using Xunit;

namespace TradePlugin.Tests
{
    public class ClientCoreTests : IDisposable
    {
        // The override comes from the test assembly's App.config (TradePlugin.Tests.dll.config): under Mono
        // ConfigurationManager keeps the first settings it read, so a test cannot change them.
        private static readonly string Url = new OverrideUrlsSource().GetBaseUrl("CoreTest-Server1") + "/";
        private static readonly string ShippedData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "terminal.json");
        private readonly string _dataFile = Path.GetTempFileName();
        private TerminalServer _terminal;

        public void Dispose()
        {
            _terminal?.Stop();
            File.Delete(_dataFile);
        }

        private void StartTerminal(string dataFile)
        {
            _terminal = new TerminalServer(Url, dataFile);
            _terminal.Start();
        }

        // The REST branch of UnityExtensions.
        private static UnityContainer Container(bool updates = true)
        {
            var container = new UnityContainer();
            Func<ITypeLifetimeManager> single = () => new ContainerControlledLifetimeManager();
            container.RegisterType<IClientConnection, RestClientConnection>(single());
            container.RegisterType<IConfigurationClient<ClientTranslationConfiguration>, TranslationRestClient>(single());
            container.RegisterType<IConfigurationClient<ClientConfiguration>, BoRestClient>(single());
            if (updates)
                container.RegisterType<IConfigurationClient<UpdateInfo>, UpdateRestClient>(single());
            container.RegisterType<IUrlFactory, UrlFactory>(single());
            container.RegisterType<OverrideUrlsSource>(single());
            container.RegisterType<IApiStatusCheckUrlBuilder, ApiStatusCheckUrlBuilder>(single());
            container.RegisterType<UrlConfigProvider>(single(), new InjectionConstructor("CoreTest=http://127.0.0.1:1/signalr"));
            container.RegisterType<IEventAggregator, EventAggregator>(single());
            container.RegisterType<IUpdateService, UpdateService>(single());
            var clientInfo = new ClientInfo { AccountInfo = new AccountInfo { Server = "CoreTest-Server1" } };
            container.RegisterInstance(clientInfo);
            container.RegisterInstance(clientInfo.AccountInfo);
            return container;
        }

        private static void WaitFor(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        [Theory]
        [InlineData("CoreTest-Server1", "CoreTest=http://bo.example/signalr", true)]
        [InlineData("Real-Server2", "Demo=http://bo.example/api\nReal=http://bo.example/signalr", false)]
        public void OverrideWinsAndSignalrUrlChoosesSignalR(string server, string urls, bool isHttp)
        {
            Assert.Equal(isHttp, ConfigReader.IsHttpConnection(server, urls));
        }

        [Fact]
        public void RestClientsLoadIntoTheStoragesOnceTheServerAnswersAndReloadOnConnectionStart()
        {
            var container = Container();
            var bo = container.Resolve<BoConfigurationStorage>();
            var fx = container.Resolve<FxConfigurationStorage>();
            var translations = container.Resolve<SymbolsTranslationStorage>();
            Assert.Empty(bo.GetBoSymbols(false));
            var updates = 0;
            bo.ConfigurationUpdated += () => updates++;

            StartTerminal(ShippedData);

            WaitFor(() => updates == 1 && translations.SymbolsDictionary.Count > 0);
            Assert.Equal(new[] { "EURUSD", "GBPUSD" }, bo.GetBoSymbols(false).Select(s => s.Name));
            Assert.Equal("EURUSD", bo.GetBoSymbols(true).Single().Name);
            Assert.Equal(85, bo.GetBoSymbols(false).First().Intervals[1].PayoutInfo.WinPayout);
            Assert.Equal("Pound / US Dollar", translations.SymbolsDictionary["GBPUSD"]);
            Assert.Equal("EURUSD", fx.GetFxSymbols().Single().Symbol);
            container.Resolve<IEventAggregator>().GetEvent<ConnectionStartEvent>().Publish(null);
            WaitFor(() => updates == 2);
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(0, false)]
        public void UpdateServiceReportsANewerServerVersion(int majorAhead, bool available)
        {
            var service = Container().Resolve<IUpdateService>();
            var current = service.CurrentVersion;
            var version = new Version(current.Major + majorAhead, current.Minor, current.Build, current.Revision);
            File.WriteAllText(_dataFile, File.ReadAllText(ShippedData).Replace("\"Version\": \"1.1.0.0\"", $"\"Version\": \"{version}\""));
            StartTerminal(_dataFile);

            WaitFor(() => service.UpdateVersion != null);
            Assert.Equal(version, service.UpdateVersion);
            Assert.Equal(available, service.CheckForUpdate());
        }

        [Fact]
        public void UpdateServiceWithoutAnUpdateClientThrows()
        {
            var service = Container(updates: false).Resolve<IUpdateService>();

            Assert.Throws<UpdateNotAvailableException>(() => service.CheckForUpdate());
        }
    }
}
