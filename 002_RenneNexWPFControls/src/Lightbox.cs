/*
 * Displays one image at a time from a collection of LightboxImage items. It shows a caption,
 * animates resizing between images, and lets the user navigate by clicking left or right template
 * regions or pressing keys; a close button collapses the control. Template parts are looked up by
 * name when the template is applied, and their mouse and key handlers feed SwitchImages.
 * SwitchImages moves the shared _CurrentIndex, animates the image border to the new image's
 * measured size, then sets ImageSource and Caption. Callers fill ImageSources and then call
 * ShowImages, which applies the template before the first switch so parts and layout sizes are
 * available. LimitedCollectionView is a separate CollectionView that caps how many items it
 * exposes and sends the current position past the end rather than onto a hidden item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Media.Animation;

namespace RenneNex.WPF.Controls
{
    /// <summary>
    /// Child elements written inside a Lightbox in XAML are added to ImageSources.
    /// </summary>
    [System.Windows.Markup.ContentProperty("ImageSources")]
    public class Lightbox : Control
    {
        /// <summary>
        /// Gives each instance its own ImageSources collection, because the default in the
        /// property's metadata is a single object that every Lightbox would otherwise share. Key
        /// handling depends on keyboard focus, which OnApplyTemplate, ShowImages and the key
        /// handler each request.
        /// </summary>
        public Lightbox()
        {
            KeyUp += Lightbox_KeyUp;
            Loaded += Lightbox_Loaded;
            SetValue(ImageSourcesProperty, new ObservableCollection<LightboxImage>());
        }

        private Image _closeButtonImage;
        /// <summary>
        /// The setter moves the four mouse handlers from the previous image to the new one, so
        /// replacing the part never leaves handlers on an old element, and assigning null simply
        /// detaches them.
        /// </summary>
        private Image _CloseButton
        {
            get { return _closeButtonImage; }
            set
            {
                if (_closeButtonImage != null)
                {
                    _closeButtonImage.MouseEnter -= _CloseButton_MouseEnter;
                    _closeButtonImage.MouseLeave -= _CloseButton_MouseLeave;
                    _closeButtonImage.MouseLeftButtonDown -= _CloseButton_MouseLeftButtonDown;
                    _closeButtonImage.MouseLeftButtonUp -= _CloseButton_MouseLeftButtonUp;
                }
                _closeButtonImage = value;
                if (_closeButtonImage != null)
                {
                    _closeButtonImage.MouseEnter += _CloseButton_MouseEnter;
                    _closeButtonImage.MouseLeave += _CloseButton_MouseLeave;
                    _closeButtonImage.MouseLeftButtonDown += _CloseButton_MouseLeftButtonDown;
                    _closeButtonImage.MouseLeftButtonUp += _CloseButton_MouseLeftButtonUp;
                }
            }
        }
        /// <summary>
        /// Made visible while the pointer is over _LeftColumn and hidden when it leaves; _RightGrid
        /// plays the same role for _RightColumn.
        /// </summary>
        private Border _LeftGrid;

        private Border _RightGrid;

        /// <summary>
        /// Clickable regions whose handlers are attached once, when UpdateControl first finds them.
        /// </summary>
        private Border _LeftColumn;

        private Border _RightColumn;

        /// <summary>
        /// Template part named "closeGrid"; the close button collapses it to zero height and
        /// ShowImages restores automatic height with NaN.
        /// </summary>
        private Border _CloseGrid;

        /// <summary>
        /// Its actual size bounds the measurement of a new image whenever MaxImageWidth or
        /// MaxImageHeight is NaN.
        /// </summary>
        private Grid _LayoutGrid;

        /// <summary>
        /// Target of the resize animation, found through its Name.
        /// </summary>
        private Border _CurrentImageBorder;

        private Image _CurrentImage;

        static Lightbox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Lightbox), new FrameworkPropertyMetadata(typeof(Lightbox)));
        }

        /// <summary>
        /// Runs both when WPF applies the template and when ShowImages calls it directly.
        /// UpdateControl fills only parts that are still null, so the repeated call does not attach
        /// handlers twice.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdateControl();
            Focus();
        }

        /// <summary>
        /// A missing part, or one of another type, leaves its field null through the as cast, and
        /// the lookup is retried on the next call. Most later code checks for null, but
        /// SwitchImages reads _CurrentImage, _CurrentImageBorder and, for NaN limits, _LayoutGrid
        /// directly, so the template must provide those before any switch.
        /// </summary>
        private void UpdateControl()
        {
            if (_CloseButton == null)
            {
                _CloseButton = GetTemplateChild("CloseButton") as Image;
            }
            if (_LeftGrid == null)
            {
                _LeftGrid = GetTemplateChild("LeftGrid") as Border;
            }
            if (_RightGrid == null)
            {
                _RightGrid = GetTemplateChild("RightGrid") as Border;
            }
            if (_LeftColumn == null)
            {
                _LeftColumn = GetTemplateChild("LeftColumn") as Border;
                if (_LeftColumn != null)
                {
                    _LeftColumn.MouseEnter += _LeftColumn_MouseEnter;
                    _LeftColumn.MouseLeave += _LeftColumn_MouseLeave;
                    _LeftColumn.MouseLeftButtonDown += _LeftColumn_MouseLeftButtonDown;
                    _LeftColumn.MouseLeftButtonUp += _LeftColumn_MouseLeftButtonUp;
                }
            }
            if (_RightColumn == null)
            {
                _RightColumn = GetTemplateChild("RightColumn") as Border;
                if (_RightColumn != null)
                {
                    _RightColumn.MouseEnter += _RightColumn_MouseEnter;
                    _RightColumn.MouseLeave += _RightColumn_MouseLeave;
                    _RightColumn.MouseLeftButtonDown += _RightColumn_MouseLeftButtonDown;
                    _RightColumn.MouseLeftButtonUp += _RightColumn_MouseLeftButtonUp;
                }
            }
            if (_CloseGrid == null)
            {
                _CloseGrid = GetTemplateChild("closeGrid") as Border;
            }
            if (_LayoutGrid == null)
            {
                _LayoutGrid = GetTemplateChild("LayoutGrid") as Grid;
            }
            if (_CurrentImageBorder == null)
            {
                _CurrentImageBorder = GetTemplateChild("CurrentImageBorder") as Border;
            }
            if (_CurrentImage == null)
            {
                _CurrentImage = GetTemplateChild("CurrentImage") as Image;
            }
        }

        #region ImageSource Dependency Property

        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(System.Windows.Media.ImageSource), typeof(Lightbox), new PropertyMetadata(null, OnImageSourcePropertyChanged));

        public System.Windows.Media.ImageSource ImageSource
        {
            get { return (System.Windows.Media.ImageSource)GetValue(ImageSourceProperty); }
            // SetValue is skipped when the local value is a binding, so code assigning through
            // this property, such as SwitchImages, leaves a bound ImageSource in place. A direct
            // SetValue call would replace the binding instead.
            set
            {
                BindingExpressionBase ImageSourceExpression = ReadLocalValue(ImageSourceProperty) as BindingExpressionBase;
                if (ImageSourceExpression == null)
                {
                    SetValue(ImageSourceProperty, value);
                };
            }
        }

        // If a property is changed we will deal with this in the relevant event handler
        private static void OnImageSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The static callback is shared by all instances. It recovers the instance and
            // forwards to the virtual OnImageSourceChanged, which raises ImageSourceChanged, so
            // subclasses can override either step.
            Lightbox source = d as Lightbox;
            if ((source == null))
            {
                throw new ArgumentException("source is not an instance of Lightbox!");
            }
            source.OnImageSourceChanged(d, e);
        }

        protected virtual void OnImageSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RaiseImageSourceChangedEvent(d, e);
        }

        protected virtual void RaiseImageSourceChangedEvent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (ImageSourceChanged != null)
            {
                ImageSourceChanged(d, e);
            }
        }
        #endregion

        #region Custom Events



        /// <summary>
        /// Raised with the sender and the old and new values whenever the property value changes.
        /// </summary>
        public event PropertyChangedCallback ImageSourceChanged;
        #endregion
        #region Caption Dependency Property

        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(Lightbox), new PropertyMetadata(string.Empty, OnCaptionPropertyChanged));

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set
            {
                // Same binding guard as ImageSource; SwitchImages assigns Caption from the current
                // LightboxImage.
                BindingExpressionBase CaptionExpression = ReadLocalValue(CaptionProperty) as BindingExpressionBase;
                if (CaptionExpression == null)
                {
                    SetValue(CaptionProperty, value);
                };
            }
        }

        // If a property is changed we will deal with this in the relevant event handler
        private static void OnCaptionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Lightbox source = d as Lightbox;
            if ((source == null))
            {
                throw new ArgumentException("source is not an instance of Lightbox!");
            }
            source.OnCaptionChanged(d, e);
        }
        protected virtual void OnCaptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RaiseCaptionChangedEvent(d, e);
        }

        protected virtual void RaiseCaptionChangedEvent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (CaptionChanged != null)
            {
                CaptionChanged(d, e);
            }
        }
        #endregion
        #region Custom Events



        public event PropertyChangedCallback CaptionChanged;
        #endregion
        #region ImageSources Dependency Property

        /// <summary>
        /// The default collection in this metadata is one object for all instances, which is why
        /// the constructor replaces it for each instance.
        /// </summary>
        public static readonly DependencyProperty ImageSourcesProperty = DependencyProperty.Register("ImageSources", typeof(ObservableCollection<LightboxImage>), typeof(Lightbox), new PropertyMetadata(new ObservableCollection<LightboxImage>(), OnImageSourcesPropertyChanged));

        public ObservableCollection<LightboxImage> ImageSources
        {
            get { return (ObservableCollection<LightboxImage>)GetValue(ImageSourcesProperty); }
            set
            {
                // Replacing the whole collection raises ImageSourcesChanged, but adding or
                // removing items does not. SwitchImages reads Count and the items afresh on every
                // switch, so navigation sees either kind of change.
                BindingExpressionBase ImageSourcesExpression = ReadLocalValue(ImageSourcesProperty) as BindingExpressionBase;
                if (ImageSourcesExpression == null)
                {
                    SetValue(ImageSourcesProperty, value);
                };
            }
        }

        // If a property is changed we will deal with this in the relevant event handler
        private static void OnImageSourcesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Lightbox source = d as Lightbox;
            if ((source == null))
            {
                throw new ArgumentException("source is not an instance of Lightbox!");
            }
            source.OnImageSourcesChanged(d, e);
        }

        protected virtual void OnImageSourcesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RaiseImageSourcesChangedEvent(d, e);
        }

        protected virtual void RaiseImageSourcesChangedEvent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (ImageSourcesChanged != null)
            {
                ImageSourcesChanged(d, e);
            }
        }
        #endregion
        #region Custom Events



        public event PropertyChangedCallback ImageSourcesChanged;
        #endregion
        #region MaxImageHeight Dependency Property

        /// <summary>
        /// NaN means no fixed limit, and SwitchImages then measures the new image against
        /// _LayoutGrid's ActualHeight instead.
        /// </summary>
        public static readonly DependencyProperty MaxImageHeightProperty = DependencyProperty.Register("MaxImageHeight", typeof(double), typeof(Lightbox), new PropertyMetadata(double.NaN, OnMaxImageHeightPropertyChanged));

        public double MaxImageHeight
        {
            get { return (double)GetValue(MaxImageHeightProperty); }
            set
            {
                BindingExpressionBase MaxImageHeightExpression = ReadLocalValue(MaxImageHeightProperty) as BindingExpressionBase;
                if (MaxImageHeightExpression == null)
                {
                    SetValue(MaxImageHeightProperty, value);
                };
            }
        }

        // If a property is changed we will deal with this in the relevant event handler
        private static void OnMaxImageHeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Lightbox source = d as Lightbox;
            if ((source == null))
            {
                throw new ArgumentException("source is not an instance of Lightbox!");
            }
            source.OnMaxImageHeightChanged(d, e);
        }

        protected virtual void OnMaxImageHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RaiseMaxImageHeightChangedEvent(d, e);
        }

        protected virtual void RaiseMaxImageHeightChangedEvent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (MaxImageHeightChanged != null)
            {
                MaxImageHeightChanged(d, e);
            }
        }
        #endregion
        #region Custom Events



        public event PropertyChangedCallback MaxImageHeightChanged;
        #endregion
        #region MaxImageWidth Dependency Property

        /// <summary>
        /// NaN means no fixed limit, and SwitchImages then measures the new image against
        /// _LayoutGrid's ActualWidth instead.
        /// </summary>
        public static readonly DependencyProperty MaxImageWidthProperty = DependencyProperty.Register("MaxImageWidth", typeof(double), typeof(Lightbox), new PropertyMetadata(double.NaN, OnMaxImageWidthPropertyChanged));

        public double MaxImageWidth
        {
            get { return (double)GetValue(MaxImageWidthProperty); }
            set
            {
                BindingExpressionBase MaxImageWidthExpression = ReadLocalValue(MaxImageWidthProperty) as BindingExpressionBase;
                if (MaxImageWidthExpression == null)
                {
                    SetValue(MaxImageWidthProperty, value);
                };
            }
        }

        // If a property is changed we will deal with this in the relevant event handler
        private static void OnMaxImageWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Lightbox source = d as Lightbox;
            if ((source == null))
            {
                throw new ArgumentException("source is not an instance of Lightbox!");
            }
            source.OnMaxImageWidthChanged(d, e);
        }

        protected virtual void OnMaxImageWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RaiseMaxImageWidthChangedEvent(d, e);
        }

        protected virtual void RaiseMaxImageWidthChangedEvent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (MaxImageWidthChanged != null)
            {
                MaxImageWidthChanged(d, e);
            }
        }
        #endregion
        #region Custom Events



        public event PropertyChangedCallback MaxImageWidthChanged;
        #endregion
        /// <summary>
        /// While this is true, a forward switch leaves the index alone and shows whatever
        /// ImageSource already holds, unless no image has been picked yet, when it shows the first.
        /// ShowImages clears it after its first switch.
        /// </summary>
        bool _isFirstLoad = true;
        /// <summary>
        /// -1 means no image has been picked yet. Lightbox_Loaded and a switch either way move
        /// it to 0 from here.
        /// </summary>
        int _CurrentIndex = -1;
        /// <summary>
        /// Shows the left hint region and a hand cursor while the pointer is over the left column.
        /// </summary>
        void _LeftColumn_MouseEnter(object sender, MouseEventArgs e)
        {
            if (_LeftGrid != null)
            {
                _LeftGrid.Visibility = System.Windows.Visibility.Visible;
            }
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }
        void _LeftColumn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_LeftGrid != null)
            {
                _LeftGrid.Visibility = System.Windows.Visibility.Hidden;
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        /// <summary>
        /// Set on button down and checked on button up, so a press that began outside the column
        /// and ends over it does not navigate.
        /// </summary>
        bool _leftColumnClicking = false;
        void _LeftColumn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _leftColumnClicking = true;
        }
        void _LeftColumn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_leftColumnClicking == false)
            {
                return;
            }
            SwitchImages(false);
            _leftColumnClicking = false;
        }

        void _RightColumn_MouseEnter(object sender, MouseEventArgs e)
        {
            if (_RightGrid != null)
            {
                _RightGrid.Visibility = System.Windows.Visibility.Visible;
            }
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }
        void _RightColumn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_RightGrid != null)
            {
                _RightGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        bool _rightColumnClicking = false;
        void _RightColumn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _rightColumnClicking = true;
        }
        /// <summary>
        /// Navigates forward only when the press also began on this column, then clears the flag.
        /// </summary>
        void _RightColumn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_rightColumnClicking == false)
            {
                return;
            }
            SwitchImages(true);
            _rightColumnClicking = false;
        }
        void _CloseButton_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }
        void _CloseButton_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        /// <summary>
        /// Same press-then-release rule as the column flags, applied to the close button.
        /// </summary>
        bool _closeButtonClicking = false;
        void _CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _closeButtonClicking = true;
        }
        /// <summary>
        /// Collapses closeGrid to zero height and then the whole control. _CurrentIndex is kept,
        /// and _isFirstLoad is already false after the first ShowImages, so reopening with
        /// ShowImages advances one image past the last one shown.
        /// </summary>
        void _CloseButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_closeButtonClicking == false)
            {
                return;
            }
            if (_CloseGrid != null)
            {
                _CloseGrid.Visibility = System.Windows.Visibility.Collapsed;
                _CloseGrid.Height = 0;
            }
            Visibility = System.Windows.Visibility.Collapsed;
            _closeButtonClicking = false;
        }
        /// <summary>
        /// Left and P go back, and Right and N go forward. Escape collapses the control like the
        /// close button but leaves closeGrid's size alone. Focus is requested after every key so
        /// later keys keep arriving here.
        /// </summary>
        private void Lightbox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left)
            {
                SwitchImages(false);
            }
            else if (e.Key == Key.Right)
            {
                SwitchImages(true);
            }
            else if (e.Key == Key.Escape)
            {
                Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (e.Key == Key.P)
            {
                SwitchImages(false);
            }
            else if (e.Key == Key.N)
            {
                SwitchImages(true);
            }
            Focus();
        }
        /// <summary>
        /// Making the control visible and calling UpdateLayout first gives _LayoutGrid a real
        /// ActualWidth and ActualHeight for the measurement in SwitchImages. OnApplyTemplate then
        /// fetches any parts still missing. On the first call the switch shows item 0: either the
        /// image Lightbox_Loaded already set, or, if the index is still -1, item 0 picked here.
        /// </summary>
        public void ShowImages()
        {
            Visibility = System.Windows.Visibility.Visible;
            UpdateLayout();
            OnApplyTemplate();
            if (_CloseGrid != null)
            {
                _CloseGrid.Visibility = Visibility.Visible;
                _CloseGrid.Height = double.NaN;
            }
            SwitchImages(true);
            _isFirstLoad = false;
            Focus();
        }

        /// <summary>
        /// Navigation wraps around at both ends. With 3 images, going forward from index 2 gives 0,
        /// and going back from 0 gives 2. Going back from -1 gives 0, and from beyond the last
        /// index (after images were removed) gives the last. With no images nothing changes.
        /// </summary>
        void SwitchImages(bool forward)
        {
            // An empty collection leaves the index, image and caption untouched and starts no
            // animation.
            if (ImageSources.Count == 0)
            {
                return;
            }
            // Starts as the displayed image, so a first-load forward switch with an index already
            // set shows that image unchanged.
            var nextImage = ImageSource;
            if (forward)
            {
                // The three inner branches cover an index at, below and above the last index. With
                // the index at -1, the "below" branch picks item 0.
                if (_isFirstLoad == false || _CurrentIndex == -1)
                {
                    if (ImageSources.Count - 1 == _CurrentIndex)
                    {
                        nextImage = ImageSources[0].ImageSource;
                        _CurrentIndex = 0;
                    }
                    else if (ImageSources.Count - 1 > _CurrentIndex)
                    {
                        nextImage = ImageSources[_CurrentIndex + 1].ImageSource;
                        _CurrentIndex++;
                    }
                    else if (ImageSources.Count - 1 < _CurrentIndex)
                    {
                        nextImage = ImageSources[0].ImageSource;
                        _CurrentIndex = 0;
                    }
                }

            }
            else
            {
                // Backward switches ignore _isFirstLoad, so going back before the first ShowImages
                // still moves the index.
                if (_CurrentIndex == 0 || _CurrentIndex > ImageSources.Count - 1)
                {
                    nextImage = ImageSources[ImageSources.Count - 1].ImageSource;
                    _CurrentIndex = ImageSources.Count - 1;
                }
                else if (_CurrentIndex > 0)
                {
                    nextImage = ImageSources[_CurrentIndex - 1].ImageSource;
                    _CurrentIndex--;
                }
                else if (_CurrentIndex < 0)
                {
                    nextImage = ImageSources[0].ImageSource;
                    _CurrentIndex = 0;
                }
            }
            // Each part ends up Visible, whatever state it was in before.
            if (_CloseGrid != null)
            {
                _CloseGrid.Visibility = Visibility.Collapsed;
                _CloseGrid.Visibility = Visibility.Visible;
            }
            if (_CurrentImage != null)
            {
                _CurrentImage.Visibility = Visibility.Collapsed;
                _CurrentImage.Visibility = Visibility.Visible;
            }
            // The new Image is never added to the visual tree and exists only to be measured. With
            // Image's default Uniform stretch, its DesiredSize is the source scaled to fit the
            // bound with its aspect ratio kept. For example, an 800 by 600 source in a 400 by 400
            // bound measures 400 by 300.
            Image newImage = new Image();
            newImage.Source = nextImage;
            newImage.Measure(new Size(
                                (double.IsNaN(MaxImageWidth))
                                    ? _LayoutGrid.ActualWidth
                                    : MaxImageWidth,
                                (double.IsNaN(MaxImageHeight))
                                    ? _LayoutGrid.ActualHeight
                                    : MaxImageHeight));
            // Both animations run for 500 ms from the displayed image's current size to the
            // measured size, resizing the border rather than the image.
            DoubleAnimation heightAnimation = new DoubleAnimation()
            {
                From = _CurrentImage.ActualHeight,
                To = newImage.DesiredSize.Height,
                Duration = new Duration(new TimeSpan(0, 0, 0, 0, 500))
            };
            Storyboard.SetTargetName(heightAnimation, _CurrentImageBorder.Name);
            Storyboard.SetTargetProperty(heightAnimation, new PropertyPath(Border.HeightProperty));
            DoubleAnimation widthAnimation = new DoubleAnimation()
            {
                From = _CurrentImage.ActualWidth,
                To = newImage.DesiredSize.Width,
                Duration = new Duration(new TimeSpan(0, 0, 0, 0, 500))
            };
            Storyboard.SetTargetName(widthAnimation, _CurrentImageBorder.Name);
            Storyboard.SetTargetProperty(widthAnimation, new PropertyPath(Border.WidthProperty));
            var sb = new Storyboard()
            {
                Children = {heightAnimation, widthAnimation}
            };
            // The storyboard is begun on the border itself, and that border is the element its
            // target name refers to.
            sb.Begin(_CurrentImageBorder);

            
            // Image and caption change as the animation starts, not when it ends, and both go
            // through the binding-guarded setters.
            ImageSource = nextImage;
            Caption = ImageSources[_CurrentIndex].Caption;
        }

        /// <summary>
        /// Picks the first image once the control loads, but only if images already exist and none
        /// has been picked yet. Caption is not set here and keeps its value until the first switch.
        /// </summary>
        private void Lightbox_Loaded(object sender, RoutedEventArgs e)
        {
            if(ImageSources.Count > 0 && _CurrentIndex == -1)
            {
                _CurrentIndex = 0;
                ImageSource = ImageSources[_CurrentIndex].ImageSource;
            }
        }
    }

    /// <summary>
    /// Re-implementing IEnumerable on this subclass makes a foreach over the view use the limited
    /// enumerator below rather than the base one.
    /// </summary>
    public class LimitedCollectionView : CollectionView, System.Collections.IEnumerable
    {
        /// <summary>
        /// Maximum number of items exposed; Count is the smaller of this value and the source's
        /// count.
        /// </summary>
        public int Limit { get; set; }
        public LimitedCollectionView(System.Collections.IEnumerable list)
            : base(list)
        {
            // int.MaxValue means no limit until a caller lowers it.
            Limit = int.MaxValue;
        }



        public override int Count
        {
            get { return System.Math.Min(base.Count, Limit); }
        }
        /// <summary>
        /// Last means the last visible item. With 10 source items and Limit 3, that is position 2;
        /// with Limit 0, Count - 1 is -1.
        /// </summary>
        public override bool MoveCurrentToLast()
        {
            return base.MoveCurrentToPosition(Count - 1);
        }
        /// <summary>
        /// From the last visible item, moving next jumps to base.Count, the position after the
        /// whole source, so IsCurrentAfterLast becomes true instead of current landing on a hidden
        /// item. With 10 items and Limit 3, position 2 goes to 10.
        /// </summary>
        public override bool MoveCurrentToNext()
        {
            if (CurrentPosition == Count - 1)
            {
                return base.MoveCurrentToPosition(base.Count);
            }
            return base.MoveCurrentToNext();
        }
        /// <summary>
        /// Coming back from after-last returns to the last visible item at Count - 1, not to the
        /// last source item.
        /// </summary>
        public override bool MoveCurrentToPrevious()
        {
            if (IsCurrentAfterLast)
            {
                return base.MoveCurrentToPosition(Count - 1);
            }
            return base.MoveCurrentToPrevious();
        }
        /// <summary>
        /// Any position at or beyond Count, hidden ones included, maps to after-last. With 10
        /// source items and Limit 3, position 5 becomes 10. Positions below Count go to the base
        /// unchanged.
        /// </summary>
        public override bool MoveCurrentToPosition(int position)
        {
            if (position < Count)
                return base.MoveCurrentToPosition(position);
            else
                return base.MoveCurrentToPosition(base.Count);
        }

        /// <summary>
        /// Enumeration yields the first Count items from the start each time and leaves the view's
        /// current position alone.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return GetItemAt(i);
            }
        }
    }
}
