using System;
using System.Windows;
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
using RenneNex.MELLETRA.UI.Win.ViewModels;

namespace RenneNex.MELLETRA.UI.Win
{
    public partial class App : Application
    {
        private ResourceDictionary _skin;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Applies the language and theme kept in the user settings (the first found otherwise).
            ResourceUtil.SelectedLanguage = ResourceUtil.SelectedLanguage;
            ResourceUtil.SelectedTheme = ResourceUtil.SelectedTheme;

            var window = new MainWindow { DataContext = new MainWindowViewModel() };
            // Once loaded, the tab control has read TabItems, which the dictionaries loaded by Init
            // are inserted into.
            window.Loaded += (sender, args) => window.Init();
            MainWindow = window;
            window.Show();
        }

        /// <summary>
        /// Replaces the theme's dictionary in the application's resources.
        /// </summary>
        public void ApplySkin(Uri skinDictionaryUri)
        {
            var skin = new ResourceDictionary { Source = skinDictionaryUri };
            if (_skin != null)
                Resources.MergedDictionaries.Remove(_skin);
            Resources.MergedDictionaries.Add(skin);
            _skin = skin;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            UserSetting.Instance.Save();
            UserSetting.Instance.Exit();
            base.OnExit(e);
        }
    }
}
