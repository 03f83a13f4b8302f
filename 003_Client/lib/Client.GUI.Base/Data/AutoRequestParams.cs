/*
 * Parameters of an auto trading run. StopLoss and TakeProfit are balance levels, with TakeProfit 0
 * meaning none, and Type picks each next action.
 */
namespace Client.GUI.Base.Data
{
    public class AutoRequestParams
    {
        public double Profit { get; set; }

        public double InitialBalance { get; set; }

        public double TakeProfit { get; set; }

        public double StopLoss { get; set; }

        // Minutes; 0 means no limit.
        public int Time { get; set; }

        // 0 means no limit.
        public int NumberOfTrades { get; set; }

        public AutoSelectionEnum Type { get; set; }
    }
}
