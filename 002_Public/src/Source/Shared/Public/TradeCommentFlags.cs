/*
 * Single letters in the flags word of trade and request comments, marking automatic trades and the
 * creating client.
 */
namespace Shared.Public
{
    internal static class TradeCommentFlags
    {
        public const char Automatic = 'a';
        public const char Webtrader = 'w';
        public const char MobileWebtrader = 'm';
        public const char IosWebtrader = 'i';
        public const char AndroidWebtrader = 'n';
        public const char HApp = 'h';
    }
}
