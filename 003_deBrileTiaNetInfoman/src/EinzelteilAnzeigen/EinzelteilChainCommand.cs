using System;

namespace de.BrileTia.NetInfoman.EinzelteilAnzeigen
{
    /// <summary>
    /// Target of <see cref="EintelteilAnzeigeViewModel.NavigateChainCommand"/>: start, end or neighbour
    /// of the article and description chains, or the neighbour in the EAN chain (those carry the EAN bit).
    /// </summary>
    [Flags]
    public enum EinzelteilChainCommand
    {
        ArtikelAnfang = 0x1,
        ArtikelEnde = 0x2,
        ArtikelLinks = 0x4,
        ArtikelRechts = 0x8,
        BezeichnungAnfang = 0x10,
        BezeichnungEnde = 0x20,
        BezeichnungLinks = 0x40,
        BezeichnungRechts = 0x80,
        EAN = 0x100,
        EANLinks = EAN | 0x200,
        EANRechts = EAN | 0x400,
    }
}

// Imported by EinzelteilAnzeige.xaml.cs; it holds no type.
namespace de.BrileTia.NetInfoman.SearchModifier
{
}
