/*
 * Receives date navigator callbacks and passes them to the scheduler's navigator style settings.
 * Only selection changes, and visible-range changes in month view, are acted on. ChangeView, Move
 * and Scroll do nothing.
 */
using DevExpress.Xpf.Editors.DateNavigator;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;

namespace DevExpress.Xpf.Scheduling.Internal {
    public class SchedulerNavigationCallbackService : INavigationCallbackService {
        private SchedulerDateNavigatorStyleSettings styleSettings;
        public SchedulerNavigationCallbackService(SchedulerDateNavigatorStyleSettings styleSettings) {
            // Throws when styleSettings is null, since both handling callbacks dereference it.
            DevExpress.Utils.Guard.ArgumentNotNull(styleSettings, "styleSettings");
            this.styleSettings = styleSettings;
        }
        public void ChangeView(DateNavigatorCalendarView state) {
        }
        public void Move(DateTime dateTime) {
        }
        public void Scroll(TimeSpan offset) {
        }
        public void Select(System.Collections.Generic.IList<DateTime> selectedDates) {
            this.styleSettings.SyncSchedulerWithNavigator(selectedDates);
        }
        public void VisibleDateRangeChanged(bool isScrolling) {
            // Visible-range changes are forwarded only while the navigator shows months.
            if (styleSettings.DateNavigator.CalendarView == DateNavigatorCalendarView.Month) {
                styleSettings.NavigatorVisibleDateRangeChanged(isScrolling);
            }
        }
    }
}
