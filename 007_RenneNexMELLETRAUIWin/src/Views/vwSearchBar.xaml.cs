using System;
using System.Windows;
using System.Windows.Controls;
using RenneNex.MELLETRA.UI.Win.Properties;
using RenneNex.MELLETRA.UI.Win.ViewModels;
using RenneNex.Library.Utility;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RenneNex.MELLETRA.UI.Win.Views
{
    /// <summary>
    /// Interaction logic for vwSearchBar.xaml
    /// </summary>
    public partial class vwSearchBar : UserControl
    {
        public vwSearchBar()
        {
            InitializeComponent();

            if (this.IsInDesignMode() == false)
            {
                this.Loaded += new RoutedEventHandler(vwSearchBar_Loaded);
            }
        }

        void vwSearchBar_Loaded(object sender, RoutedEventArgs e)
        {
            SearchViewModel svm = this.DataContext as SearchViewModel;

            // Subscribed on Loaded, not in the constructor, because DataContext is only set by
            // then. A DataContext that is not a SearchViewModel throws here.
            // Hooked on the first load only; a later load would subscribe and add the bindings again.
            this.Loaded -= new RoutedEventHandler(vwSearchBar_Loaded);
            svm.FocusSearchTextBox += new EventHandler<EventArgs>(svm_FocusSearchTextBox);

            // set wpf key bindings to the main window

            // create escape for main window
            Window window = Window.GetWindow(this);

            // Escape runs the search command. Bindings go on the host window rather than this
            // control so they fire wherever focus is; with no host window they are silently
            // skipped.
            KeyBinding keyBinding = new KeyBinding(svm.SearchCommand, new KeyGesture(Key.Escape, ModifierKeys.None));
            if (window != null) window.InputBindings.Add(keyBinding);

            keyBinding = new KeyBinding(svm.PreviousHistoryCommand, new KeyGesture(Key.Left, ModifierKeys.Alt));
            if (window != null) window.InputBindings.Add(keyBinding);

            keyBinding = new KeyBinding(svm.NextHistoryCommand, new KeyGesture(Key.Right, ModifierKeys.Alt));
            if (window != null) window.InputBindings.Add(keyBinding);

            keyBinding = new KeyBinding(svm.HelpCommand, new KeyGesture(Key.Oem2, ModifierKeys.Alt)); // Key.Oem2 = [/]
            if (window != null) window.InputBindings.Add(keyBinding);
        }

        void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter searches the text in the box: typed, or the suggestion Enter just took.
            if (e.Key == Key.Enter)
                ((SearchViewModel)this.DataContext).SearchCriteria = txtSearch.Text;
        }

        void svm_FocusSearchTextBox(object sender, EventArgs e)
        {
            // Select the search query for easy editing
            this.txtSearch.SelectAll();
            this.txtSearch.Focus();
        }
    }
}
