/*
 * Drives the program's Unity container and configuration helpers against the TerminalServer that
 * ProgramContainer starts. It checks how ConfigReader picks the connection kind, how the BO, FX
 * and translation storages fill once the terminal answers and reload on ConnectionStartEvent, and
 * how IUpdateService compares the server's version with the running one. Each test builds its own
 * container, and CreateContainer restarts the terminal with the server name and version it is
 * given.
 */
using System;
using System.Linq;
using Client.Core;
using Client.Core.Prism;
using Client.GUI.Base.Communication;
using Client.GUI.Base.Storages;
using Microsoft.Practices.Prism.Events;
using Unity;
using Xunit;

namespace TradePlugin.Tests
{
    [Collection("CoreTest")]
    public class ClientCoreTests : ProgramContainer
    {
        /// <summary>
        /// Each case pairs an account server name and the Urls text with the expected answer; the
        /// CoreTest line is expected to give true even though its URL ends in signalr.
        /// </summary>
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
            var container = CreateContainer();
            // The terminal is stopped right after the container is built, so the storages can be
            // seen empty before any answer arrives.
            Terminal.Stop();
            var bo = container.Resolve<IBoConfigurationStorage>();
            var fx = container.Resolve<IFxConfigurationStorage>();
            var translations = container.Resolve<ISymbolsTranslationStorage>();
            Assert.Empty(bo.GetBoSymbols(false));
            var updates = 0;
            // The counter makes the reload on ConnectionStartEvent visible as a second raise.
            bo.ConfigurationUpdated += () => updates++;

            // With no data, StartTerminal serves again from the file that CreateContainer wrote.
            StartTerminal();

            Wait.For(() => updates == 1 && translations.SymbolsDictionary.Count > 0);
            Assert.Equal(new[] { "EURUSD", "GBPUSD" }, bo.GetBoSymbols(false).Select(s => s.Name));
            Assert.Equal("EURUSD", bo.GetBoSymbols(true).Single().Name);
            Assert.Equal(85, bo.GetBoSymbols(false).First().Intervals[1].PayoutInfo.WinPayout);
            Assert.Equal("Pound / US Dollar", translations.SymbolsDictionary["GBPUSD"]);
            Assert.Equal(new[] { "EURUSD", "GBPUSD" }, fx.GetFxSymbols().Select(s => s.Symbol));
            // Publishing the event, even with a null payload, is expected to load the storages
            // again.
            container.Resolve<IEventAggregator>().GetEvent<ConnectionStartEvent>().Publish(null);
            Wait.For(() => updates == 2);
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(0, false)]
        public void UpdateServiceReportsANewerServerVersion(int majorAhead, bool available)
        {
            var current = new UpdateService(null).CurrentVersion;
            var version = new Version(current.Major + majorAhead, current.Minor, current.Build, current.Revision);
            var service = CreateContainer(version: version.ToString()).Resolve<IUpdateService>();

            // UpdateVersion is filled from the server on another thread.
            Wait.For(() => service.UpdateVersion != null);
            Assert.Equal(version, service.UpdateVersion);
            Assert.Equal(available, service.CheckForUpdate());
        }

        [Fact]
        public void SignalrServerHasNoUpdates()
        {
            // With an account on a SignalrTest- server, CheckForUpdate throws
            // UpdateNotAvailableException instead of returning false.
            var service = CreateContainer("SignalrTest-Server1").Resolve<IUpdateService>();

            Assert.Throws<UpdateNotAvailableException>(() => service.CheckForUpdate());
        }
    }
}
