/*
 * Round trip for the shared comment formats, run from the command line. It reads an action,
 * payout, interval, two prices and a digit count from six arguments. It then writes a request
 * comment and a trade comment, parses each back, prints both forms and prints the action's result
 * for the two prices.
 */
using System;
using System.Globalization;
using Shared.Public;

// Usage: Shared.Public.Example.exe ACTION PAYOUT INTERVAL_SECONDS OPEN CLOSE DIGITS
// e.g. Shared.Public.Example.exe Up 80 60 1.10000 1.10050 5
internal static class Program
{
    private static void Main(string[] args)
    {
        // Enum.Parse matches the name case-sensitively and throws on an unknown name; a missing
        // argument throws IndexOutOfRangeException.
        var action = (TradeAction)Enum.Parse(typeof(TradeAction), args[0]);
        var payout = decimal.Parse(args[1], CultureInfo.InvariantCulture);
        var interval = int.Parse(args[2]);
        var open = double.Parse(args[3], CultureInfo.InvariantCulture);
        var close = double.Parse(args[4], CultureInfo.InvariantCulture);
        var digits = int.Parse(args[5]);

        string request = new TradeRequestComment { ActionType = action.ToActionType(), Interval = interval, Payout = payout }.ToString();
        var requestRead = TradeRequestComment.Parse(request);
        Console.WriteLine("Request comment: {0} -> {1}, {2}s, {3}", request, requestRead.ActionType, requestRead.Interval, requestRead.Payout);

        string comment = new TradeComment { Action = action, Payout = payout, Expiration = DateTime.Now.AddSeconds(interval), IsAutomatic = true };
        var commentRead = TradeComment.Parse(comment);
        Console.WriteLine("Trade comment: {0} -> {1}, {2}%, expires {3:s}, automatic {4}", comment, commentRead.Action, commentRead.Payout, commentRead.Expiration, commentRead.IsAutomatic);

        Console.WriteLine("Result: {0}", action.GetResult(open, close, digits));
    }
}
