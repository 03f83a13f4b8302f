/*
 * User settings: one-click mode and the topmost rule.
 */
namespace Client.GUI.Base.Data
{
    public class Settings
    {
        public bool OneClickEnabled { get; set; }

        public TopmostType TopmostType { get; set; }
    }
}
