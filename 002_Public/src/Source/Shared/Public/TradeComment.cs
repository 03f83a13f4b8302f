/*
 * Reads and writes the text comment stored with a trade: action, payout percent, expiration and an
 * optional flags word, separated by spaces. ToString builds this text and Parse reads it back.
 * Flag letters from TradeCommentFlags mark automatic trades and the creating client. The implicit
 * string conversion lets a TradeComment be used wherever a string is expected.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Shared.Public
{
    public class TradeComment
    {
        /// <summary>
        /// Uses a two-digit year and carries no time zone. Both writing and parsing use this
        /// format, and ParseExact rejects text in any other layout.
        /// </summary>
        public const string DateTimeFormat = "yy.MM.dd-HH:mm:ss";

        public DateTime Expiration { get; set; }

        public TradeAction Action { get; set; }

        public decimal Payout { get; set; }

        public bool IsAutomatic { get; set; }

        public ClientType CreatedBy { get; set; }

        public override string ToString()
        {
// ReSharper disable LocalizableElement
            return string.Format("{0} {1:0}% {2} {3}{4}",
                Action,
                Payout,
                Expiration.ToString(DateTimeFormat, CultureInfo.InvariantCulture),
                IsAutomatic ? TradeCommentFlags.Automatic.ToString() : null,
                GetCreatorPostfix()
            ).Trim();
// ReSharper restore LocalizableElement
        }

        /// <summary>
        /// ExpertAdvisor and any unlisted value yield null, so no creator letter is written.
        /// </summary>
        private string GetCreatorPostfix()
        {
            switch(CreatedBy)
            {
                case ClientType.Webtrader:
                    return TradeCommentFlags.Webtrader.ToString();
                case ClientType.MobileWebtrader:
                    return TradeCommentFlags.MobileWebtrader.ToString();
                case ClientType.AndroidWebtrader:
                    return TradeCommentFlags.AndroidWebtrader.ToString();
                case ClientType.IosWebtrader:
                    return TradeCommentFlags.IosWebtrader.ToString();
                case ClientType.HApp:
                    return TradeCommentFlags.HApp.ToString();
                default:
                    return null;
            }
        }

        public static TradeComment Parse(string str)
        {
            if (str == null)
            {
                throw new ArgumentNullException("str");
            }

            // Empty pieces are kept, so fields must be separated by single spaces. Words after the
            // fourth are ignored.
            var parts = str.Split(' ');
            if (parts.Length < 3)
            {
                throw new ArgumentException("Invalid comment");
            }

            var action = ParseEnum<TradeAction>(parts[0]);
            // The percent sign is optional, and the number is parsed with the current culture.
            var payout = decimal.Parse(parts[1].TrimEnd('%'));
            var expiration = DateTime.ParseExact(parts[2], DateTimeFormat, CultureInfo.InvariantCulture);

            var result = new TradeComment
            {
                Action = action,
                Payout = payout,
                // Expiration without timezone info
                Expiration = DateTime.SpecifyKind(expiration, DateTimeKind.Unspecified),
            };
            
            // With only three parts, CreatedBy stays ExpertAdvisor and IsAutomatic stays false.
            // When several creator letters appear, the first match in the order w, m, n, i, h
            // wins.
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

        public static implicit operator string(TradeComment comment)
        {
            // A null comment converts to null instead of throwing.
            return comment == null ? null : comment.ToString();
        }

        private static TEnum ParseEnum<TEnum>(string str) where TEnum : struct
        {
            TEnum val;
            // This Enum.TryParse overload is case-sensitive and also accepts numeric text.
            if (Enum.TryParse(str, out val))
            {
                return val;
            }

            throw new ArgumentException(string.Format("Invalid {0} ({1})", typeof(TEnum).Name, str));
        }
    }
}
