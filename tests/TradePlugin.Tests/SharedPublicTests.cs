/*
 * Checks the Shared.Public helpers: TradeComment and TradeRequestComment round trips and their
 * parse errors, how GetResult settles each action, the mapping between actions and action types,
 * and TimeSpan.ToStringExt.
 */
using System;
using System.Globalization;
using System.Threading;
using Shared.Public;
using Xunit;

namespace TradePlugin.Tests
{
    public class TradeCommentTests
    {
        [Theory]
        [InlineData(false, ClientType.ExpertAdvisor)]
        [InlineData(true, ClientType.ExpertAdvisor)]
        [InlineData(true, ClientType.Webtrader)]
        [InlineData(false, ClientType.MobileWebtrader)]
        [InlineData(false, ClientType.AndroidWebtrader)]
        [InlineData(true, ClientType.IosWebtrader)]
        [InlineData(false, ClientType.HApp)]
        public void TradeCommentIsReadBack(bool isAutomatic, ClientType createdBy)
        {
            var expiration = new DateTime(2026, 12, 11, 8, 30, 15);
            // TradeComment converts to string implicitly here, and that text is what Parse reads
            // back.
            string text = new TradeComment { Action = TradeAction.Small, Payout = 85, Expiration = expiration, IsAutomatic = isAutomatic, CreatedBy = createdBy };

            var read = TradeComment.Parse(text);

            Assert.Equal(TradeAction.Small, read.Action);
            Assert.Equal(85m, read.Payout);
            Assert.Equal(expiration, read.Expiration);
            Assert.Equal(isAutomatic, read.IsAutomatic);
            Assert.Equal(createdBy, read.CreatedBy);
        }

        [Fact]
        public void TradeCommentIsReadBackWhereTheTimeSeparatorIsNotAColon()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // fi-FI uses a period as its time separator, so the comment's time format must not
            // depend on the current culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("fi-FI");
            try
            {
                var expiration = new DateTime(2026, 12, 11, 8, 30, 15);
                string text = new TradeComment { Action = TradeAction.Up, Payout = 80, Expiration = expiration };

                Assert.Equal(expiration, TradeComment.Parse(text).Expiration);
            }
            finally
            {
                // The culture is restored in finally, so later tests on this thread keep the
                // original culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TradeCommentErrors()
        {
            // null gives ArgumentNullException, a missing time or unknown action gives
            // ArgumentException, and a payout that is not a number gives FormatException.
            Assert.Throws<ArgumentNullException>(() => TradeComment.Parse(null));
            Assert.Throws<ArgumentException>(() => TradeComment.Parse("Up 80%"));
            Assert.Throws<ArgumentException>(() => TradeComment.Parse("Sideways 80% 26.12.11-08:30:15"));
            Assert.Throws<FormatException>(() => TradeComment.Parse("Up x% 26.12.11-08:30:15"));
        }

        [Theory]
        [InlineData(false, ClientType.ExpertAdvisor)]
        [InlineData(true, ClientType.Webtrader)]
        [InlineData(true, ClientType.MobileWebtrader)]
        [InlineData(false, ClientType.AndroidWebtrader)]
        [InlineData(false, ClientType.IosWebtrader)]
        [InlineData(true, ClientType.HApp)]
        public void TradeRequestCommentIsReadBack(bool isAutomatic, ClientType createdBy)
        {
            // Unlike TradeComment, this comment is turned into text with an explicit ToString.
            var text = new TradeRequestComment { ActionType = TradeActionType.OddEven, Interval = 300, Payout = 72.5m, IsAutomatic = isAutomatic, CreatedBy = createdBy }.ToString();

            var read = TradeRequestComment.Parse(text);

            Assert.Equal(TradeActionType.OddEven, read.ActionType);
            Assert.Equal(300, read.Interval);
            Assert.Equal(72.5m, read.Payout);
            Assert.Equal(isAutomatic, read.IsAutomatic);
            Assert.Equal(createdBy, read.CreatedBy);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("UpDown 60")]
        [InlineData("Sideways 60 80")]
        [InlineData("UpDown sixty 80")]
        [InlineData("UpDown 60 much")]
        public void TradeRequestCommentErrors(string text)
        {
            // Assert.Throws wants the exact type, so here null throws ArgumentException itself,
            // unlike TradeComment.Parse.
            Assert.Throws<ArgumentException>(() => TradeRequestComment.Parse(text));
        }
    }

