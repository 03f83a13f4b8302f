/*
 * Three percentages for a trade, as the ToString labels show: paid on a win, refunded on a draw,
 * and refunded on a loss.
 */
namespace Shared.Public
{
    public struct PayoutInfo
    {
        public decimal WinPayout { get; set; }

        public decimal DrawRefund { get; set; }

        public decimal LossRefund { get; set; }

        public override string ToString()
        {
// ReSharper disable LocalizableElement
            return string.Format("Payout(Win {0}%, DrawRefund {1}%, LossRefund {2}%)", WinPayout, DrawRefund, LossRefund);
// ReSharper restore LocalizableElement
        }
    }
}
