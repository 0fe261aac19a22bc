// Stand-in for the maker's shared library RenneNex.Library, which can't be had here: tells
// whether a window or control is being shown in the designer.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace RenneNex.Library.Utility
{
    public static class WindowExtensions
    {
        public static bool IsInDesignMode(this Window window)
        {
            return DesignerProperties.GetIsInDesignMode(window);
        }
    }

    public static class UserControlExtensions
    {
        public static bool IsInDesignMode(this UserControl control)
        {
            return DesignerProperties.GetIsInDesignMode(control);
        }
    }
}