    public class TradeRulesTests
    {
        /// <summary>
        /// Up and Down compare open and close, and an equal price is a draw; Odd, Even, Big and
        /// Small ignore the open (0) and look at the close's last digit at 5 digits: 1.12343 ends
        /// in 3 (odd), 1.1234 is 1.12340 (even), 5 counts as big and 4 as small.
        /// </summary>
        [Theory]
        [InlineData(TradeAction.Up, 1.1, 1.2, TradeResult.Win)]
        [InlineData(TradeAction.Up, 1.2, 1.1, TradeResult.Loss)]
        [InlineData(TradeAction.Down, 1.2, 1.1, TradeResult.Win)]
        [InlineData(TradeAction.Down, 1.1, 1.2, TradeResult.Loss)]
        [InlineData(TradeAction.Up, 1.1, 1.1, TradeResult.Draw)]
        [InlineData(TradeAction.Down, 1.1, 1.1, TradeResult.Draw)]
        [InlineData(TradeAction.Odd, 0, 1.12343, TradeResult.Win)]
        [InlineData(TradeAction.Even, 0, 1.12343, TradeResult.Loss)]
        [InlineData(TradeAction.Even, 0, 1.1234, TradeResult.Win)]
        [InlineData(TradeAction.Big, 0, 1.12345, TradeResult.Win)]
        [InlineData(TradeAction.Small, 0, 1.12345, TradeResult.Loss)]
        [InlineData(TradeAction.Small, 0, 1.12344, TradeResult.Win)]
        public void GetResult(TradeAction action, double open, double close, TradeResult expected)
        {
            Assert.Equal(expected, action.GetResult(open, close, 5));
        }

        [Fact]
        public void DigitsDecideOddEvenAndBigSmall()
        {
            // At 4 digits, 1.12343 ends in 4, so Even wins; at 3 digits, 1.12346 ends in 3, so
            // Small wins.
            Assert.Equal(TradeResult.Win, TradeAction.Even.GetResult(0, 1.12343, 4));
            Assert.Equal(TradeResult.Win, TradeAction.Small.GetResult(0, 1.12346, 3));
        }

        [Fact]
        public void ActionsAndTypes()
        {
            // Each type's two actions map back to that same type.
            foreach (TradeActionType type in Enum.GetValues(typeof(TradeActionType)))
            {
                var actions = type.GetActions();
                Assert.Equal(type, actions.Item1.ToActionType());
                Assert.Equal(type, actions.Item2.ToActionType());
            }
            Assert.Equal(Tuple.Create(TradeAction.Big, TradeAction.Small), TradeActionType.BigSmall.GetActions());
            // Values outside the enums throw ArgumentOutOfRangeException both ways.
            Assert.Throws<ArgumentOutOfRangeException>(() => ((TradeAction)42).ToActionType());
            Assert.Throws<ArgumentOutOfRangeException>(() => ((TradeActionType)42).GetActions());
        }

        [Fact]
        public void ToStringExt()
        {
            // Zero prints as "0s", and otherwise only the non-zero units appear, from days down to
            // seconds.
            Assert.Equal("0s", TimeSpan.Zero.ToStringExt());
            Assert.Equal("5m", TimeSpan.FromMinutes(5).ToStringExt());
            Assert.Equal("1d 2h 3m 4s", new TimeSpan(1, 2, 3, 4).ToStringExt());
        }
    }
}
