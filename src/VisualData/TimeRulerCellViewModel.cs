/*
 * Model for one time-ruler tick: a start time and scale, hour and noon-or-midnight flags, and a
 * display time shifted into the owner ruler's time zone. Disposing it drops the owner, after which
 * TimeRuler is null and DisplayTime applies no offset.
 */
using System;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Scheduling.VisualData {
	public class TimeRulerCellViewModel : NotifyPropertyChangedBase, ISelectableInterval, IDisposable {
		public TimeRulerCellViewModel(TimeRulerViewModel owner, DateTime time, TimeSpan timeScale) {
			Owner = owner;
			Time = time;
			TimeScale = timeScale;
			var timeInterval = new TimeInterval(Time, TimeScale);
			IsHourBoundary = DateTimeHelper.IsHourStartBoundary(timeInterval);
			// DateTime ticks count from midnight, so this holds only at exactly 00:00 or 12:00.
			IsTimeDesignatorBoundary = Time.Ticks % TimeSpan.FromHours(12).Ticks == 0;
		}
		public TimeRulerViewModel Owner { get; private set; }
		public TimeRuler TimeRuler {
			get { return Owner != null ? Owner.TimeRuler : null; }
		}
		public TimeSpan TimeScale { get; private set; }
		public DateTime Time { get; private set; }
		/// <summary>
		/// The time of day that the cell shows: its time in its ruler's time zone.
		/// </summary>
		public DateTime DisplayTime {
			get {
				long ticks = (Time.TimeOfDay + (Owner == null ? TimeSpan.Zero : Owner.TimeZoneOffset)).Ticks % TimeSpan.TicksPerDay;
				// The remainder keeps the sign of the sum, so a negative sum is moved back into
				// the day: 01:00 with a -3 hour offset gives -2 hours, shown as 22:00, and 23:00
				// with +2 hours gives 01:00.
				return DateTime.MinValue.AddTicks(ticks < 0 ? ticks + TimeSpan.TicksPerDay : ticks);
			}
		}
		public bool IsHourBoundary { get; private set; }
		public bool IsTimeDesignatorBoundary { get; private set; }
		#region ISelectableInterval
		DateTimeRange ISelectableInterval.Interval {
			get { return DateTimeRange.Empty; }
		}
		ResourceItem ISelectableInterval.Resource {
			get { return ResourceItemEmpty.Resource; }
		}
		bool ISelectableInterval.IsSelected {
			get { return false; }
		}
		#endregion
		#region IDisposable implementation
		void IDisposable.Dispose() {
			Owner = null;
		}
		#endregion
	}
}
