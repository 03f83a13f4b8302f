/*
 * Keeps a list of TradeViewModel objects in step with OrdersModel and QuotesModel. Each trades
 * update replaces the whole list with new view models, and open trades start with the quotes
 * model's current price. Each quote then pushes its bid into the open trades for that symbol.
 */
using System.Collections.Generic;
using System.Linq;
using Client.GUI.Base.Extensions;
using Client.GUI.Base.Models;
using TradePlugin.Client.Prism;
using TradePlugin.Proxy.Data;
using Shared.Public;

namespace TradePlugin.Client.ViewModels
{
    public sealed class OrdersViewModel : BindableBase
    {
        private readonly OrdersModel _model;
        private readonly QuotesModel _quotesModel;
        private List<TradeViewModel> _trades = new List<TradeViewModel>();

        public List<TradeViewModel> Trades
        {
            get => _trades;
            set => SetProperty(ref _trades, value);
        }

        public OrdersViewModel(OrdersModel model, QuotesModel quotesModel)
        {
            _model = model;
            _quotesModel = quotesModel;
            _model.TradesUpdated += TradesUpdated;
	        quotesModel.QuotesUpdated += QuotesUpdated;
            // Builds the first list from the trades the model already holds, so the list is filled
            // before any TradesUpdated event arrives.
            TradesUpdated(_model.Trades);
        }

	    private void QuotesUpdated(BoQuote boQuote)
	    {
		    // Only open trades (no CloseTime) with a matching symbol take the bid; closed trades
		    // keep their recorded close price.
		    foreach (var trade in Trades.Where(t => !t.Trade.CloseTime.HasValue && t.Trade.Symbol == boQuote.Symbol))
		    {
			    trade.SetCurrentPrice(boQuote.Bid);
		    }
	    }

	    private void TradesUpdated(Trade[] trades)
        {
            Trades = trades.Select(CreateTradeViewModel).ToList();
        }

        private TradeViewModel CreateTradeViewModel(Trade trade)
        {
	        // Each view model gets the model's current TimeOffset, which TradeViewModel adds to
	        // local time when it computes elapsed time.
	        var viewModel = new TradeViewModel(trade, _model.TimeOffset);
            if (!trade.CloseTime.HasValue)
                viewModel.SetCurrentPrice(_quotesModel.GetCurrentPrice(trade.Symbol));

	        return viewModel;
        }
    }
}
