/*
 * Trade outcome returned by the GetResult methods in Extensions.
 */
namespace Shared.Public
{
    public enum TradeResult
    {
        Win,
        Draw,
        Loss,
    }
}
