/*
 * A user control that acts as an in-window modal box. Setting ShowLightBox to true makes the box
 * visible, puts ViewModel into the content host and disables LightBoxContainer. It then pumps the
 * dispatcher in a loop until the box is hidden. Setting ShowLightBox to false, or clicking OK or
 * Cancel, hides the box and re-enables the container. The close button and mouse presses on the
 * border only raise CloseRequest, so the owner decides whether to hide the box. LightBoxContainer
 * is used without a null check, so it must be set before the box is shown or hidden.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using RenneNex.MELLETRA.UI.Win.ViewModels;

namespace RenneNex.MELLETRA.UI.Win.UserControls
{
   /// <summary>
   /// Interaction logic for ucLightBox.xaml
   /// </summary> 
   public partial class ucLightBox : UserControl
   {
      public event EventHandler<EventArgs> CloseRequest;

      /// <summary>
      /// Defaults to false. The change callback runs only when the value actually changes, so
      /// setting true twice does not start a second waiting loop.
      /// </summary>
      public static readonly DependencyProperty ShowLightBoxProperty = DependencyProperty.Register("ShowLightBox", typeof(bool), typeof(ucLightBox), new UIPropertyMetadata(false, ShowLightBox_Changed));

      public ucLightBox()
      {
         this.InitializeComponent();

         // Starts hidden rather than collapsed, so the control keeps its layout space while
         // invisible.
         this.Visibility = Visibility.Hidden;
      }

      public bool ShowLightBox
      {
         get { return (bool)GetValue(ShowLightBoxProperty); }
         set { SetValue(ShowLightBoxProperty, value); }
      }

      private static void ShowLightBox_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         ucLightBox ucl = d as ucLightBox;
         // Because ShowHandlerDialog blocks until the box is hidden, the SetValue that set
         // ShowLightBox to true does not return until then.
         if (ucl.ShowLightBox)
           ucl.ShowHandlerDialog();
         else
           ucl.HideHandlerDialog();
      }

      private UIElement _parent = null;

      public void SetParent(UIElement parent)
      {
         _parent = parent;
      }

      public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(BaseViewModel), typeof(ucLightBox), new UIPropertyMetadata(null, ViewModel_Changed));

      public BaseViewModel ViewModel
      {
         get { return (BaseViewModel)GetValue(ViewModelProperty); }
         set { SetValue(ViewModelProperty, value); }
      }

      /// <summary>
      /// A box already shown takes the new view model at once; a hidden one takes it when shown.
      /// </summary>
      private static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         ucLightBox ucl = d as ucLightBox;
         if (ucl.ShowLightBox)
           ucl.content.Content = e.NewValue;
      }

      public static readonly DependencyProperty LightBoxContainerProperty = DependencyProperty.Register("LightBoxContainer", typeof(UIElement), typeof(ucLightBox), new UIPropertyMetadata(null, LightBoxContainer_Changed));

      public UIElement LightBoxContainer
      {
         get { return (UIElement)GetValue(LightBoxContainerProperty); }
         set { SetValue(LightBoxContainerProperty, value); }
      }

      private static void LightBoxContainer_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
      }


      /// <summary>
      /// Returns true for OK and false for Cancel, but only after the box has been hidden, so the
      /// caller waits here like a modal dialog.
      /// </summary>
      public bool ShowHandlerDialog()
      {
         // Make the control visible
         this.Visibility = Visibility.Visible;

         if (ViewModel != null)
           this.content.Content = ViewModel;

         // disables the parent
         LightBoxContainer.IsEnabled = false;

         // message pumped while waiting for hide request
         _hideRequest = false;
         // Each pass queues an empty delegate at Background priority, and Invoke waits for it to
         // run. Input, rendering and bindings queued at higher priority are processed first, so
         // the window stays responsive. The pass then sleeps 20 ms.
         while (!_hideRequest)
         {
            // HACK: Stop the thread if the application is about to close
            if (this.Dispatcher.HasShutdownStarted || this.Dispatcher.HasShutdownFinished)
            {
               // Leaving on dispatcher shutdown returns whatever _result currently holds.
               break;
            }

            // HACK: Simulate "DoEvents"
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
            {
            }));
            Thread.Sleep(20);
         }

         // If the box was hidden through ShowLightBox rather than a button, this is the value the
         // last button click left, or false if no button was ever clicked.
         return _result;
      }

      /// <summary>
      /// Setting the flag ends the waiting loop in ShowHandlerDialog on its next pass.
      /// </summary>
      private void HideHandlerDialog()
      {
         // raise the hide flag -> done to simulate a domal behaviour
         _hideRequest = true;

         // hide this control
         this.Visibility = Visibility.Hidden;

         // reenables the parent
         LightBoxContainer.IsEnabled = true;
      }

      private void OkButton_Click(object sender, RoutedEventArgs e)
      {
         // The result is stored before hiding, so it is already set when the waiting loop sees the
         // hide flag and returns it.
         this._result = true;
         this.HideHandlerDialog();
      }

      private void CancelButton_Click(object sender, RoutedEventArgs e)
      {
         this._result = false;
         this.HideHandlerDialog();
      }

      #region private

      // used for ping-ponging the dialog result
      private bool _hideRequest = false;

      // result of the request - true -> ok, false -> cancel
      private bool _result = false;

      #endregion



      /// <summary>
      /// Does not hide the box itself; a listener must react, for example by setting ShowLightBox
      /// to false.
      /// </summary>
      private void Close_Click(object sender, RoutedEventArgs e)
      {
         if (CloseRequest != null)
            this.CloseRequest(this, new EventArgs());
      }

      /// <summary>
      /// As a preview (tunnelling) event, this fires for any mouse button pressed anywhere inside
      /// the border, before child controls receive the press.
      /// </summary>
      private void Border_PreviewMouseDown(object sender, MouseButtonEventArgs e)
      {
         if (CloseRequest != null)
            this.CloseRequest(this, new EventArgs());
      }
   }
}
