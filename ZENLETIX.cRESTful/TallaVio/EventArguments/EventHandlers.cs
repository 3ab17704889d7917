/*
 * Declares event handler delegates that carry string and ushort event arguments.
 */
namespace TallaVio.EventArguments
{
    public delegate void StringEventHandler(object sender, StringEventArgs args);
    public delegate void UInt16EventHandler(object sender, UInt16EventArgs args);
}
