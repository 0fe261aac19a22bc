// Stand-in for the MSHTML interop assembly, which isn't on this machine: the two document
// interfaces that the article browser reads, declared as dispatch interfaces so that on Windows
// their members are bound by name against the real document.
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument2
    {
        object body { get; }

        bool execCommand(string cmdID, bool showUI, object value);
    }

    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface HTMLDocument
    {
        object body { get; }
    }
}
