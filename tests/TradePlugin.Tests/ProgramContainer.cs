using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Client.Core.Communication;
using TradePlugin.Client.Extensions;
using TradePlugin.Client.ViewModels;
using TradePlugin.Proxy.Data;
using Unity;

namespace TradePlugin.Tests
{
    // The program's own container on the terminal stand-in. The stand-in serves at the test App.config's Urls entry
    // (CoreTest=http://127.0.0.1:28547/, so the classes using it share the "CoreTest" collection) with an account on
    // a CoreTest- server, so that the REST clients load from it. Only IProgressViewModel is replaced: Mono cannot
    // load the WPF one.
    public abstract class ProgramContainer : TerminalTests
    {
        /// <summary>
        /// The trailing slash is added to the address taken from the override for CoreTest-Server1.
        /// </summary>
        private static readonly string Url = new OverrideUrlsSource().GetBaseUrl("CoreTest-Server1") + "/";
        internal readonly Progress Progress = new Progress();

        protected ProgramContainer()
        {
            // Each container leaves a ProxyClient polling on the pool (it has no stop); 2 pool threads starve under that.
            ThreadPool.SetMinThreads(16, 16);
        }

        protected IUnityContainer CreateContainer(string server = "CoreTest-Server1", string version = "1.1.0.0")
        {
            var shipped = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "terminal.json"));
            StartTerminal(Url, shipped.Replace("Demo-Server1", server)
                .Replace("\"Version\": \"1.1.0.0\"", $"\"Version\": \"{version}\""));
            var container = UnityExtensions.CreateContainer(Url);
            // Registered after the program's own registrations so it replaces them.
            container.RegisterInstance<IProgressViewModel>(Progress);
            return container;
        }

        protected void StartTerminal()
        {
            // Starts again on the data last written by CreateContainer.
            StartTerminal(Url);
        }
    }

    // Confirms every request at once, as ProgressViewModel does with one-click trading on, and keeps the last answer.
    internal class Progress : IProgressViewModel
    {
        /// <summary>
        /// Written from callback threads and read through Wait.For. Each callback overwrites the
        /// previous one.
        /// </summary>
        public object Request;
        public BoRequestCallback Answer;

        /// <summary>
        /// Always confirms, so no request waits for a user.
        /// </summary>
        public Task<bool> Confirm(string requestLocalizedString) => Task.FromResult(true);

        public void ShowProgress(Guid requestGuid, string requestLocalizedString) { }

        public void Callback(BoRequest request, BoRequestCallback callback) => (Request, Answer) = (request, callback);

        public void Callback(FxRequest request, BoRequestCallback callback) => (Request, Answer) = (request, callback);
    }
}
