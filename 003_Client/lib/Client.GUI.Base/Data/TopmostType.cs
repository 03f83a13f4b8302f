/*
 * Choices for when the window stays topmost.
 */
namespace Client.GUI.Base.Data
{
    public enum TopmostType
    {
        Never,
        WhenForeground,
        Always,
    }
}
