// Stand-in for the Word 9 interop assembly, which isn't on this machine: the application and
// selection members that MELLETRAMain.WriteToMsWordDocument uses, declared as dispatch interfaces
// so that on Windows they are bound by name against a running Word.
using System.Runtime.InteropServices;

namespace Word9
{
    [ComImport, Guid("00020970-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Application
    {
        Selection Selection { get; }

        void Activate();
    }

    [ComImport, Guid("00020975-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Selection
    {
        string Text { get; set; }
    }
}
