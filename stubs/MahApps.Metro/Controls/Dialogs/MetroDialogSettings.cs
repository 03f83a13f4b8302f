// Stand-in for the MahApps.Metro NuGet package, written from the callers in this project.
namespace MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogStyle
    {
        Affirmative,
        AffirmativeAndNegative
    }

    public enum MessageDialogResult
    {
        Negative,
        Affirmative
    }

    public class MetroDialogSettings
    {
        // The stand-in dialogs are plain windows without animations; AnimateShow/AnimateHide are only kept.
        public bool AnimateShow { get; set; } = true;

        public bool AnimateHide { get; set; } = true;

        public string AffirmativeButtonText { get; set; } = "OK";

        public string NegativeButtonText { get; set; } = "Cancel";
    }
}
