namespace Client.GUI.Base.Data
{
    // The action of the next auto trade, from the last one's.
    public enum AutoSelectionEnum
    {
        Same,
        Opposite,
        Random,
    }
}
