/*
 * Per-symbol trading settings: amount limits and step, price digits, and the allowed action types.
 */
namespace Shared.Public
{
    public class ClientSymbolConfiguration
    {
        /// <summary>
        /// These defaults hold until a caller sets the amounts. Name, Security and ActionTypes
        /// start null.
        /// </summary>
        public ClientSymbolConfiguration()
        {
            AmountMin = 0.01m;
            AmountMax = 21474836.47m;
            AmountStep = 0.01m;
        }

        public string Name { get; set; }

        public string Security { get; set; }

        public decimal AmountMin { get; set; }

        public decimal AmountMax { get; set; }

        public decimal AmountStep { get; set; }

        public int Digits { get; set; }

        public TradeActionType[] ActionTypes { get; set; }

        public override string ToString()
        {
            return string.Format("{0} ({1})", Name, string.Join(", ", ActionTypes));
        }
    }
}
