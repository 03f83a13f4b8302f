/*
 * Pairs of opposite actions, expanded to TradeAction pairs by GetActions.
 */
namespace Shared.Public
{
    public enum TradeActionType
    {
        UpDown,
        OddEven,
        BigSmall,
    }
}
