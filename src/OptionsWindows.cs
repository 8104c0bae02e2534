/*
 * Stores seven Type-valued dependency properties that tell the scheduler which window type to use
 * for each of its dialogs: appointment editing, recurrence, time ruler, reminders, go-to-date, and
 * deleting or editing an occurrence. Every one of them defaults to null. The static constructor
 * registers them and fills the readonly fields through out parameters. The class only holds these
 * types; it creates no window itself.
 */
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using System;
using System.Windows;

namespace DevExpress.Xpf.Scheduling {
	using Res = Common.SchedulerLocalizer;
	public class OptionsWindows : SchedulerFreezableComponent {
		/// <summary>
		/// Filled only by the registration chain in the static constructor, through its out
		/// parameters.
		/// </summary>
		public static readonly DependencyProperty AppointmentWindowTypeProperty;
		public static readonly DependencyProperty DeleteOccurrenceWindowTypeProperty;
		public static readonly DependencyProperty EditOccurrenceWindowTypeProperty;
		public static readonly DependencyProperty GotoDateWindowTypeProperty;
		public static readonly DependencyProperty RecurrenceWindowTypeProperty;
		public static readonly DependencyProperty RemindersWindowTypeProperty;
		public static readonly DependencyProperty TimeRulerWindowTypeProperty;
		[DevExpressXpfSchedulingLocalizedDescription("OptionsWindowsAppointmentWindowType")]
		public Type AppointmentWindowType {
			get { return (Type)GetValue(AppointmentWindowTypeProperty); }
			set { SetValue(AppointmentWindowTypeProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsWindowsRecurrenceWindowType")]
		public Type RecurrenceWindowType {
			get { return (Type)GetValue(RecurrenceWindowTypeProperty); }
			set { SetValue(RecurrenceWindowTypeProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsWindowsTimeRulerWindowType")]
		public Type TimeRulerWindowType {
			get { return (Type)GetValue(TimeRulerWindowTypeProperty); }
			set { SetValue(TimeRulerWindowTypeProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsWindowsRemindersWindowType")]
		public Type RemindersWindowType {
			get { return (Type)GetValue(RemindersWindowTypeProperty); }
			set { SetValue(RemindersWindowTypeProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsWindowsGotoDateWindowType")]
		public Type GotoDateWindowType {
			get { return (Type)GetValue(GotoDateWindowTypeProperty); }
			set { SetValue(GotoDateWindowTypeProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsWindowsDeleteOccurrenceWindowType")]
		public Type DeleteOccurrenceWindowType {
			get { return (Type)GetValue(DeleteOccurrenceWindowTypeProperty); }
			set { SetValue(DeleteOccurrenceWindowTypeProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsWindowsEditOccurrenceWindowType")]
		public Type EditOccurrenceWindowType {
			get { return (Type)GetValue(EditOccurrenceWindowTypeProperty); }
			set { SetValue(EditOccurrenceWindowTypeProperty, value); }
		}
		/// <summary>
		/// All seven properties are registered with a typed null default. The casts to Type pick
		/// the right generic overload of Register.
		/// </summary>
		static OptionsWindows() {
			DependencyPropertyRegistrator<OptionsWindows>.New()
				.Register(x => x.AppointmentWindowType, out AppointmentWindowTypeProperty, (Type)null)
				.Register(x => x.RecurrenceWindowType, out RecurrenceWindowTypeProperty, (Type)null)
				.Register(x => x.TimeRulerWindowType, out TimeRulerWindowTypeProperty, (Type)null)
				.Register(x => x.RemindersWindowType, out RemindersWindowTypeProperty, (Type)null)
				.Register(x => x.GotoDateWindowType, out GotoDateWindowTypeProperty, (Type)null)
				.Register(x => x.DeleteOccurrenceWindowType, out DeleteOccurrenceWindowTypeProperty, (Type)null)
				.Register(x => x.EditOccurrenceWindowType, out EditOccurrenceWindowTypeProperty, (Type)null);
		}
		/// <summary>
		/// Nothing is set here, so every property reads null until it is assigned or bound.
		/// </summary>
		public OptionsWindows() {
		}
	}
}
