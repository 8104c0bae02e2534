using System;
using System.ComponentModel;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// Edits an appointment's times and time zone beside the values of the base. Save writes all
	/// of them to the appointment, and adds a new one to the scheduler.
	/// </summary>
	public abstract class AppointmentEditViewModel : AppointmentEditViewModelBase {
		bool isTimeIntervalChanged;
		protected AppointmentEditViewModel(AppointmentItem appointment, SchedulerControl scheduler)
			: base(appointment, scheduler) {
		}
		public AppointmentEditTimeInterval TimeInterval { get { return GetProperty(() => TimeInterval); } private set { SetProperty(() => TimeInterval, value); } }
		protected internal override bool ArePropertiesChanged { get { return base.ArePropertiesChanged || isTimeIntervalChanged; } }
		protected override void Initialize(AppointmentItem appointment) {
			TimeInterval = new AppointmentEditTimeInterval(appointment.Start, appointment.End, appointment.AllDay, Scheduler.TimeZoneEngine);
			if(!string.IsNullOrEmpty(appointment.TimeZoneId))
				TimeInterval.TimeZone = TimeZoneInfo.FindSystemTimeZoneById(appointment.TimeZoneId);
			base.Initialize(appointment);
			isTimeIntervalChanged = false;
		}
		/// <summary>
		/// An occurrence that was edited becomes a changed occurrence of its series.
		/// </summary>
		protected virtual void ApplyChanges(AppointmentItem appointment) {
			if(appointment.Type == AppointmentType.Occurrence && ArePropertiesChanged)
				appointment.Type = AppointmentType.ChangedOccurrence;
			ApplyChangesCore(appointment);
			appointment.AllDay = TimeInterval.AllDay;
			appointment.Start = TimeInterval.Start;
			appointment.End = TimeInterval.Start + TimeInterval.InnerDuration;
			appointment.TimeZoneId = TimeInterval.TimeZone == null ? null : TimeInterval.TimeZone.Id;
			ApplyResources(appointment);
			ReplaceChangedCustomFields(appointment);
		}
		protected virtual void SaveAppointment() {
			ApplyChanges(Appointment);
			if(IsNewAppointment && Appointment.Type != AppointmentType.Occurrence)
				Scheduler.AppointmentItems.Add(Appointment);
			ClearPropertiesChanged();
		}
		protected override void ClearPropertiesChanged() {
			base.ClearPropertiesChanged();
			isTimeIntervalChanged = false;
		}
		protected override void SubscribePropertyChanged() {
			base.SubscribePropertyChanged();
			TimeInterval.PropertyChanged += OnTimeIntervalChanged;
		}
		protected override void UnSubscribePropertyChanged() {
			base.UnSubscribePropertyChanged();
			TimeInterval.PropertyChanged -= OnTimeIntervalChanged;
		}
		void OnTimeIntervalChanged(object sender, PropertyChangedEventArgs e) {
			isTimeIntervalChanged = true;
		}
	}
	/// <summary>
	/// The times of an appointment in its window. Moving the start keeps the length; an all-day
	/// interval covers whole days. TimeZone is the appointment's own zone, null for none.
	/// </summary>
	public class AppointmentEditTimeInterval : BindableBase, IDataErrorInfo {
		readonly TimeZoneEngine timeZoneEngine;
		DateTime start, end;
		bool allDay;
		TimeZoneInfo timeZone;
		public AppointmentEditTimeInterval(DateTime start, DateTime end, bool allDay, TimeZoneEngine timeZoneEngine) {
			this.start = start;
			this.end = end;
			this.allDay = allDay;
			this.timeZoneEngine = timeZoneEngine;
		}
		public DateTime Start {
			get { return start; }
			set {
				end += value - start;
				SetProperty(ref start, value, "Start", () => RaisePropertyChanged("End"));
			}
		}
		public DateTime End { get { return end; } set { SetProperty(ref end, value, "End"); } }
		public TimeSpan InnerDuration { get { return end - start; } }
		public bool AllDay {
			get { return allDay; }
			set {
				if(value)
					ToWholeDays();
				SetProperty(ref allDay, value, "AllDay");
			}
		}
		public TimeZoneInfo TimeZone { get { return timeZone; } set { SetProperty(ref timeZone, value, "TimeZone"); } }
		TimeZoneInfo DefaultTimeZone { get { return timeZoneEngine.DefaultAppointmentTimeZone ?? timeZoneEngine.OperationTimeZone; } }
		public bool IsDefaultTimeZone() {
			return timeZone != null && timeZone.Id == DefaultTimeZone.Id;
		}
		/// <summary>
		/// Gives the interval the default zone, unless it has its own.
		/// </summary>
		public void SetDefaultTimeZone() {
			TimeZone = timeZone ?? DefaultTimeZone;
		}
		/// <summary>
		/// Takes the times of interval, and whether it is all day.
		/// </summary>
		public void ApplyInterval(TimeInterval interval) {
			start = interval.Start;
			end = interval.End;
			AllDay = interval.AllDay;
			RaisePropertyChanged("Start");
			RaisePropertyChanged("End");
		}
		void ToWholeDays() {
			DateTime endDate = end.TimeOfDay == TimeSpan.Zero ? end : end.Date.AddDays(1);
			start = start.Date;
			end = endDate > start ? endDate : start.AddDays(1);
			RaisePropertyChanged("Start");
			RaisePropertyChanged("End");
		}
		public string Error { get { return end < start ? SchedulerLocalizer.GetString(SchedulerStringId.Msg_InvalidEndDate) : string.Empty; } }
		string IDataErrorInfo.this[string columnName] { get { return columnName == "End" ? Error : string.Empty; } }
	}
}
