/*
 * Reads localized strings by name from this assembly's Texts resources, in the current UI culture.
 */
using System;
using System.Resources;

namespace Client.GUI.Base.Properties
{
    // The texts of Texts.resx; an enum value's text is named "Type_Value".
    internal static class Texts
    {
        private static readonly ResourceManager Manager =
            new ResourceManager("Client.GUI.Base.Properties.Texts", typeof(Texts).Assembly);

        public static string BoRequest => Manager.GetString(nameof(BoRequest));

        public static string FxRequest => Manager.GetString(nameof(FxRequest));

        public static string Error => Manager.GetString(nameof(Error));

        public static string AutoTradingStopped => Manager.GetString(nameof(AutoTradingStopped));

        public static string UpdatesNotAvailable => Manager.GetString(nameof(UpdatesNotAvailable));

        public static string Get(Enum value)
        {
            // E.g. RetCodes.NotEnoughMoney is looked up as "RetCodes_NotEnoughMoney"; a name with
            // no resource gives null.
            return Manager.GetString(value.GetType().Name + "_" + value);
        }
    }
}
