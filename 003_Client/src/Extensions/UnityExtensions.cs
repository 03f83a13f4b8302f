/*
 * Builds the client's Unity container. It first registers the proxy client types and resolves a
 * ProxyServiceFactory, which it uses to ask the proxy service at the given url for client info.
 * The account's server in that info then picks either REST or SignalR implementations for the
 * connection and configuration clients. Most other services, models, view models and windows are
 * registered with a container-controlled lifetime, so each resolves to one instance per container.
 * The fetched proxy service, client info and account info are added last as ready-made instances.
 */
using System;
using Client.Core;
using Client.Core.Communication;
using Client.Core.REST;
using Client.Core.SignalR;
using Client.GUI.Base.Communication;
using Client.GUI.Base.Communication.Rest;
using Client.GUI.Base.Communication.SignalR;
using Client.GUI.Base.Extensions;
using Client.GUI.Base.Hooking;
using Client.GUI.Base.Models;
using Client.GUI.Base.Storages;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Events;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using TradePlugin.Client.ViewModels;
using TradePlugin.Client.Views;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;
using Shared.Public;
using AccountInfo = TradePlugin.Proxy.Data.AccountInfo;

namespace TradePlugin.Client.Extensions
{
    static class UnityExtensions
    {
        public static IUnityContainer CreateContainer(string url)
        {
            var container = new UnityContainer();
            // A factory rather than one shared manager, so each registration gets its own
            // ContainerControlledLifetimeManager object.
            Func<ITypeLifetimeManager> lifeTime = () => new ContainerControlledLifetimeManager();

            container.RegisterType<ProxyClient>(lifeTime());
            container.RegisterType<IProxyClient, ProxyClient>(lifeTime());
            container.RegisterType<IProxyClientExt, ProxyClient>(lifeTime());
            container.RegisterType<ProxyServiceFactory>(lifeTime());
		    // Resolving during registration calls the proxy service before the container is
		    // returned, and any exception from these calls propagates out of CreateContainer.
		    var factory = container.Resolve<ProxyServiceFactory>();
            var proxyService = factory.CreateService(url);
            var clientInfo = proxyService.GetClientInfo();

            // The transport is chosen from the account's server and the Urls resource. Only the
            // HTTP branch registers an IConfigurationClient<UpdateInfo>; this method registers
            // none on the SignalR path.
            if (ConfigReader.IsHttpConnection(clientInfo.AccountInfo.Server, Properties.Resources.Urls))
            {
                container.RegisterType<IClientConnection, RestClientConnection>(lifeTime());
                container.RegisterType<IConfigurationClient<ClientTranslationConfiguration>, TranslationRestClient>(lifeTime());
                container.RegisterType<IConfigurationClient<ClientConfiguration>, BoRestClient>(lifeTime());
                container.RegisterType<IConfigurationClient<UpdateInfo>, UpdateRestClient>(lifeTime());
            }    
            else
            {
                container.RegisterType<IClientConnection, SignalRClientConnection>(lifeTime());
                container.RegisterType<IConfigurationClient<ClientTranslationConfiguration>, TranslationSignalrClient>(lifeTime());
                container.RegisterType<IConfigurationClient<ClientConfiguration>, BoSignalrClient>(lifeTime());
            }

            container.RegisterType<IUrlFactory, UrlFactory>(lifeTime());
            container.RegisterType<OverrideUrlsSource>(lifeTime());
            container.RegisterType<IApiStatusCheckUrlBuilder, ApiStatusCheckUrlBuilder>(lifeTime());
            // The Urls resource is passed explicitly as UrlConfigProvider's constructor argument,
            // the same resource used for the transport check above.
            container.RegisterType<UrlConfigProvider>(lifeTime(), new InjectionConstructor(Properties.Resources.Urls));
            container.RegisterType<IBoConfigurationStorage, BoConfigurationStorage>(lifeTime());
            container.RegisterType<ISymbolsTranslationStorage, SymbolsTranslationStorage>(lifeTime());
            container.RegisterType<IFxConfigurationStorage, FxConfigurationStorage>(lifeTime());
            container.RegisterType<ISymbolSpy, SymbolSpy>(lifeTime());
            container.RegisterType<OrdersModel>(lifeTime());
            container.RegisterType<QuotesModel>(lifeTime());
            container.RegisterType<ForegroundTracker>(lifeTime());
            container.RegisterType<ServerTimeModel>(lifeTime());
            container.RegisterType<ISettingsModel, SettingsModel>(lifeTime());
            // No lifetime manager is given here, so Unity builds a new SettingsViewModel on every
            // resolve.
            container.RegisterType<ISettingsViewModel, SettingsViewModel>();
            container.RegisterType<IProgressViewModel, ProgressViewModel>(lifeTime());
            container.RegisterType<MainWindowViewModel>(lifeTime());
            container.RegisterType<IMainWindowViewModel, MainWindowViewModel>(lifeTime());
            // Also has no lifetime manager, so each resolve yields a new ActionViewModel.
            container.RegisterType<IActionViewModel, ActionViewModel>();
            container.RegisterType<AutoTradeViewModelBase, AutoTradeViewModel>(lifeTime());
            container.RegisterType<IAutoTradeModelBase, AutoTradeModelBase>(lifeTime());
            container.RegisterType<IDialogCoordinator, DialogCoordinator>(lifeTime());
            container.RegisterType<IUpdateService, UpdateService>(lifeTime());
            container.RegisterType<IUpdateViewModel, UpdateViewModel>(lifeTime());
            container.RegisterType<IRequoteDialogViewModel, RequoteDialogViewModel>(lifeTime());
            container.RegisterType<IEventAggregator, EventAggregator>(lifeTime());
            container.RegisterType<RequoteDialog>(lifeTime());
            container.RegisterType<MainWindow>(lifeTime());
            // Registered as instances, so constructors asking for the proxy service, client info
            // or AccountInfo receive these already-fetched objects.
            container.RegisterInstance(proxyService);
            container.RegisterInstance(clientInfo);
            container.RegisterInstance(clientInfo.AccountInfo);
            return container;
        }
    }
}
