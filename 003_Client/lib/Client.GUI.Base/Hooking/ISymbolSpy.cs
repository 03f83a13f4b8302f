using System;

namespace Client.GUI.Base.Hooking
{
    public interface ISymbolSpy
    {
        // The symbol of the terminal's chart in front, when it changes.
        event Action<string> SymbolSelected;
    }
}
