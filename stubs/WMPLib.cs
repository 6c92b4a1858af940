// Stand-in for WMPLib, the COM interop of Windows Media Player, which can't be had here.
// EVRIVOLyricsDisplayer.cs names the namespace in a using directive and calls nothing in it, so
// the namespace alone is declared.
namespace WMPLib
{
}
