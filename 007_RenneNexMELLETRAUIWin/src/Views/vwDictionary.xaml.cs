using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using RenneNex.Library.Utility;
using RenneNex.MELLETRA.UI.Win.ViewModels;


namespace RenneNex.MELLETRA.UI.Win.Views
{
    /// <summary>
    /// Interaction logic for vwDictionary.xaml, the content of a dictionary's tab.
    /// </summary>
    public partial class vwDictionary : UserControl
    {

        public vwDictionary()
        {
            InitializeComponent();
            // The designer has no view model, so the load handler is only wired at run time.
            if (!UserControlExtensions.IsInDesignMode(this))
            {
                this.Loaded += new RoutedEventHandler(vwDictionary_Loaded);
            }
        }

        void vwDictionary_Loaded(object sender, RoutedEventArgs e)
        {
            DictionaryViewModel dvm = this.DataContext as DictionaryViewModel;
            // Hooked on the first load only; a later load would subscribe and add the bindings again.
            this.Loaded -= new RoutedEventHandler(vwDictionary_Loaded);
            dvm.FocusSearcher += new EventHandler<System.EventArgs>(dvm_FocusSearch);
            dvm.ToggleFilter += new EventHandler<System.EventArgs>(dvm_ToggleFilter);

            // Ctrl+T and Alt+F are bound on the hosting window so they work wherever focus is in
            // that window.
            KeyBinding keyBinding = new KeyBinding(dvm.FocusSearcherCommand, new KeyGesture(Key.T, ModifierKeys.Control));
            Window mw = Window.GetWindow(this);
            if (mw != null)
            {
                mw.InputBindings.Add(keyBinding);
            }

            keyBinding = new KeyBinding(dvm.ShowFilterCommand, new KeyGesture(Key.F, ModifierKeys.Alt));
            if (mw != null)
            {
                mw.InputBindings.Add(keyBinding);
            }
        }

        void dvm_ToggleFilter(object sender, System.EventArgs e)
        {
            settingsFilter.IsExpanded = !settingsFilter.IsExpanded;
            if (settingsFilter.IsExpanded)
                settingsFilter.Focus();
        }

        void dvm_FocusSearch(object sender, System.EventArgs e)
        {
            this.accordionListBox.FocusExpander();
        }
    }
}
