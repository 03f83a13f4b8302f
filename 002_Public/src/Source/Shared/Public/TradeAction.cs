/*
 * Trade actions; Ask and Bid have no TradeActionType mapping in Extensions.
 */
namespace Shared.Public
{
    public enum TradeAction
    {
        Up,
        Down,
        Odd,
        Even,
        Big,
        Small,
        Ask,
        Bid,
    }
}
