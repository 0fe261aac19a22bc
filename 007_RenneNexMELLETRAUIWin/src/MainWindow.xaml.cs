/*
 * Code-behind of the main window. It restores the window's size, position and state from user
 * settings and saves them again on closing. It hooks view-model events to tab focusing and
 * keyboard shortcuts, and passes the view model's initialization on as its own MELLETRAInitialized
 * event. On load it raises that event at once, or, if the view model shows a mask, waits for the
 * view model's event; Init subscribes again and starts the view model. A droplet window, created
 * on first use, is shown or hidden by check handlers, brings this window to the front on a drop,
 * and is closed on unload or close.
 */
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.MELLETRA.Repository;
using RenneNex.MELLETRA.UI.Win.ViewModels;
using RenneNex.MELLETRA.UI.Win.Feed;
using RenneNex.MELLETRA.UI.Win.Properties;
using System.Windows;
using RenneNex.Library.Utility;


namespace RenneNex.MELLETRA.UI.Win
{



    public partial class MainWindow : System.Windows.Window
    {
        public event EventHandler MELLETRAInitialized;

        /// <summary>
        /// Created on first use of the Droplet property and set back to null after closing, so the
        /// next use builds a fresh window.
        /// </summary>
        DropLetWindow _droplet;

        public MainWindow()
        {
            Trace.Instance.Verbose("MainWindow: construct");
            InitializeComponent();
            // In design mode the load and unload handlers are not attached, so the designer never
            // runs the view-model wiring in MainWindow_Loaded.
            if (!this.IsInDesignMode())
            {
                this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
                this.Unloaded += new RoutedEventHandler(MainWindow_Unloaded);
            }

            // The true flag also delivers messages of types derived from NotificationMessage; the
            // handler filters on the notification text.
            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, true,
                                  (m) => NotificationEventHandler(m));

        }

