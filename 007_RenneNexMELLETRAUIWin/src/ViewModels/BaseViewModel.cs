/*
 * Empty abstract base deriving from MVVM Light's ViewModelBase, giving the application's view
 * models one common ancestor.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.Library.Collections;
using RenneNex.MELLETRA.Model;
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    public abstract class BaseViewModel : ViewModelBase
    {
        protected BaseViewModel()
        {
        }
    }
}
