using System.Windows;
using System.Windows.Input;

namespace RenneNex.MELLETRA.UI.Win
{
    /// <summary>
    /// Interaction logic for DropLetWindow.xaml
    /// </summary>
    public partial class DropLetWindow : Window
    {
        public DropLetWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The window has no title bar, so it is moved by dragging it anywhere.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
