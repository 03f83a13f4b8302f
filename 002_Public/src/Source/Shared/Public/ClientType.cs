/*
 * Client kinds; ExpertAdvisor, value zero, is the default when unset.
 */
namespace Shared.Public
{
    public enum ClientType
    {
        ExpertAdvisor,
        Webtrader,
        MobileWebtrader,
        AndroidWebtrader,
        IosWebtrader,
        HApp,
    }
}
