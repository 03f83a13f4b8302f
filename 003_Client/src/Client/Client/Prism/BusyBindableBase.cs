namespace TradePlugin.Client.Prism
{
    public abstract class BusyBindableBase : BindableBase
    {
        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }
    }
}
