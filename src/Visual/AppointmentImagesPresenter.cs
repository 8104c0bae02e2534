/*
 * Shows an appointment's reminder, recurrence and changed-recurrence icons, plus an optional box
 * built from a template, in one row aligned to the panel's bottom-right corner. The appointment's
 * type and reminder come in through the view-model provider. The icon sources, show flags,
 * background and box template are copied from the appointment control through the control
 * provider. Both paths end in Update, which merges custom and control image sources and sets each
 * icon's Visibility and Source. UpdateVisibility then collapses the whole panel when nothing is
 * left to show, and measure and arrange lay out only children that are not collapsed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Scheduling.Panels;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Visual {
    public class AppointmentImagesPresenter : RotatablePanelBase, INotifyDependencyPropertyChanged {
        readonly AppointmentViewModelProvider<AppointmentImagesPresenter> vmProvider;
        readonly AppointmentControlProvider<AppointmentImagesPresenter> acProvider;

        /// <summary>
        /// These fields are filled by the view-model bindings and by
        /// Update(AppointmentControlBase). Update() recomputes all three icons from them together,
        /// so the order in which values arrive does not matter.
        /// </summary>
        AppointmentType aptType;
        bool aptHasReminder;
        bool acShowRecurrenceImage;
        bool acShowReminderImage;
        ImageSource acReminderImageSource;
        ImageSource acRecurrenceImageSource;
        ImageSource acChangedRecurrenceImageSource;
        /// <summary>
        /// Set only through the protected SetCustom methods. When a custom source is non-null it
        /// takes priority over the control's source; null falls back to the control's source.
        /// </summary>
        ImageSource customReminderImageSource;
        ImageSource customRecurrenceImageSource;
        ImageSource customChangedRecurrenceImageSource;
        Brush acActualBackground;

        Image ReminderImage { get; set; }
        Image RecurrenceImage { get; set; }
        Image ChangedRecurrenceImage { get; set; }
        FrameworkElement ImageBox { get; set; }

        public event DependencyPropertyChangedEventHandler DependencyPropertyChanged;

        public AppointmentImagesPresenter() {
            CreateImages();
            // Each binding stores its value and reruns Update. The fallbacks, Normal and false,
            // keep every icon hidden until real appointment data arrives.
            vmProvider = new AppointmentViewModelProvider<AppointmentImagesPresenter>(this, binder => {
                binder
                    .BindOneWay(null, SR.AppointmentViewModel.Appointment + ".Type", (x, v) => {
                        x.aptType = (AppointmentType)v;
                        x.Update();
                    }, AppointmentType.Normal)
                    .BindOneWay(null, SR.AppointmentViewModel.Appointment + ".Reminder", (x, v) => {
                        // Only presence counts here: any non-null reminder object turns the flag
                        // on, whatever its settings.
                        x.aptHasReminder = (v != null);
                        x.Update();
                    }, false);
            });
            // The first callback refreshes both the icons and the image box from the control. The
            // second handles single property changes and rebuilds only the part that property
            // feeds.
            acProvider = new AppointmentControlProvider<AppointmentImagesPresenter>(this, x => {
                Update(x);
                UpdateImageBox(x);
            }, (x, e) => {
                // Image sources, show flags and background all go through Update(ac). A template
                // change instead rebuilds the box from scratch.
                if (e.Property == AppointmentControlBase.ActualShowRecurrenceImageProperty
                    || e.Property == AppointmentControlBase.ActualShowReminderImageProperty
                    || e.Property == AppointmentControlBase.ReminderImageSourceProperty
                    || e.Property == AppointmentControlBase.RecurrenceImageSourceProperty
                    || e.Property == AppointmentControlBase.ChangedRecurrenceImageSourceProperty
                    || e.Property == AppointmentControl.ActualBackgroundProperty)
                    Update(x);
                else if (e.Property == AppointmentControl.ImageBoxTemplateProperty)
                    UpdateImageBox(x);
            });
        }

        /// <summary>
        /// Passes every property change on to DependencyPropertyChanged subscribers before acting
        /// on the foreground.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
            base.OnPropertyChanged(e);
            if (DependencyPropertyChanged != null)
                DependencyPropertyChanged(this, e);
            // Foreground is the inherited TextBlock attached property, so a text color set on an
            // ancestor also recolors the icons.
            if (e.Property == TextBlock.ForegroundProperty)
                OnForegroundChanged();
        }
        /// <summary>
        /// Paints the control's background over the whole render area before the children draw, so
        /// the icons sit on the appointment's color. Nothing is painted while no AppointmentControl
        /// has supplied a background.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext) {
            if (acActualBackground != null)
                drawingContext.DrawRectangle(acActualBackground, null, new Rect(RenderSize));
            base.OnRender(drawingContext);
        }
        /// <summary>
        /// Widths add up and the height is the tallest child, matching the single row
        /// ArrangeOverrideCore builds. For example, two visible 16 by 16 children and one collapsed
        /// one give 32 by 16.
        /// </summary>
        protected override Size MeasureOverrideCore(Size avSize) {
            double width = 0, height = 0;
            foreach (FrameworkElement childUIElement in Children) {
                if (childUIElement.Visibility != Visibility.Collapsed) {
                    MeasureChild(childUIElement, avSize);
                    Size unionSize = GetDesiredSize(childUIElement, false);
                    width += unionSize.Width;
                    height = Math.Max(height, unionSize.Height);
                }
            }
            return new Size(width, height);
        }
        protected override Rect ArrangeOverrideCore(Rect avRect) {
            double startX = avRect.Right;
            double startY = avRect.Bottom;
            // Walks the children from last to first, so the last-added child lands at the right
            // edge. With the order CreateImages uses, the image box, if present, is rightmost,
            // then the reminder, changed-recurrence and recurrence icons. In a 100-wide rect
            // starting at 0 with two visible 16-wide children, the last one starts at 84 and the
            // other at 68.
            for (int i = Children.Count - 1; i >= 0; i--) {
                FrameworkElement childUIElement = (FrameworkElement)Children[i];
                if (childUIElement.Visibility != Visibility.Collapsed) {
                    Size unionSize = GetDesiredSize(childUIElement, false);
                    startX -= unionSize.Width;
                    // Each child is bottom-aligned on its own height, so children of different
                    // heights share a baseline.
                    startY = avRect.Bottom - unionSize.Height;
                    ArrangeChild(childUIElement, new Rect(new Point(startX, startY), unionSize));
                }
            }
            return avRect;
        }

        /// <summary>
        /// These let a subclass replace an icon without touching the control. Each one reruns
        /// Update so the new source shows at once, and passing null restores the control's source.
        /// </summary>
        protected void SetCustomReminderImageSource(ImageSource source) {
            customReminderImageSource = source;
            Update();
        }
        protected void SetCustomRecurrenceImageSource(ImageSource source) {
            customRecurrenceImageSource = source;
            Update();
        }
        protected void SetCustomChangedRecurrenceImageSource(ImageSource source) {
            customChangedRecurrenceImageSource = source;
            Update();
        }

        void Update(AppointmentControlBase ac) {
            acShowRecurrenceImage = ac.ActualShowRecurrenceImage;
            acShowReminderImage = ac.ActualShowReminderImage;
            acReminderImageSource = ac.ReminderImageSource;
            acRecurrenceImageSource = ac.RecurrenceImageSource;
            acChangedRecurrenceImageSource = ac.ChangedRecurrenceImageSource;
            // Only AppointmentControl has ActualBackground. For other control types, the
            // background from an earlier control stays as it was.
            if (ac is AppointmentControl)
                acActualBackground = ((AppointmentControl)ac).ActualBackground;
            Update();
            // Icon visibility changes the row width, and the background is drawn in OnRender, so
            // both layout and rendering must be redone.
            InvalidateMeasure();
            InvalidateVisual();
        }
        void Update() {
            // The null-coalescing operator makes the custom source win whenever one is set.
            ImageSource finalReminderImageSource = customReminderImageSource ?? acReminderImageSource;
            ImageSource finalRecurrenceImageSource = customRecurrenceImageSource ?? acRecurrenceImageSource;
            ImageSource finalChangedRecurrenceImageSource = customChangedRecurrenceImageSource ?? acChangedRecurrenceImageSource;
            // The reminder icon needs all three: a source, an appointment that has a reminder, and
            // the control's show flag.
            Visibility reminderImageVisibility = finalReminderImageSource != null && aptHasReminder && acShowReminderImage ? Visibility.Visible : Visibility.Collapsed;
            Visibility recurrenceImageVisibility = finalRecurrenceImageSource != null && aptType == AppointmentType.Pattern || aptType == AppointmentType.Occurrence && acShowRecurrenceImage ? Visibility.Visible : Visibility.Collapsed;
            // The changed-recurrence icon shows only for a ChangedOccurrence, with a source and
            // the control's show flag set.
            Visibility changedRecurrenceImageVisibility = finalChangedRecurrenceImageSource != null && aptType == AppointmentType.ChangedOccurrence && acShowRecurrenceImage ? Visibility.Visible : Visibility.Collapsed;

            ReminderImage.Visibility = reminderImageVisibility;
            RecurrenceImage.Visibility = recurrenceImageVisibility;
            ChangedRecurrenceImage.Visibility = changedRecurrenceImageVisibility;
            ReminderImage.Source = finalReminderImageSource;
            RecurrenceImage.Source = finalRecurrenceImageSource;
            ChangedRecurrenceImage.Source = finalChangedRecurrenceImageSource;
            // Runs after the icon visibilities are set, because the panel-level decision reads
            // them.
            UpdateVisibility();
        }
        /// <summary>
        /// Removes the previous box before loading a fresh copy from the template, so repeated
        /// calls do not stack boxes. The new box is appended after the three icons, which puts it
        /// rightmost in the arrangement.
        /// </summary>
        void UpdateImageBox(AppointmentControlBase ac) {
            if (ImageBox != null)
                Children.Remove(ImageBox);
            if (ac is AppointmentControl && ((AppointmentControl)ac).ImageBoxTemplate != null) {
                ImageBox = (FrameworkElement)((AppointmentControl)ac).ImageBoxTemplate.LoadContent();
                if (ImageBox != null)
                    Children.Add(ImageBox);
            }
            UpdateVisibility();
        }
        void UpdateVisibility() {
            // The panel collapses only when all three icons are collapsed and no image box exists.
            if (ReminderImage.Visibility == Visibility.Collapsed && RecurrenceImage.Visibility == Visibility.Collapsed && ChangedRecurrenceImage.Visibility == Visibility.Collapsed && ImageBox == null) {
                Visibility = Visibility.Collapsed;
            } else {
                Visibility = Visibility.Visible;
            }
        }
        
        /// <summary>
        /// A SolidColorBrush gives its color. Any other brush, or none, falls back to black. Each
        /// icon is tinted through ImageColorizer, which CreateImages enabled on it.
        /// </summary>
        void OnForegroundChanged() {
            var foreground = TextBlock.GetForeground(this);
            var color = Colors.Black;
            if (foreground is SolidColorBrush)
                color = ((SolidColorBrush)foreground).Color;
            ImageColorizer.SetColor(ReminderImage, color);
            ImageColorizer.SetColor(RecurrenceImage, color);
            ImageColorizer.SetColor(ChangedRecurrenceImage, color);
        }
        
        void CreateImages() {
            // Fixed 16 by 16 with no stretch keeps each icon at its natural size. The icons start
            // collapsed, so nothing shows before data arrives.
            ReminderImage = new Image() { Width = 16, Height = 16, Stretch = Stretch.None, Visibility = Visibility.Collapsed };
            RecurrenceImage = new Image() { Width = 16, Height = 16, Stretch = Stretch.None, Visibility = Visibility.Collapsed };
            ChangedRecurrenceImage = new Image() { Width = 16, Height = 16, Stretch = Stretch.None, Visibility = Visibility.Collapsed };

            // Nearest-neighbor scaling keeps small bitmaps sharp instead of blurring them when
            // they are scaled.
            RenderOptions.SetBitmapScalingMode(ReminderImage, BitmapScalingMode.NearestNeighbor);
            RenderOptions.SetBitmapScalingMode(RecurrenceImage, BitmapScalingMode.NearestNeighbor);
            RenderOptions.SetBitmapScalingMode(ChangedRecurrenceImage, BitmapScalingMode.NearestNeighbor);

            ImageColorizer.SetIsEnabled(ReminderImage, true);
            ImageColorizer.SetIsEnabled(RecurrenceImage, true);
            ImageColorizer.SetIsEnabled(ChangedRecurrenceImage, true);

            // The add order sets the left-to-right order in ArrangeOverrideCore: recurrence, then
            // changed recurrence, then reminder on the right.
            Children.Add(RecurrenceImage);
            Children.Add(ChangedRecurrenceImage);
            Children.Add(ReminderImage);
        }
    }
}
