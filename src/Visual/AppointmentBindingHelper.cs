/*
 * Pushes appointment display settings from a scheduler view onto appointment controls through an
 * IDataBinder. Each public Bind_ method first checks that the view is of the expected view type
 * and returns without binding otherwise. It then registers two groups of one-way bindings, one
 * shared and one specific to the control kind. Most bindings follow one pattern: the view
 * property's value is the fallback, and the control's own nullable setting wins when it is set.
 * The result goes into the matching Actual property. Day, month and timeline controls share the
 * SchedulerViewBase properties, while all-day and agenda controls read their own dedicated view
 * properties.
 */
using System;
using DevExpress.Mvvm.Native;

namespace DevExpress.Xpf.Scheduling.Visual {
	internal static class AppointmentBindingHelper {
		/// <summary>
		/// Each binding listens to the named view property and recomputes one Actual value. For
		/// example, if ShowStatus is null and the view's ShowAppointmentStatus is true,
		/// ActualShowStatus becomes true. If ShowStatus is false, ActualShowStatus stays false
		/// whatever the view holds. The casts to bool and string assume the view property holds a
		/// value of that type.
		/// </summary>
		static void BindCore_AppointmentControlBase(IDataBinder<AppointmentControlBase> binder) {
			binder.BindOneWay(null, SchedulerViewBase.ShowAppointmentStatusProperty.Name, (x, v) => x.ActualShowStatus = x.ShowStatus ?? (bool)v, true);
			binder.BindOneWay(null, SchedulerViewBase.ShowAppointmentIntervalProperty.Name, (x, v) => x.ActualShowInterval = x.ShowInterval ?? (bool)v, true);
			binder.BindOneWay(null, SchedulerViewBase.ShowAppointmentLocationProperty.Name, (x, v) => x.ActualShowLocation = x.ShowLocation ?? (bool)v, true);
			binder.BindOneWay(null, SchedulerViewBase.ShowAppointmentDescriptionProperty.Name, (x, v) => x.ActualShowDescription = x.ShowDescription ?? (bool)v, true);
			binder.BindOneWay(null, SchedulerViewBase.ShowAppointmentArrowImagesProperty.Name, (x, v) => x.ActualShowArrowImages = x.ShowArrowImages ?? (bool)v, true);
			binder.BindOneWay(null, SchedulerViewBase.ShowAppointmentRecurrenceImageProperty.Name, (x, v) => x.ActualShowRecurrenceImage = x.ShowRecurrenceImage ?? (bool)v, true);
			binder.BindOneWay(null, SchedulerViewBase.ShowAppointmentReminderImageProperty.Name, (x, v) => x.ActualShowReminderImage = x.ShowReminderImage ?? (bool)v, true);
			binder.BindOneWay(null, SchedulerViewBase.AppointmentIntervalStringFormatProperty.Name, (x, v) => x.ActualIntervalStringFormat = x.IntervalStringFormat ?? (string)v, true);
			binder.BindOneWay(null, SchedulerViewBase.AppointmentFullIntervalStringFormatProperty.Name, (x, v) => x.ActualFullIntervalStringFormat = x.FullIntervalStringFormat ?? (string)v, true);
		}
		/// <summary>
		/// Same coalescing as the shared set, but it reads the AgendaView properties of the same
		/// names. This lets agenda controls take their settings from the agenda view.
		/// </summary>
		static void BindCore_AppointmentControlBase_AgendaView(IDataBinder<AppointmentControlBase> binder) {
			binder.BindOneWay(null, AgendaView.ShowAppointmentStatusProperty.Name, (x, v) => x.ActualShowStatus = x.ShowStatus ?? (bool)v, true);
			binder.BindOneWay(null, AgendaView.ShowAppointmentIntervalProperty.Name, (x, v) => x.ActualShowInterval = x.ShowInterval ?? (bool)v, true);
			binder.BindOneWay(null, AgendaView.ShowAppointmentLocationProperty.Name, (x, v) => x.ActualShowLocation = x.ShowLocation ?? (bool)v, true);
			binder.BindOneWay(null, AgendaView.ShowAppointmentDescriptionProperty.Name, (x, v) => x.ActualShowDescription = x.ShowDescription ?? (bool)v, true);
			binder.BindOneWay(null, AgendaView.ShowAppointmentArrowImagesProperty.Name, (x, v) => x.ActualShowArrowImages = x.ShowArrowImages ?? (bool)v, true);
			binder.BindOneWay(null, AgendaView.ShowAppointmentRecurrenceImageProperty.Name, (x, v) => x.ActualShowRecurrenceImage = x.ShowRecurrenceImage ?? (bool)v, true);
			binder.BindOneWay(null, AgendaView.ShowAppointmentReminderImageProperty.Name, (x, v) => x.ActualShowReminderImage = x.ShowReminderImage ?? (bool)v, true);
			binder.BindOneWay(null, AgendaView.AppointmentIntervalStringFormatProperty.Name, (x, v) => x.ActualIntervalStringFormat = x.IntervalStringFormat ?? (string)v, true);
			binder.BindOneWay(null, AgendaView.AppointmentFullIntervalStringFormatProperty.Name, (x, v) => x.ActualFullIntervalStringFormat = x.FullIntervalStringFormat ?? (string)v, true);
		}
		/// <summary>
		/// Same coalescing pattern, sourced from the DayViewBase all-day properties. All-day
		/// appointments can therefore show status, interval, location and images differently from
		/// timed ones.
		/// </summary>
		static void BindCore_AllDayAppointmentControlBase(IDataBinder<AppointmentControlBase> binder) {
			binder.BindOneWay(null, DayViewBase.ShowAllDayAppointmentStatusProperty.Name, (x, v) => x.ActualShowStatus = x.ShowStatus ?? (bool)v, true);
			binder.BindOneWay(null, DayViewBase.ShowAllDayAppointmentIntervalProperty.Name, (x, v) => x.ActualShowInterval = x.ShowInterval ?? (bool)v, true);
			binder.BindOneWay(null, DayViewBase.ShowAllDayAppointmentLocationProperty.Name, (x, v) => x.ActualShowLocation = x.ShowLocation ?? (bool)v, true);
			binder.BindOneWay(null, DayViewBase.ShowAllDayAppointmentDescriptionProperty.Name, (x, v) => x.ActualShowDescription = x.ShowDescription ?? (bool)v, true);
			binder.BindOneWay(null, DayViewBase.ShowAllDayAppointmentArrowImagesProperty.Name, (x, v) => x.ActualShowArrowImages = x.ShowArrowImages ?? (bool)v, true);
			binder.BindOneWay(null, DayViewBase.ShowAllDayAppointmentRecurrenceImageProperty.Name, (x, v) => x.ActualShowRecurrenceImage = x.ShowRecurrenceImage ?? (bool)v, true);
			binder.BindOneWay(null, DayViewBase.ShowAllDayAppointmentReminderImageProperty.Name, (x, v) => x.ActualShowReminderImage = x.ShowReminderImage ?? (bool)v, true);
			binder.BindOneWay(null, DayViewBase.AllDayAppointmentIntervalStringFormatProperty.Name, (x, v) => x.ActualIntervalStringFormat = x.IntervalStringFormat ?? (string)v, true);
			binder.BindOneWay(null, DayViewBase.AllDayAppointmentFullIntervalStringFormatProperty.Name, (x, v) => x.ActualFullIntervalStringFormat = x.FullIntervalStringFormat ?? (string)v, true);
		}
		/// <summary>
		/// Every item handled by this binder must be an AppointmentControl, because each setter
		/// casts x to that type and a cast failure throws. Only the arrow text formats are bound
		/// here; they are coalesced like the other properties.
		/// </summary>
		static void BindCore_AppointmentControl(IDataBinder<AppointmentControlBase> binder) {
			binder.BindOneWay(null, SchedulerViewBase.AppointmentLeftArrowTextStringFormatProperty.Name, (x, v) => ((AppointmentControl)x).ActualLeftArrowTextStringFormat = ((AppointmentControl)x).LeftArrowTextStringFormat ?? (string)v, null);
			binder.BindOneWay(null, SchedulerViewBase.AppointmentRightArrowTextStringFormatProperty.Name, (x, v) => ((AppointmentControl)x).ActualRightArrowTextStringFormat = ((AppointmentControl)x).RightArrowTextStringFormat ?? (string)v, null);
		}
		static void BindCore_AllDayAppointmentControl(IDataBinder<AppointmentControlBase> binder) {
			binder.BindOneWay(null, DayViewBase.AllDayAppointmentLeftArrowTextStringFormatProperty.Name, (x, v) => ((AppointmentControl)x).ActualLeftArrowTextStringFormat = ((AppointmentControl)x).LeftArrowTextStringFormat ?? (string)v, null);
			binder.BindOneWay(null, DayViewBase.AllDayAppointmentRightArrowTextStringFormatProperty.Name, (x, v) => ((AppointmentControl)x).ActualRightArrowTextStringFormat = ((AppointmentControl)x).RightArrowTextStringFormat ?? (string)v, null);
		}
		/// <summary>
		/// Style, content template and template selector are passed to the control's SetXFromView
		/// methods rather than coalesced here, so any precedence between local and view values is
		/// decided inside those methods. The rest coalesce like the shared set. Items must be
		/// AgendaAppointmentControl, or the casts throw.
		/// </summary>
		static void BindCore_AgendaAppointmentControl(IDataBinder<AppointmentControlBase> binder) {
			binder.BindOneWay(null, AgendaView.AppointmentStyleProperty.Name, (x, v) => ((AgendaAppointmentControl)x).SetStyleFromView((System.Windows.Style)v), null);
			binder.BindOneWay(null, AgendaView.AppointmentContentTemplateProperty.Name, (x, v) => ((AgendaAppointmentControl)x).SetContentTemplateFromView((System.Windows.DataTemplate)v), null);
			binder.BindOneWay(null, AgendaView.AppointmentContentTemplateSelectorProperty.Name, (x, v) => ((AgendaAppointmentControl)x).SetContentTemplateSelectorFromView((System.Windows.Controls.DataTemplateSelector)v), null);
			binder.BindOneWay(null, AgendaView.AppointmentAllDayTextProperty.Name, (x, v) => ((AgendaAppointmentControl)x).ActualAllDayText = ((AgendaAppointmentControl)x).AllDayText ?? (string)v, null);
			binder.BindOneWay(null, AgendaView.ShowAppointmentLabelProperty.Name, (x, v) => ((AgendaAppointmentControl)x).ActualShowLabel = ((AgendaAppointmentControl)x).ShowLabel ?? (bool)v, true);
			binder.BindOneWay(null, AgendaView.ShowAppointmentResourceProperty.Name, (x, v) => ((AgendaAppointmentControl)x).ActualShowResource = ((AgendaAppointmentControl)x).ShowResource ?? (bool)v, true);
		}
		/// <summary>
		/// Returns true when the view's runtime type is T or derives from it. A null view makes
		/// GetType throw, so callers must pass a view.
		/// </summary>
		static bool IsViewType<T>(object view) where T : class {
			Type viewType = view.GetType();
			Type tType = typeof(T);
			return tType.IsAssignableFrom(viewType) || viewType == tType;
		}
		/// <summary>
		/// Binds only for views derived from DayViewBase. The shared properties are registered
		/// first, then the arrow text formats.
		/// </summary>
		public static void Bind_DayAppointmentControl(object view, IDataBinder<AppointmentControlBase> binder) {
			if(!IsViewType<DayViewBase>(view))
				return;
			BindCore_AppointmentControlBase(binder);
			BindCore_AppointmentControl(binder);
		}
		/// <summary>
		/// Also gated on DayViewBase, but it uses the all-day property sets, so all-day controls
		/// never see the regular appointment settings of the same view.
		/// </summary>
		public static void Bind_AllDayAppointmentControl(object view, IDataBinder<AppointmentControlBase> binder) {
			if(!IsViewType<DayViewBase>(view))
				return;
			BindCore_AllDayAppointmentControlBase(binder);
			BindCore_AllDayAppointmentControl(binder);
		}
		/// <summary>
		/// Same two groups as the day control, but applied only when the view is a MonthView.
		/// </summary>
		public static void Bind_MonthAppointmentControl(object view, IDataBinder<AppointmentControlBase> binder) {
			if(!IsViewType<MonthView>(view))
				return;
			BindCore_AppointmentControlBase(binder);
			BindCore_AppointmentControl(binder);
		}
		/// <summary>
		/// Same two groups as the day control, but applied only when the view is a TimelineView.
		/// </summary>
		public static void Bind_TimelineAppointmentControl(object view, IDataBinder<AppointmentControlBase> binder) {
			if(!IsViewType<TimelineView>(view))
				return;
			BindCore_AppointmentControlBase(binder);
			BindCore_AppointmentControl(binder);
		}
		/// <summary>
		/// Applied only for an AgendaView. It replaces the SchedulerViewBase set with the
		/// AgendaView set and adds the agenda-only bindings.
		/// </summary>
		public static void Bind_AgendaAppointmentControl(object view, IDataBinder<AppointmentControlBase> binder) {
			if(!IsViewType<AgendaView>(view))
				return;
			BindCore_AppointmentControlBase_AgendaView(binder);
			BindCore_AgendaAppointmentControl(binder);
		}
	}
}
