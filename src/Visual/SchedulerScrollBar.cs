/*
 * Scroll bar that turns a run of thumb-drag Scroll events into one start event and one end event.
 * It also exposes its line buttons after the template is applied.
 */
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using DevExpress.Mvvm.UI.Native;

namespace DevExpress.Xpf.Scheduling.Visual {
    public class SchedulerScrollBar : ScrollBar {
        public event EventHandler StartScrollThumbTrack;
        public event EventHandler EndScrollThumbTrack;

        static SchedulerScrollBar() {
            // Overrides the default of the HitTestFilterBehavior attached property for this type
            // to ContinueSkipSelfAndChildren.
            DependencyPropertyRegistrator<SchedulerScrollBar>.New()
                .OverrideMetadata(HitTestBehavior.HitTestFilterBehaviorProperty, HitTestFilterBehavior.ContinueSkipSelfAndChildren, null);
        }

        public SchedulerScrollBar() {
            Scroll += OnScroll;
        }

        public RepeatButton LineUpButton { get; private set; }
        public RepeatButton LineDownButton { get; private set; }
        public RepeatButton LineLeftButton { get; private set; }
        public RepeatButton LineRightButton { get; private set; }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            // Each property is null when the template has no part with that name or the part is
            // not a RepeatButton.
            LineUpButton = GetTemplateChild("PART_LineUpButton") as RepeatButton;
            LineDownButton = GetTemplateChild("PART_LineDownButton") as RepeatButton;
            LineLeftButton = GetTemplateChild("PART_LineLeftButton") as RepeatButton;
            LineRightButton = GetTemplateChild("PART_LineRightButton") as RepeatButton;
        }
        protected virtual void RaiseStartScrollThumbTrack() {
            if (StartScrollThumbTrack != null)
                StartScrollThumbTrack(this, EventArgs.Empty);
        }
        protected virtual void RaiseEndScrollThumbTrack() {
            if (EndScrollThumbTrack != null)
                EndScrollThumbTrack(this, EventArgs.Empty);
        }

        bool isScrollingThumbTrack;
        void OnScroll(object sender, ScrollEventArgs e) {
            // The flag lets only the first ThumbTrack of a drag raise the start event; later
            // ThumbTrack events pass silently.
            if ((e.ScrollEventType == ScrollEventType.ThumbTrack) && !isScrollingThumbTrack) {
                isScrollingThumbTrack = true;
                RaiseStartScrollThumbTrack();
            }
            // An EndScroll from a line button or a page click is ignored, because no drag started
            // and the flag is still false.
            if ((e.ScrollEventType == ScrollEventType.EndScroll) && isScrollingThumbTrack) {
                isScrollingThumbTrack = false;
                RaiseEndScrollThumbTrack();
            }
        }
    }
}
