/*
 * Adds nothing to BindableBase; view models derive from it as a separate base.
 */
namespace TradePlugin.Client.Prism
{
    public abstract class BusyBindableBase : BindableBase
    {
    }
}