        private void NotificationEventHandler(GalaSoft.MvvmLight.Messaging.NotificationMessage m)
        {
            // Because && short-circuits, the dialog appears only for a LicenseHasChanged
            // notification; a Yes answer broadcasts RestartApplication to whichever recipient
            // handles restarting.
            if (m.Notification == "LicenseHasChanged"
                && MessageBox.Show(this, Application.Current.FindResource("message_needsRestartMessage").ToString(),
                    Application.Current.FindResource("message_caption").ToString(), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                var msg = new GalaSoft.MvvmLight.Messaging.NotificationMessage("RestartApplication");
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(msg);
            }

        }

        public void Init()
        {
            var vm = this.DataContext as MainWindowViewModel;
            // MainWindow_Loaded runs first and subscribes while the mask shows; removing first keeps
            // one subscription.
            vm.MELLETRAInitialized -= new EventHandler<EventArgs>(vm_MELLETRAInitialized);
            vm.MELLETRAInitialized += new EventHandler<EventArgs>(vm_MELLETRAInitialized);
            vm.Init();
        }


        #region Overrides

        public override void BeginInit()
        {
            base.BeginInit();
        }

        public override void EndInit()
        {
            base.EndInit();
            // Stored values of 0 or less count as unset and the XAML defaults stay, so a window
            // saved at left or top exactly 0 also keeps the default position.
            if (UserSettings.Default.MainWindowHeight > 0d)
            {
                this.Height = UserSettings.Default.MainWindowHeight;
            }
            if (UserSettings.Default.MainWindowWidth > 0d)
            {
                this.Width = UserSettings.Default.MainWindowWidth;
            }
            if (UserSettings.Default.MainWindowLeft > 0d)
            {
                this.Left = UserSettings.Default.MainWindowLeft;
            }
            if (UserSettings.Default.MainWindowTop > 0d)
            {
                this.Top = UserSettings.Default.MainWindowTop;
            }
            // Window state is applied without a check, so a window closed maximized opens
            // maximized again.
            this.WindowState = UserSettings.Default.MainWindowState;
            if (UserSettings.Default.HideCommercialBlocks)
            {
                UpsellButton.Visibility = Visibility.Hidden;
                RenneNexButton.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Called when [closing].
        /// </summary>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            Trace.Instance.Verbose("MainWindow.xaml : OnClosing");
            try
            {         
			
            // The droplet is closed first so it does not outlive the main window; the geometry
            // written next is what EndInit restores on the next start.
            if (this._droplet != null)
            {
                _droplet.Close();
                _droplet = null;
            }

            UserSettings.Default.MainWindowHeight = this.Height;
            UserSettings.Default.MainWindowWidth = this.Width;
            UserSettings.Default.MainWindowLeft = this.Left;
            UserSettings.Default.MainWindowTop = this.Top;
            UserSettings.Default.MainWindowState = this.WindowState;            

            UserSettings.Default.Save();

            }
            catch (System.OutOfMemoryException ex)
            {
                // An out-of-memory failure while saving is logged, and closing goes on, so
                // base.OnClosing still runs.
                Trace.Instance.Error("OutOfMemoryException occured, causing an empty userconfig. Therefore writing of userconfig (VDEWsettings.fea) is skipped.");
                Trace.Instance.Error(ex);
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// Called when [closed].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnClosed(EventArgs e)
        {
            Trace.Instance.Verbose("MainWindow.xaml : OnClosed");
            base.OnClosed(e);
        }

        #endregion

        private void MainWindow_Unloaded(object sender, RoutedEventArgs e)
        {
      
            // Same cleanup as in OnClosing; the null check makes it harmless when both run.
            if (this._droplet != null)
            {
                _droplet.Close();
                _droplet = null;
            }
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            MainWindowViewModel model = this.DataContext as MainWindowViewModel;
            
            // Without a mask the window reports initialization right away; with a mask it waits
            // for the view model's MELLETRAInitialized event.
            if (!model.ShowMask)
            {
                Window_Initialized();
            }
            else
            {
                model.MELLETRAInitialized += new EventHandler<EventArgs>(vm_MELLETRAInitialized);
            }            	
            model.FocusTabItem += new EventHandler<EventArgs>(vm_FocusTabItem);
            model.FocusTabSettings += new EventHandler<EventArgs>(vm_FocusTabSettings);

            // The bindings go on the hosting window: Alt+N runs the item-tab command and Alt with
            // the OemPlus key runs the settings-tab command of the view model.
            Window win = Window.GetWindow(this);

            KeyBinding keyBinding = new KeyBinding(model.FocusTabItemCommand, new KeyGesture(System.Windows.Input.Key.N, ModifierKeys.Alt));
            if (win != null) win.InputBindings.Add(keyBinding);
            keyBinding = new KeyBinding(model.FocusTabSettingCommand, new KeyGesture(System.Windows.Input.Key.OemPlus, ModifierKeys.Alt));
            if (win != null) win.InputBindings.Add(keyBinding);
            
        }

        void vm_MELLETRAInitialized(object sender, EventArgs e)
        {
            Window_Initialized();
        }

        private void Window_Initialized()
        {
            // Raised only when there are subscribers; the sender is this window, not the view
            // model.
            if (MELLETRAInitialized != null)
                MELLETRAInitialized(this, new EventArgs());
        }
		
		void vm_FocusTabSettings(object sender, EventArgs e)
        {
            // Focuses the first tab whose item is a DictionariesSettingViewModel; if there is
            // none, nothing happens.
            for (int i = 0; tabDataSources.Items.Count > i; i++)
            {
                if (tabDataSources.Items[i] is DictionariesSettingViewModel)
                {
                    tabDataSources.FocusTab(i);
                    break;
                }
            }

        }

		
		#region tabitem

        void vm_FocusTabItem(object sender, EventArgs e)
        {
            tabDataSources.FocusTab();
        }

        #endregion


        private void ApplySkinFromMenuItem()
        {         
            string skin = @"..\Resources\Skins\DefaultSkin\Skin.xaml";
            Uri uri = new Uri(skin, UriKind.Relative);
            App app = Application.Current as App;
            app.ApplySkin(uri);
        }
        #region droplet

        private void Droplet_Checked(object sender, RoutedEventArgs e)
        {
            // After the droplet window has loaded once it is only made visible again, so Show runs
            // only the first time.
            if (Droplet.IsLoaded)
            {
                Droplet.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                Droplet.Show();
            }      
        }

        private void Droplet_Unchecked(object sender, RoutedEventArgs e)
        {
            Droplet.Hide();
        }

        private DropLetWindow Droplet
        {
            get
            {
                // Builds the droplet lazily and hooks its Drop event once per instance, so a drop
                // brings the main window to the front.
                if (_droplet == null)
                {
                    _droplet = new DropLetWindow();
                    _droplet.Drop += new DragEventHandler(_droplet_Drop);
                }
                return _droplet;
            }
            set
            {
                _droplet = value;
            }
        }

        private void _droplet_Drop(object sender, DragEventArgs e)
        {
            this.Activate();
        }

        #endregion // droplet
        
    }

}
