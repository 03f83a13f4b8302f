/*
 * Reads and writes the comment attached to a trade request: action type, interval, payout and an
 * optional flags word. ToString writes these with the invariant culture. Parse splits on spaces
 * and drops empty pieces, so the two round-trip even when no flags are set. Flag letters come from
 * TradeCommentFlags, which TradeComment also uses.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Shared.Public
{
	public class TradeRequestComment
    {
        public TradeActionType ActionType { get; set; }

        public int Interval { get; set; }      
      
        public decimal Payout { get; set; }

        public bool IsAutomatic { get; set; }
        
        public ClientType CreatedBy { get; set; }

        public override string ToString()
        {
            // GetFlagsStr always starts with a space, so with no flags the text ends in a space,
            // as in "UpDown 60 85 ". Parse later drops the empty piece. With automatic Webtrader
            // flags the text becomes "UpDown 60 85 aw".
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}{3}", ActionType, Interval, Payout,
                GetFlagsStr());
        }

        private string GetFlagsStr()
        {
            // The flags word holds at most two letters: the automatic letter first, then one
            // creator letter.
            var sb = new System.Text.StringBuilder(" ", 3); // capacity to prevent extra allocations

            if (IsAutomatic)
            {
                sb.Append(TradeCommentFlags.Automatic);
            }

            // ExpertAdvisor and any unlisted value add no letter.
            switch(CreatedBy)
            {
                case ClientType.Webtrader:
                    sb.Append(TradeCommentFlags.Webtrader);
                    break;
                case ClientType.MobileWebtrader:
                    sb.Append(TradeCommentFlags.MobileWebtrader);
                    break;
                case ClientType.AndroidWebtrader:
                    sb.Append(TradeCommentFlags.AndroidWebtrader);
                    break;
                case ClientType.IosWebtrader:
                    sb.Append(TradeCommentFlags.IosWebtrader);
                    break;
                case ClientType.HApp:
                    sb.Append(TradeCommentFlags.HApp);
                    break;
            }

            return sb.ToString();
        }

        public static TradeRequestComment Parse(string comment)
        {
            // Null is treated as empty, which then fails the three-part check with
            // ArgumentException.
            comment = comment ?? "";

            // Runs of spaces and trailing spaces are tolerated because blank pieces are removed.
            var parts = comment.Split(' ').Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();
            if (parts.Length < 3)
            {
                throw new ArgumentException("Invalid comment");
            }

            TradeActionType actionType;
            if (!Enum.TryParse(parts[0], out actionType))
            {
                throw new ArgumentException("Cannot parse BinaryAction from comment");
            }

            int interval;
            // The interval is parsed with the current culture, unlike the payout below.
            if (!int.TryParse(parts[1], out interval))
            {
                throw new ArgumentException("Cannot parse interval");
            }

            decimal payout;
            // NumberStyles.Any accepts signs, thousands separators, currency symbols and
            // exponents.
            if (!decimal.TryParse(parts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out payout))
            {
                throw new ArgumentException("Cannot parse payout value");
            }

            var result = new TradeRequestComment
            {
                ActionType = actionType,
                Interval = interval,
                Payout = payout,
            };
            // Same flag rules as TradeComment.Parse. Missing flags leave ExpertAdvisor, and
            // creator letters are tried in the order w, m, n, i, h, with words after the fourth
            // ignored.
            if (parts.Length > 3)
            {
                var flags = parts[3];
                result.IsAutomatic = flags.Contains(TradeCommentFlags.Automatic);
                if (flags.Contains(TradeCommentFlags.Webtrader))
                {
                    result.CreatedBy = ClientType.Webtrader;
                }
                else if (flags.Contains(TradeCommentFlags.MobileWebtrader))
                {
                     result.CreatedBy = ClientType.MobileWebtrader;
                }
                else if (flags.Contains(TradeCommentFlags.AndroidWebtrader))
                {
                     result.CreatedBy = ClientType.AndroidWebtrader;
                }
                else if (flags.Contains(TradeCommentFlags.IosWebtrader))
                {
                     result.CreatedBy = ClientType.IosWebtrader;
                }
                else if (flags.Contains(TradeCommentFlags.HApp))
                {
                    result.CreatedBy = ClientType.HApp;
                }
                else
                {
                    result.CreatedBy = ClientType.ExpertAdvisor;
                }
            }
            
            return result;
        }
    }
}
