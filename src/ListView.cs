/*
 * A scheduler view that shows appointments without a time scale: it always reports one interval
 * from DateTime.MinValue to DateTime.MaxValue, its navigation does nothing, and it picks
 * appointments by type and visible resource instead of by date. Style dependency properties hold
 * styles for a grid control, a table view and each column. Two boolean properties decide whether
 * deleted and changed occurrences are shown, and toggling either one asks the scheduler for an
 * appointments-changed pass. When the scheduler requests an interval update, the visible intervals
 * are rebuilt from all appointment items and the appointment selection is re-synced against them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Scheduling.Input;

namespace DevExpress.Xpf.Scheduling {
	public class ListView : ListViewBase {
		/// <summary>
		/// Each field is assigned by the static constructor through an out argument. The style
		/// properties default to null.
		/// </summary>
		public static readonly DependencyProperty GridControlStyleProperty;
		public static readonly DependencyProperty TableViewStyleProperty;
		public static readonly DependencyProperty ColumnStyleTypeProperty;
		public static readonly DependencyProperty ColumnStyleSubjectProperty;
		public static readonly DependencyProperty ColumnStyleLocationProperty;
		public static readonly DependencyProperty ColumnStyleStatusProperty;
		public static readonly DependencyProperty ColumnStyleLabelProperty;
		public static readonly DependencyProperty ColumnStyleStartProperty;
		public static readonly DependencyProperty ColumnStyleEndProperty;
		public static readonly DependencyProperty ColumnStyleReminderProperty;
		public static readonly DependencyProperty ColumnStyleAllDayProperty;
		public static readonly DependencyProperty ColumnStyleDurationProperty;
		public static readonly DependencyProperty ColumnStyleRecurrenceProperty;
		public static readonly DependencyProperty ColumnStyleResourceProperty;
		/// <summary>
		/// This and ShowDeletedOccurrences default to false, so those occurrence types stay out of
		/// the list until set. CheckValidType reads both on every filter pass.
		/// </summary>
		public static readonly DependencyProperty ShowChangedOccurrencesProperty;
		public static readonly DependencyProperty ShowDeletedOccurrencesProperty;

		public Style GridControlStyle {
			get { return (Style)GetValue(GridControlStyleProperty); }
			set { SetValue(GridControlStyleProperty, value); }
		}
		public Style TableViewStyle {
			get { return (Style)GetValue(TableViewStyleProperty); }
			set { SetValue(TableViewStyleProperty, value); }
		}
		public Style ColumnStyleType {
			get { return (Style)GetValue(ColumnStyleTypeProperty); }
			set { SetValue(ColumnStyleTypeProperty, value); }
		}
		public Style ColumnStyleSubject {
			get { return (Style)GetValue(ColumnStyleSubjectProperty); }
			set { SetValue(ColumnStyleSubjectProperty, value); }
		}
		public Style ColumnStyleLocation {
			get { return (Style)GetValue(ColumnStyleLocationProperty); }
			set { SetValue(ColumnStyleLocationProperty, value); }
		}
		public Style ColumnStyleStatus {
			get { return (Style)GetValue(ColumnStyleStatusProperty); }
			set { SetValue(ColumnStyleStatusProperty, value); }
		}
		public Style ColumnStyleLabel {
			get { return (Style)GetValue(ColumnStyleLabelProperty); }
			set { SetValue(ColumnStyleLabelProperty, value); }
		}
		public Style ColumnStyleStart {
			get { return (Style)GetValue(ColumnStyleStartProperty); }
			set { SetValue(ColumnStyleStartProperty, value); }
		}
		public Style ColumnStyleEnd {
			get { return (Style)GetValue(ColumnStyleEndProperty); }
			set { SetValue(ColumnStyleEndProperty, value); }
		}
		public Style ColumnStyleReminder {
			get { return (Style)GetValue(ColumnStyleReminderProperty); }
			set { SetValue(ColumnStyleReminderProperty, value); }
		}
		public Style ColumnStyleAllDay {
			get { return (Style)GetValue(ColumnStyleAllDayProperty); }
			set { SetValue(ColumnStyleAllDayProperty, value); }
		}
		public Style ColumnStyleDuration {
			get { return (Style)GetValue(ColumnStyleDurationProperty); }
			set { SetValue(ColumnStyleDurationProperty, value); }
		}
		public Style ColumnStyleRecurrence {
			get { return (Style)GetValue(ColumnStyleRecurrenceProperty); }
			set { SetValue(ColumnStyleRecurrenceProperty, value); }
		}
		public Style ColumnStyleResource {
			get { return (Style)GetValue(ColumnStyleResourceProperty); }
			set { SetValue(ColumnStyleResourceProperty, value); }
		}
		public bool ShowChangedOccurrences {
			get { return (bool)GetValue(ShowChangedOccurrencesProperty); }
			set { SetValue(ShowChangedOccurrencesProperty, value); }
		}
		public bool ShowDeletedOccurrences {
			get { return (bool)GetValue(ShowDeletedOccurrencesProperty); }
			set { SetValue(ShowDeletedOccurrencesProperty, value); }
		}

		/// <summary>
		/// The fluent registrator writes each field through its out argument. Only the two Show
		/// properties get a change callback, and both route to the same handler.
		/// </summary>
		static ListView() {
			DevExpress.Mvvm.UI.Native.DependencyPropertyRegistrator<ListView>.New()
				.OverrideDefaultStyleKey()
				.Register(x => x.GridControlStyle, out GridControlStyleProperty, null)
				.Register(x => x.TableViewStyle, out TableViewStyleProperty, null)
				.Register(x => x.ColumnStyleType, out ColumnStyleTypeProperty, null)
				.Register(x => x.ColumnStyleSubject, out ColumnStyleSubjectProperty, null)
				.Register(x => x.ColumnStyleLocation, out ColumnStyleLocationProperty, null)
				.Register(x => x.ColumnStyleStatus, out ColumnStyleStatusProperty, null)
				.Register(x => x.ColumnStyleLabel, out ColumnStyleLabelProperty, null)
				.Register(x => x.ColumnStyleStart, out ColumnStyleStartProperty, null)
				.Register(x => x.ColumnStyleEnd, out ColumnStyleEndProperty, null)
				.Register(x => x.ColumnStyleReminder, out ColumnStyleReminderProperty, null)
				.Register(x => x.ColumnStyleAllDay, out ColumnStyleAllDayProperty, null)
				.Register(x => x.ColumnStyleDuration, out ColumnStyleDurationProperty, null)
				.Register(x => x.ColumnStyleRecurrence, out ColumnStyleRecurrenceProperty, null)
				.Register(x => x.ColumnStyleResource, out ColumnStyleResourceProperty, null)
				.Register(x => x.ShowChangedOccurrences, out ShowChangedOccurrencesProperty, false, x => x.OnShowChangedOrDeletedOccurrencesChanged())
				.Register(x => x.ShowDeletedOccurrences, out ShowDeletedOccurrencesProperty, false, x => x.OnShowChangedOrDeletedOccurrencesChanged());
		}

		/// <summary>
		/// Created once per view instance and returned unchanged by HitInfoBuilder.
		/// </summary>
		readonly ListHitInfoBuilder hitInfoBuilder = new ListHitInfoBuilder();

		/// <summary>
		/// Set here to the full DateTime range and never reassigned in this class, so
		/// VisibleInterval always spans every date.
		/// </summary>
		DevExpress.Mvvm.DateTimeRange visibleInterval = new DevExpress.Mvvm.DateTimeRange(DateTime.MinValue, DateTime.MaxValue);

		public override ViewType Type { get { return ViewType.ListView; } }
		internal override HitInfoBuilderBase HitInfoBuilder { get { return hitInfoBuilder; } }
		internal override DevExpress.Mvvm.DateTimeRange VisibleInterval { get { return visibleInterval; } }

		/// <summary>
		/// Does nothing while no visual data exists. Otherwise the work goes through the
		/// scheduler's action queue via Immediate, and the visual data is cast to
		/// ListViewVisualDataBase.
		/// </summary>
		internal override void MakeAppointmentVisible(AppointmentItem appointment) {
			if (VisualData != null)
				Scheduler.ActionQueue.Immediate(() => ((VisualData.ListViewVisualDataBase)VisualData).MakeAppointmentVisible(appointment));
		}

		/// <summary>
		/// Both navigation methods are empty because the view's single interval already covers all
		/// dates.
		/// </summary>
		public override void NavigateForward() { }
		public override void NavigateBackward() { }
		/// <summary>
		/// Only the UpdateIntervals action is handled, and only when a scheduler is attached, the
		/// view is active and the scheduler's inner intervals exist. Every other action is ignored
		/// here.
		/// </summary>
		internal override void Update(DevExpress.Xpf.Scheduling.Internal.UpdateActions actions) {
			if (Scheduler != null && IsActive && Scheduler.InnerVisibleIntervals != null)
				if (actions.Contains(DevExpress.Xpf.Scheduling.Internal.UpdateActions.UpdateIntervals))
					UpdateVisibleIntervals();
		}

		/// <summary>
		/// Replaces the visual data each time, the old one no longer following the selection; the
		/// casts in UpdateLayoutAppointments rely on this type.
		/// </summary>
		internal override void RecreateVisualData() {
			UnSubscribeSelection();
			VisualData = new VisualData.ListViewVisualData(this);
		}

		/// <summary>
		/// The interval argument is not used; filtering is by type and visible resources only. For
		/// example, a deleted occurrence on a visible resource still drops out while
		/// ShowDeletedOccurrences is false.
		/// </summary>
		internal override IEnumerable<AppointmentItem> GetLayoutAppointments(DevExpress.Mvvm.DateTimeRange interval) {
			return Scheduler.AppointmentItems.Where(a => CheckValidType(a.Type) && Scheduler.CheckValidAppointmentVisibleResources(a));
		}

		/// <summary>
		/// Yields exactly one range, the same full span as VisibleInterval.
		/// </summary>
		internal override IEnumerable<DevExpress.Mvvm.DateTimeRange> GetIntervals() {
			yield return new DevExpress.Mvvm.DateTimeRange(DateTime.MinValue, DateTime.MaxValue);
		}

		/// <summary>
		/// Because of the else-if, InvalidateAppointments wins when both actions are present, and
		/// UpdateAppointments runs only for a plain RaiseAppointmentsUpdated.
		/// </summary>
		internal override void UpdateLayoutAppointments(DevExpress.Xpf.Scheduling.Internal.SchedulerChangeActions actions) {
			if (actions.Contains(DevExpress.Xpf.Scheduling.Internal.SchedulerChangeActions.UpdateLayoutAppointments))
				((VisualData.ListViewVisualData)VisualData).InvalidateAppointments();
			else if (actions.Contains(DevExpress.Xpf.Scheduling.Internal.SchedulerChangeActions.RaiseAppointmentsUpdated))
				((VisualData.ListViewVisualData)VisualData).UpdateAppointments();
		}

		/// <summary>
		/// Normal and Pattern appointments always pass, and any type not named here fails. Since
		/// &amp;&amp; binds tighter than ||, each occurrence type is gated only by its own flag.
		/// For example, ChangedOccurrence with ShowChangedOccurrences false gives false, even if
		/// ShowDeletedOccurrences is true.
		/// </summary>
		bool CheckValidType(DevExpress.XtraScheduler.AppointmentType type) {
			return type == DevExpress.XtraScheduler.AppointmentType.Normal ||
				type == DevExpress.XtraScheduler.AppointmentType.Pattern ||
				type == DevExpress.XtraScheduler.AppointmentType.DeletedOccurrence && ShowDeletedOccurrences ||
				type == DevExpress.XtraScheduler.AppointmentType.ChangedOccurrence && ShowChangedOccurrences;
		}
		/// <summary>
		/// Starts empty. UpdateVisibleIntervals later fills this collection in place from the
		/// appointment items.
		/// </summary>
		protected override DevExpress.XtraScheduler.TimeIntervalCollection CreateInnerVisibleIntervals() {
			return new DevExpress.XtraScheduler.TimeIntervalCollection();
		}
		/// <summary>
		/// The intervals are built once from the current appointment items and bound one-way into
		/// the target, with each TimeInterval converted to a DateTimeRange. Disposing the returned
		/// object ends the binding.
		/// </summary>
		protected override IDisposable CreateVisibleIntervalsBinding(System.Collections.ObjectModel.ObservableCollection<DevExpress.Mvvm.DateTimeRange> targetVisibleIntervals) {
			var intervals = DevExpress.Xpf.Scheduling.Internal.VisibleIntervalsHelper.CreateAllAppointmentsIntervals(Scheduler.AppointmentItems);
			return DevExpress.Mvvm.CollectionBindingHelper.BindOneWay<DevExpress.Mvvm.DateTimeRange, DevExpress.XtraScheduler.TimeInterval>(targetVisibleIntervals, x => DevExpress.Xpf.Scheduling.Internal.DateTimeRangeHelper.ToDateTimeRange(x), intervals, false, true);
		}
		/// <summary>
		/// The guard repeats the check in Update, so the method is also safe if called on its own.
		/// </summary>
		void UpdateVisibleIntervals() {
			if (Scheduler == null || !IsActive)
				return;
			// This collection is updated in place rather than replaced, so the scheduler and the
			// selection controller keep working on the same instance.
			DevExpress.XtraScheduler.TimeIntervalCollection innerIntervals = Scheduler.InnerVisibleIntervals;
			DevExpress.Xpf.Scheduling.Internal.VisibleIntervalsHelper.Update(
				DevExpress.Xpf.Scheduling.Internal.VisibleIntervalsHelper.CreateAllAppointmentsIntervals(Scheduler.AppointmentItems),
				innerIntervals);
			// Runs after the helper's update so the selection is checked against the intervals
			// just rebuilt.
			Scheduler.AppointmentSelectionController.UpdateSelectedAppointmentsByIntervals(innerIntervals);
		}
		/// <summary>
		/// Asks the scheduler to queue or run an AppointmentsChanged pass, because CheckValidType's
		/// result depends on the flags that just changed. Nothing happens while the view is
		/// inactive or has no scheduler.
		/// </summary>
		void OnShowChangedOrDeletedOccurrencesChanged() {
			if (Scheduler != null && IsActive)
				Scheduler.QueueOrRunApplyChanges(DevExpress.Xpf.Scheduling.Internal.SchedulerChangeActions.AppointmentsChanged);
		}
	}
}
