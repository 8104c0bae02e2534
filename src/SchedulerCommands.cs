/*
 * Publishes the scheduler's user actions as ICommand dependency properties that toolbars, menus
 * and key bindings can bind to. The static constructor registers every property with a null
 * default, and the instance constructor then fills each one with a DelegateCommand tied to a
 * private execute method and, for most, a matching can-execute method. Each pair reaches the
 * owning SchedulerControl through the Scheduler property and hands the work to its
 * WindowsBehavior, MouseHandler, ActiveView, clipboard controller or
 * AppointmentItemOperationHelper. The state most commands share is Scheduler.SelectedAppointments.
 * Several execute methods read element 0 unchecked and depend on their can-execute method having
 * required exactly one selected item first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI.Native;
using System.Windows.Input;
using System.Windows;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler.Native;
using System.Linq.Expressions;
namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// A freezable component that holds one replaceable command per scheduler action. Its behaviour
	/// comes from the owner it is attached to, so an instance does nothing useful until Owner is a
	/// SchedulerControl.
	/// </summary>
	public class SchedulerCommands : SchedulerFreezableComponent {
		/// <summary>
		/// Each of these identifiers is assigned only through the out parameters in the static
		/// constructor, so a property added here must also get a Register call there or it stays
		/// null.
		/// </summary>
		public static readonly DependencyProperty ShowNewAppointmentWindowCommandProperty;
		public static readonly DependencyProperty ShowNewAllDayAppointmentWindowCommandProperty;
		public static readonly DependencyProperty ShowNewRecurringAppointmentWindowCommandProperty;
		public static readonly DependencyProperty ShowNewRecurringAllDayAppointmentWindowCommandProperty;
		public static readonly DependencyProperty GoToTodayCommandProperty;
		public static readonly DependencyProperty GoToDateCommandProperty;
		public static readonly DependencyProperty ShowAppointmentWindowCommandProperty;
		public static readonly DependencyProperty ShowEditRecurrencePatternWindowCommandProperty;
		public static readonly DependencyProperty RestoreOccurrenceCommandProperty;
		public static readonly DependencyProperty ChangeStatusCommandProperty;
		public static readonly DependencyProperty ChangeLabelCommandProperty;
		public static readonly DependencyProperty DeleteAppointmentCommandProperty;
		public static readonly DependencyProperty DeleteAppointmentsCommandProperty;
		public static readonly DependencyProperty SaveNewAppointmentCommandProperty;
		public static readonly DependencyProperty SelectNextAppointmentCommandProperty;
		public static readonly DependencyProperty SelectPrevAppointmentCommandProperty;
		public static readonly DependencyProperty CustomizeTimeRulerCommandProperty;
		public static readonly DependencyProperty ChangeTimeScaleCommandProperty;
		public static readonly DependencyProperty MoveAppointmentsOnDropCommandProperty;
		public static readonly DependencyProperty CopyAppointmentsOnDropCommandProperty;
		public static readonly DependencyProperty CancelDropAppointmentsCommandProperty;
		public static readonly DependencyProperty ShowRemindersWindowCommandProperty;
		public static readonly DependencyProperty ViewZoomInCommandProperty;
		public static readonly DependencyProperty ViewZoomOutCommandProperty;
		public static readonly DependencyProperty NavigateViewBackwardCommandProperty;
		public static readonly DependencyProperty NavigateViewForwardCommandProperty;
		public static readonly DependencyProperty SwitchViewCommandProperty;
		public static readonly DependencyProperty ChangeGroupTypeCommandProperty;
		public static readonly DependencyProperty ChangeSnapToCellsModeCommandProperty;
		public static readonly DependencyProperty ChangeReminderTimeBeforeStartCommandProperty;
		public static readonly DependencyProperty OpenRecurrenceWindowCommandProperty;
		public static readonly DependencyProperty CopyToClipboardCommandProperty;
		public static readonly DependencyProperty PasteFromClipboardCommandProperty;
		public static readonly DependencyProperty CutToClipboardCommandProperty;
		public static readonly DependencyProperty ShowPrintPreviewCommandProperty;
		public static readonly DependencyProperty ShowPrintPreviewDialogCommandProperty;
		public static readonly DependencyProperty ShowRibbonPrintPreviewCommandProperty;
		public static readonly DependencyProperty ShowRibbonPrintPreviewDialogCommandProperty;
		/// <summary>
		/// The localized-description attributes key the designer text by a string id built from the
		/// property name. The four print-preview properties further down carry no such attribute.
		/// </summary>
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsShowNewAppointmentWindowCommand")]
		public ICommand ShowNewAppointmentWindowCommand { get { return (ICommand)GetValue(ShowNewAppointmentWindowCommandProperty); } set { SetValue(ShowNewAppointmentWindowCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsShowNewAllDayAppointmentWindowCommand")]
		public ICommand ShowNewAllDayAppointmentWindowCommand { get { return (ICommand)GetValue(ShowNewAllDayAppointmentWindowCommandProperty); } set { SetValue(ShowNewAllDayAppointmentWindowCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsShowNewRecurringAppointmentWindowCommand")]
		public ICommand ShowNewRecurringAppointmentWindowCommand { get { return (ICommand)GetValue(ShowNewRecurringAppointmentWindowCommandProperty); } set { SetValue(ShowNewRecurringAppointmentWindowCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsShowNewRecurringAllDayAppointmentWindowCommand")]
		public ICommand ShowNewRecurringAllDayAppointmentWindowCommand { get { return (ICommand)GetValue(ShowNewRecurringAllDayAppointmentWindowCommandProperty); } set { SetValue(ShowNewRecurringAllDayAppointmentWindowCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsGoToTodayCommand")]
		public ICommand GoToTodayCommand { get { return (ICommand)GetValue(GoToTodayCommandProperty); } set { SetValue(GoToTodayCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsGoToDateCommand")]
		public ICommand GoToDateCommand { get { return (ICommand)GetValue(GoToDateCommandProperty); } set { SetValue(GoToDateCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsShowAppointmentWindowCommand")]
		public ICommand ShowAppointmentWindowCommand { get { return (ICommand)GetValue(ShowAppointmentWindowCommandProperty); } set { SetValue(ShowAppointmentWindowCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsShowEditRecurrencePatternWindowCommand")]
		public ICommand ShowEditRecurrencePatternWindowCommand { get { return (ICommand)GetValue(ShowEditRecurrencePatternWindowCommandProperty); } set { SetValue(ShowEditRecurrencePatternWindowCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsRestoreOccurrenceCommand")]
		public ICommand RestoreOccurrenceCommand { get { return (ICommand)GetValue(RestoreOccurrenceCommandProperty); } set { SetValue(RestoreOccurrenceCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsChangeStatusCommand")]
		public ICommand ChangeStatusCommand { get { return (ICommand)GetValue(ChangeStatusCommandProperty); } set { SetValue(ChangeStatusCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsChangeLabelCommand")]
		public ICommand ChangeLabelCommand { get { return (ICommand)GetValue(ChangeLabelCommandProperty); } set { SetValue(ChangeLabelCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsDeleteAppointmentCommand")]
		public ICommand DeleteAppointmentCommand { get { return (ICommand)GetValue(DeleteAppointmentCommandProperty); } set { SetValue(DeleteAppointmentCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsDeleteAppointmentsCommand")]
		public ICommand DeleteAppointmentsCommand { get { return (ICommand)GetValue(DeleteAppointmentsCommandProperty); } set { SetValue(DeleteAppointmentsCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsSaveNewAppointmentCommand")]
		public ICommand SaveNewAppointmentCommand { get { return (ICommand)GetValue(SaveNewAppointmentCommandProperty); } set { SetValue(SaveNewAppointmentCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsSelectNextAppointmentCommand")]
		public ICommand SelectNextAppointmentCommand { get { return (ICommand)GetValue(SelectNextAppointmentCommandProperty); } set { SetValue(SelectNextAppointmentCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsSelectPrevAppointmentCommand")]
		public ICommand SelectPrevAppointmentCommand { get { return (ICommand)GetValue(SelectPrevAppointmentCommandProperty); } set { SetValue(SelectPrevAppointmentCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsCustomizeTimeRulerCommand")]
		public ICommand CustomizeTimeRulerCommand { get { return (ICommand)GetValue(CustomizeTimeRulerCommandProperty); } set { SetValue(CustomizeTimeRulerCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsChangeTimeScaleCommand")]
		public ICommand ChangeTimeScaleCommand { get { return (ICommand)GetValue(ChangeTimeScaleCommandProperty); } set { SetValue(ChangeTimeScaleCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsMoveAppointmentsOnDropCommand")]
		public ICommand MoveAppointmentsOnDropCommand { get { return (ICommand)GetValue(MoveAppointmentsOnDropCommandProperty); } set { SetValue(MoveAppointmentsOnDropCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsCopyAppointmentsOnDropCommand")]
		public ICommand CopyAppointmentsOnDropCommand { get { return (ICommand)GetValue(CopyAppointmentsOnDropCommandProperty); } set { SetValue(CopyAppointmentsOnDropCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsCancelDropAppointmentsCommand")]
		public ICommand CancelDropAppointmentsCommand { get { return (ICommand)GetValue(CancelDropAppointmentsCommandProperty); } set { SetValue(CancelDropAppointmentsCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsShowRemindersWindowCommand")]
		public ICommand ShowRemindersWindowCommand { get { return (ICommand)GetValue(ShowRemindersWindowCommandProperty); } set { SetValue(ShowRemindersWindowCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsViewZoomInCommand")]
		public ICommand ViewZoomInCommand { get { return (ICommand)GetValue(ViewZoomInCommandProperty); } set { SetValue(ViewZoomInCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsViewZoomOutCommand")]
		public ICommand ViewZoomOutCommand { get { return (ICommand)GetValue(ViewZoomOutCommandProperty); } set { SetValue(ViewZoomOutCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsNavigateViewBackwardCommand")]
		public ICommand NavigateViewBackwardCommand { get { return (ICommand)GetValue(NavigateViewBackwardCommandProperty); } set { SetValue(NavigateViewBackwardCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsNavigateViewForwardCommand")]
		public ICommand NavigateViewForwardCommand { get { return (ICommand)GetValue(NavigateViewForwardCommandProperty); } set { SetValue(NavigateViewForwardCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsSwitchViewCommand")]
		public ICommand SwitchViewCommand { get { return (ICommand)GetValue(SwitchViewCommandProperty); } set { SetValue(SwitchViewCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsChangeGroupTypeCommand")]
		public ICommand ChangeGroupTypeCommand { get { return (ICommand)GetValue(ChangeGroupTypeCommandProperty); } set { SetValue(ChangeGroupTypeCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsChangeSnapToCellsModeCommand")]
		public ICommand ChangeSnapToCellsModeCommand { get { return (ICommand)GetValue(ChangeSnapToCellsModeCommandProperty); } set { SetValue(ChangeSnapToCellsModeCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsChangeReminderTimeBeforeStartCommand")]
		public ICommand ChangeReminderTimeBeforeStartCommand { get { return (ICommand)GetValue(ChangeReminderTimeBeforeStartCommandProperty); } set { SetValue(ChangeReminderTimeBeforeStartCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsOpenRecurrenceWindowCommand")]
		public ICommand OpenRecurrenceWindowCommand { get { return (ICommand)GetValue(OpenRecurrenceWindowCommandProperty); } set { SetValue(OpenRecurrenceWindowCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsCopyToClipboardCommand")]
		public ICommand CopyToClipboardCommand { get { return (ICommand)GetValue(CopyToClipboardCommandProperty); } set { SetValue(CopyToClipboardCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsPasteFromClipboardCommand")]
		public ICommand PasteFromClipboardCommand { get { return (ICommand)GetValue(PasteFromClipboardCommandProperty); } set { SetValue(PasteFromClipboardCommandProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerCommandsCutToClipboardCommand")]
		public ICommand CutToClipboardCommand { get { return (ICommand)GetValue(CutToClipboardCommandProperty); } set { SetValue(CutToClipboardCommandProperty, value); } }
		/// <summary>
		/// The four print-preview commands all call ShowPrintPreview with the command parameter as
		/// the ReportTemplate and null as the second argument. They differ only in the two trailing
		/// flags: (false,false), (true,false), (false,true) and (true,true), in the order their
		/// names add Dialog and Ribbon.
		/// </summary>
		public ICommand ShowPrintPreviewCommand { get { return (ICommand)GetValue(ShowPrintPreviewCommandProperty); } set { SetValue(ShowPrintPreviewCommandProperty, value); } }
		public ICommand ShowPrintPreviewDialogCommand { get { return (ICommand)GetValue(ShowPrintPreviewDialogCommandProperty); } set { SetValue(ShowPrintPreviewDialogCommandProperty, value); } }
		public ICommand ShowRibbonPrintPreviewCommand { get { return (ICommand)GetValue(ShowRibbonPrintPreviewCommandProperty); } set { SetValue(ShowRibbonPrintPreviewCommandProperty, value); } }
		public ICommand ShowRibbonPrintPreviewDialogCommand { get { return (ICommand)GetValue(ShowRibbonPrintPreviewDialogCommandProperty); } set { SetValue(ShowRibbonPrintPreviewDialogCommandProperty, value); } }
		/// <summary>
		/// Registration runs once per type and overrides the default style key, so the component
		/// picks up a style keyed to its own type. Each Register call passes null as the default,
		/// which means a command exists only on instances and comes from the instance constructor,
		/// never from metadata.
		/// </summary>
		static SchedulerCommands() {
			var dProps = DependencyPropertyRegistrator<SchedulerCommands>.New()
				.OverrideDefaultStyleKey()
				.Register(x => x.ShowNewAppointmentWindowCommand, out ShowNewAppointmentWindowCommandProperty, null)
				.Register(x => x.ShowNewAllDayAppointmentWindowCommand, out ShowNewAllDayAppointmentWindowCommandProperty, null)
				.Register(x => x.ShowNewRecurringAppointmentWindowCommand, out ShowNewRecurringAppointmentWindowCommandProperty, null)
				.Register(x => x.ShowNewRecurringAllDayAppointmentWindowCommand, out ShowNewRecurringAllDayAppointmentWindowCommandProperty, null)
				.Register(x => x.GoToTodayCommand, out GoToTodayCommandProperty, null)
				.Register(x => x.GoToDateCommand, out GoToDateCommandProperty, null)
				.Register(x => x.ShowAppointmentWindowCommand, out ShowAppointmentWindowCommandProperty, null)
				.Register(x => x.ShowEditRecurrencePatternWindowCommand, out ShowEditRecurrencePatternWindowCommandProperty, null)
				.Register(x => x.RestoreOccurrenceCommand, out RestoreOccurrenceCommandProperty, null)
				.Register(x => x.ChangeStatusCommand, out ChangeStatusCommandProperty, null)
				.Register(x => x.ChangeLabelCommand, out ChangeLabelCommandProperty, null)
				.Register(x => x.DeleteAppointmentCommand, out DeleteAppointmentCommandProperty, null)
				.Register(x => x.DeleteAppointmentsCommand, out DeleteAppointmentsCommandProperty, null)
				.Register(x => x.SaveNewAppointmentCommand, out SaveNewAppointmentCommandProperty, null)
				.Register(x => x.SelectNextAppointmentCommand, out SelectNextAppointmentCommandProperty, null)
				.Register(x => x.SelectPrevAppointmentCommand, out SelectPrevAppointmentCommandProperty, null)
				.Register(x => x.CustomizeTimeRulerCommand, out CustomizeTimeRulerCommandProperty, null)
				.Register(x => x.ChangeTimeScaleCommand, out ChangeTimeScaleCommandProperty, null)
				.Register(x => x.MoveAppointmentsOnDropCommand, out MoveAppointmentsOnDropCommandProperty, null)
				.Register(x => x.CopyAppointmentsOnDropCommand, out CopyAppointmentsOnDropCommandProperty, null)
				.Register(x => x.CancelDropAppointmentsCommand, out CancelDropAppointmentsCommandProperty, null)
				.Register(x => x.ShowRemindersWindowCommand, out ShowRemindersWindowCommandProperty, null)
				.Register(x => x.ViewZoomInCommand, out ViewZoomInCommandProperty, null)
				.Register(x => x.ViewZoomOutCommand, out ViewZoomOutCommandProperty, null)
				.Register(x => x.NavigateViewBackwardCommand, out NavigateViewBackwardCommandProperty, null)
				.Register(x => x.NavigateViewForwardCommand, out NavigateViewForwardCommandProperty, null)
				.Register(x => x.SwitchViewCommand, out SwitchViewCommandProperty, null)
				.Register(x => x.ChangeGroupTypeCommand, out ChangeGroupTypeCommandProperty, null)
				.Register(x => x.ChangeSnapToCellsModeCommand, out ChangeSnapToCellsModeCommandProperty, null)
				.Register(x => x.ChangeReminderTimeBeforeStartCommand, out ChangeReminderTimeBeforeStartCommandProperty, null)
				.Register(x => x.OpenRecurrenceWindowCommand, out OpenRecurrenceWindowCommandProperty, null)
				.Register(x => x.CopyToClipboardCommand, out CopyToClipboardCommandProperty, null)
				.Register(x => x.PasteFromClipboardCommand, out PasteFromClipboardCommandProperty, null)
				.Register(x => x.CutToClipboardCommand, out CutToClipboardCommandProperty, null)
				.Register(x => x.ShowPrintPreviewCommand, out ShowPrintPreviewCommandProperty, null)
				.Register(x => x.ShowPrintPreviewDialogCommand, out ShowPrintPreviewDialogCommandProperty, null)
				.Register(x => x.ShowRibbonPrintPreviewCommand, out ShowRibbonPrintPreviewCommandProperty, null)
				.Register(x => x.ShowRibbonPrintPreviewDialogCommand, out ShowRibbonPrintPreviewDialogCommandProperty, null);
		}
		/// <summary>
		/// SetCurrentValue installs the default commands without turning them into local values. An
		/// application can still replace any of them by setting or binding the property, and the
		/// replacement wins.
		/// </summary>
		public SchedulerCommands() {
			// GoToToday, GoToDate, CustomizeTimeRuler, ChangeTimeScale, navigation and group-type
			// commands pass can-execute methods that return true, so they are always enabled. Any
			// guarding happens inside the execute method.
			SetCurrentValue(GoToTodayCommandProperty, new DelegateCommand(GoToToday, CanGoToToday));
			SetCurrentValue(GoToDateCommandProperty, new DelegateCommand(GoToDate, CanGoToDate));
			SetCurrentValue(ShowNewAppointmentWindowCommandProperty, new DelegateCommand(ShowNewAppointmentWindow, CanShowNewAppointmentWindow));
			SetCurrentValue(ShowNewAllDayAppointmentWindowCommandProperty, new DelegateCommand(ShowNewAllDayAppointmentWindow, CanShowNewAllDayAppointmentWindow));
			SetCurrentValue(ShowNewRecurringAppointmentWindowCommandProperty, new DelegateCommand(ShowNewRecurringAppointmentWindow, CanShowNewRecurringAppointmentWindow));
			SetCurrentValue(ShowNewRecurringAllDayAppointmentWindowCommandProperty, new DelegateCommand(ShowNewRecurringAllDayAppointmentWindow, CanShowNewRecurringAllDayAppointmentWindow));
			SetCurrentValue(ShowAppointmentWindowCommandProperty, new DelegateCommand(ShowAppointmentWindow, CanShowAppointmentWindow));
			SetCurrentValue(ShowEditRecurrencePatternWindowCommandProperty, new DelegateCommand(ShowEditRecurrencePatternWindow, CanShowEditRecurrencePatternWindow));
			SetCurrentValue(RestoreOccurrenceCommandProperty, new DelegateCommand(RestoreOccurrence, CanRestoreOccurrence));
			// Status and label commands take the new id as an untyped object parameter and assign
			// it as given, with no conversion.
			SetCurrentValue(ChangeStatusCommandProperty, new DelegateCommand<object>(ChangeStatus, CanChangeStatus));
			SetCurrentValue(ChangeLabelCommandProperty, new DelegateCommand<object>(ChangeLabel, CanChangeLabel));
			SetCurrentValue(DeleteAppointmentCommandProperty, new DelegateCommand<AppointmentItem>(DeleteAppointment, CanDeleteAppointment));
			SetCurrentValue(DeleteAppointmentsCommandProperty, new DelegateCommand(DeleteAppointments, CanDeleteAppointments));
			// SaveNewAppointment and the two selection commands are built without a can-execute
			// method, so DelegateCommand treats them as always executable.
			SetCurrentValue(SaveNewAppointmentCommandProperty, new DelegateCommand<AppointmentItem>(SaveNewAppointment));
			SetCurrentValue(SelectNextAppointmentCommandProperty, new DelegateCommand<AppointmentItem>(SelectNextAppointment));
			SetCurrentValue(SelectPrevAppointmentCommandProperty, new DelegateCommand<AppointmentItem>(SelectPrevAppointment));
			SetCurrentValue(CustomizeTimeRulerCommandProperty, new DelegateCommand(CustomizeTimeRuler, CanCustomizeTimeRuler));
			// Parameterised commands such as this one are typed, so the command parameter must
			// convert to TimeSpan, Type, SchedulerGroupType or SnapToCellsMode respectively.
			SetCurrentValue(ChangeTimeScaleCommandProperty, new DelegateCommand<TimeSpan>(ChangeTimeScale, CanChangeTimeScale));
			SetCurrentValue(MoveAppointmentsOnDropCommandProperty, new DelegateCommand(MoveAppointmentsOnDrop, CanMoveAppointmentsOnDrop));
			SetCurrentValue(CopyAppointmentsOnDropCommandProperty, new DelegateCommand(CopyAppointmentsOnDrop, CanCopyAppointmentsOnDrop));
			SetCurrentValue(CancelDropAppointmentsCommandProperty, new DelegateCommand(CancelDropAppointments, CanCancelDropAppointments));
			SetCurrentValue(ShowRemindersWindowCommandProperty, new DelegateCommand(ShowRemindersWindow, CanShowRemindersWindow));
			SetCurrentValue(ViewZoomInCommandProperty, new DelegateCommand(ViewZoomIn, CanViewZoomIn));
			SetCurrentValue(ViewZoomOutCommandProperty, new DelegateCommand(ViewZoomOut, CanViewZoomOut));
			SetCurrentValue(NavigateViewBackwardCommandProperty, new DelegateCommand(NavigateViewBackward, CanNavigateViewBackward));
			SetCurrentValue(NavigateViewForwardCommandProperty, new DelegateCommand(NavigateViewForward, CanNavigateViewForward));
			SetCurrentValue(SwitchViewCommandProperty, new DelegateCommand<Type>(SwitchView, CanSwitchView));
			SetCurrentValue(ChangeGroupTypeCommandProperty, new DelegateCommand<XtraScheduler.SchedulerGroupType>(ChangeGroupType, CanChangeGroupType));
			SetCurrentValue(ChangeSnapToCellsModeCommandProperty, new DelegateCommand<SnapToCellsMode>(ChangeSnapToCellsMode, CanChangeSnapToCellsMode));
			SetCurrentValue(ChangeReminderTimeBeforeStartCommandProperty, new DelegateCommand<TimeSpan>(ChangeReminderTimeBeforeStart, CanChangeReminderTimeBeforeStart));
			SetCurrentValue(OpenRecurrenceWindowCommandProperty, new DelegateCommand(OpenRecurrenceWindow, CanOpenRecurrenceWindow));
			SetCurrentValue(CopyToClipboardCommandProperty, new DelegateCommand(CopyToClipboard, CanCopyToClipboard));
			// This is the only command that passes false as the third DelegateCommand argument. In
			// DevExpress.Mvvm that argument decides whether CanExecute is requeried through
			// CommandManager, so its enabled state refreshes differently from the others.
			SetCurrentValue(PasteFromClipboardCommandProperty, new DelegateCommand(PasteFromClipboard, CanPasteFromClipboard, false));
			SetCurrentValue(CutToClipboardCommandProperty, new DelegateCommand(CutToClipboard, CanCutToClipbard));
			// The print-preview lambdas dereference Scheduler at execute time, not at
			// construction, so they see whichever owner is attached when invoked.
			SetCurrentValue(ShowPrintPreviewCommandProperty, new DelegateCommand<ReportTemplate>(x => { Scheduler.ShowPrintPreview(x, null, false, false); }));
			SetCurrentValue(ShowPrintPreviewDialogCommandProperty, new DelegateCommand<ReportTemplate>(x => { Scheduler.ShowPrintPreview(x, null, true, false); }));
			SetCurrentValue(ShowRibbonPrintPreviewCommandProperty, new DelegateCommand<ReportTemplate>(x => { Scheduler.ShowPrintPreview(x, null, false, true); }));
			SetCurrentValue(ShowRibbonPrintPreviewDialogCommandProperty, new DelegateCommand<ReportTemplate>(x => { Scheduler.ShowPrintPreview(x, null, true, true); }));
		}
		/// <summary>
		/// Casts the base class's Owner on every access. Apart from GoToDate, the methods below use
		/// the result without a null check and so expect an owner to be set.
		/// </summary>
		SchedulerControl Scheduler { get { return (SchedulerControl)Owner; } }
		/// <summary>
		/// The four new-appointment commands pass two flags, in the order (allDay, recurring) as
		/// their names pair up, to both the window call and the matching CanCreateAppointment
		/// check. Any edit must keep each execute and can-execute pair on identical flags.
		/// </summary>
		void ShowNewAppointmentWindow() {
			Scheduler.WindowsBehavior.ShowNewAppointmentWindow(false, false);
		}
		bool CanShowNewAppointmentWindow() {
			return AppointmentItemOperationHelper.CanCreateAppointment(Scheduler, false, false);
		}
		void ShowNewAllDayAppointmentWindow() {
			Scheduler.WindowsBehavior.ShowNewAppointmentWindow(true, false);
		}
		bool CanShowNewAllDayAppointmentWindow() {
			return AppointmentItemOperationHelper.CanCreateAppointment(Scheduler, true, false);
		}
		void ShowNewRecurringAppointmentWindow() {
			Scheduler.WindowsBehavior.ShowNewAppointmentWindow(false, true);
		}
		bool CanShowNewRecurringAppointmentWindow() {
			return AppointmentItemOperationHelper.CanCreateAppointment(Scheduler, false, true);
		}
		void ShowNewRecurringAllDayAppointmentWindow() {
			Scheduler.WindowsBehavior.ShowNewAppointmentWindow(true, true);
		}
		bool CanShowNewRecurringAllDayAppointmentWindow() {
			return AppointmentItemOperationHelper.CanCreateAppointment(Scheduler, true, true);
		}
		void GoToToday() {
			// Today is computed in the scheduler's own time zone rather than the machine's. For
			// example, local 23:30 at UTC+1 converted to a scheduler zone of UTC+3 becomes 01:30,
			// so navigation lands on the next calendar day.
			GoToDateHelper.GoToDate(Scheduler, TimeZoneEngine.ConvertTime(DateTime.Now, TimeZoneEngine.Local, Scheduler.ActualTimeZone));
		}
		bool CanGoToToday() {
			return true;
		}
		/// <summary>
		/// GoToDate is the only handler that tolerates a missing owner or active view type; it
		/// returns silently in both cases.
		/// </summary>
		void GoToDate() {
			if (Scheduler == null)
				return;
			var viewType = Scheduler.ActiveViewType;
			if (viewType == null)
				return;
			// The date offered as the window's initial value depends on the view. List view uses
			// Scheduler.Start, agenda view uses the start of its visible interval, and every other
			// view reads the date from the cell under the mouse, as the comment below explains.
			switch(viewType.Value) {
				case ViewType.ListView:
					Scheduler.WindowsBehavior.ShowGotoDateWindow(Scheduler.Start.Date);
					break;
				case ViewType.AgendaView:
					// The cast assumes that an AgendaView view type always means the active view
					// object is an AgendaView.
					Scheduler.WindowsBehavior.ShowGotoDateWindow(((AgendaView)Scheduler.ActiveView).VisibleInterval.Start.Date);
					break;
				default: {
						// Other views take the date from the layout cell under the mouse. With no
						// hit info, or over the time ruler, which has no date, no window is shown.
						ISchedulerHitInfo currentInfo = Scheduler.MouseHandler.CurrentLayoutHitInfo;
						if ((currentInfo != null) && currentInfo.HitTestType != SchedulerHitTestType.Ruler)
							Scheduler.WindowsBehavior.ShowGotoDateWindow(currentInfo.ViewModel.Interval.Start.Date);
						break;
					}
			}
		}
		bool CanGoToDate() {
			return true;
		}
		/// <summary>
		/// Index 0 is safe only because CanShowAppointmentWindow admits exactly one selected item.
		/// Invoking this command directly while the selection is empty would throw.
		/// </summary>
		void ShowAppointmentWindow() {
			Scheduler.WindowsBehavior.ShowAppointmentWindow(Scheduler.SelectedAppointments[0], false);
		}
		/// <summary>
		/// The window is enabled only for a single selection that the helper also reports as
		/// editable, so a multi-selection disables it even if every item is editable.
		/// </summary>
		bool CanShowAppointmentWindow() {
			ObservableCollection<AppointmentItem> selectedAppointments = Scheduler.SelectedAppointments;
			if(selectedAppointments.Count != 1)
				return false;
			return AppointmentItemOperationHelper.CanEditAppointment(Scheduler, selectedAppointments[0]);
		}
		void ShowEditRecurrencePatternWindow() {
			// This opens the pattern rather than the selected occurrence.
			Scheduler.WindowsBehavior.ShowAppointmentWindow(Scheduler.GetPattern(Scheduler.SelectedAppointments[0]), false);
		}
		bool CanShowEditRecurrencePatternWindow() {
			ObservableCollection<AppointmentItem> selectedAppointments = Scheduler.SelectedAppointments;
			// It is disabled when recurrence is unsupported, when the selection is not exactly
			// one item, or when that item has no pattern to open.
			if(selectedAppointments.Count != 1 || !AppointmentItemOperationHelper.IsRecurrenceSupported(Scheduler) || Scheduler.GetPattern(selectedAppointments[0]) == null)
				return false;
			return AppointmentItemOperationHelper.CanEditAppointment(Scheduler, selectedAppointments[0]);
		}
		void RestoreOccurrence() {
			// Restoring works by setting the type back to Occurrence on the selected item.
			// CanRestoreOccurrence has already established that it is a changed or deleted
			// occurrence.
			Scheduler.SelectedAppointments[0].Type = XtraScheduler.AppointmentType.Occurrence;
		}
		/// <summary>
		/// Enabled only when every link in this chain holds. There must be exactly one selected
		/// item, recurrence must be supported, and the item must be a ChangedOccurrence or
		/// DeletedOccurrence that is editable. Its pattern must also be found, and the helper must
		/// report no conflicts between the item and the occurrence-or-exception the pattern yields
		/// at item.RecurrenceIndex.
		/// </summary>
		bool CanRestoreOccurrence() {
			ObservableCollection<AppointmentItem> selectedAppointments = Scheduler.SelectedAppointments;
			if (selectedAppointments.Count != 1 || !AppointmentItemOperationHelper.IsRecurrenceSupported(Scheduler))
				return false;
			// This rereads SelectedAppointments[0] from the scheduler rather than the local copy.
			// It is the same collection, so the count check above still covers it.
			AppointmentItem item = Scheduler.SelectedAppointments[0];
			if ((item.Type != XtraScheduler.AppointmentType.ChangedOccurrence &&
				item.Type != XtraScheduler.AppointmentType.DeletedOccurrence) ||
				!AppointmentItemOperationHelper.CanEditAppointment(Scheduler, item))
				return false;
			AppointmentItem pattern = Scheduler.GetPattern(item);
			if (pattern == null)
				return false;
			return AppointmentItemOperationHelper.AreConflictsResolved(Scheduler, item, Scheduler.GetOccurrenceOrException(pattern, item.RecurrenceIndex));
		}
		/// <summary>
		/// The command is enabled when the helper accepts the whole selection. Execution still
		/// checks each item and skips any that cannot be edited instead of failing.
		/// </summary>
		void ChangeStatus(object statusId) {
			DoActionForSelectedAppointments((AppointmentItem a) => { 
				if(AppointmentItemOperationHelper.CanEditAppointment(Scheduler, a))
					a.StatusId = statusId; 
			});
		}
		bool CanChangeStatus(object statusId) {
			return AppointmentItemOperationHelper.CanEditAppointments(Scheduler, Scheduler.SelectedAppointments);
		}
		/// <summary>
		/// Mirrors ChangeStatus, writing LabelId. The same id object is assigned to every editable
		/// selected appointment.
		/// </summary>
		void ChangeLabel(object labelId) {
			DoActionForSelectedAppointments((AppointmentItem a) => {
				if (AppointmentItemOperationHelper.CanEditAppointment(Scheduler, a)) 
					a.LabelId = labelId;
			});
		}
		bool CanChangeLabel(object labelId) {
			return AppointmentItemOperationHelper.CanEditAppointments(Scheduler, Scheduler.SelectedAppointments);
		}
		/// <summary>
		/// Base appointments are removed outright. A non-base item with a pattern opens the
		/// delete-occurrence window, which leaves the choice of removing one occurrence or the
		/// series to that window. A non-base item without a pattern is left untouched.
		/// </summary>
		void DeleteAppointment(AppointmentItem appointmentItem) {
			if(appointmentItem.IsBase)
				Scheduler.RemoveAppointment(appointmentItem);
			else if(Scheduler.GetPattern(appointmentItem) != null)
				Scheduler.WindowsBehavior.ShowDeleteOccurrenceWindow(appointmentItem);
		}
		bool CanDeleteAppointment(AppointmentItem appointmentItem) {
			return AppointmentItemOperationHelper.CanDeleteAppointment(Scheduler, appointmentItem);
		}
		/// <summary>
		/// Each selected item is rechecked with CanDeleteAppointment before it goes through
		/// DeleteAppointment. Its base-versus-occurrence branching therefore applies item by item,
		/// and one item may be removed while another opens a window.
		/// </summary>
		void DeleteAppointments() {
			DoActionForSelectedAppointments((AppointmentItem a) => {
				if (AppointmentItemOperationHelper.CanDeleteAppointment(Scheduler, a)) 
					DeleteAppointment(a);
			});
		}
		bool CanDeleteAppointments() {
			return AppointmentItemOperationHelper.CanDeleteAppointments(Scheduler, Scheduler.SelectedAppointments);
		}
		/// <summary>
		/// Iterates a snapshot list rather than SelectedAppointments itself. An action that changes
		/// the selection, as a removal may, then cannot disturb the loop or cause items to be
		/// skipped.
		/// </summary>
		void DoActionForSelectedAppointments(Action<AppointmentItem> action) {
			List<AppointmentItem> selectedAppointments= new List<AppointmentItem>(Scheduler.SelectedAppointments);
			foreach(AppointmentItem item in selectedAppointments)
				action(item);
		}
		/// <summary>
		/// Uses CurrentHitInfo, not the CurrentLayoutHitInfo that GoToDate reads. The window opens
		/// only when the hit is on the ruler and its view model is a TimeRulerCellViewModel;
		/// otherwise the call is a no-op.
		/// </summary>
		void CustomizeTimeRuler() {
			ISchedulerHitInfo currentInfo = Scheduler.MouseHandler.CurrentHitInfo;
			if(currentInfo != null && currentInfo.HitTestType == SchedulerHitTestType.Ruler) {
				TimeRulerCellViewModel model = currentInfo.ViewModel as TimeRulerCellViewModel;
				if(model != null)
					Scheduler.WindowsBehavior.ShowCustomizeTimeRulerWindow(model.TimeRuler);
			}
		}
		bool CanCustomizeTimeRuler() {
			return true;
		}
		/// <summary>
		/// Only views derived from DayViewBase have a time scale. In any other active view the
		/// parameter is ignored without error.
		/// </summary>
		void ChangeTimeScale(TimeSpan timeScale) {
			DayViewBase dayView = Scheduler.ActiveView as DayViewBase;
			if(dayView != null)
				dayView.TimeScale = timeScale;
		}
		bool CanChangeTimeScale(TimeSpan timeScale) {
			return true;
		}
		/// <summary>
		/// The three drop commands end a pending drag through the mouse handler, differing only in
		/// the effect passed. Move relocates the dragged appointments, Copy duplicates them and
		/// None abandons the drop.
		/// </summary>
		void MoveAppointmentsOnDrop() {
			Scheduler.MouseHandler.FinishDropFromCommand(DragDropEffects.Move);
		}
		void CopyAppointmentsOnDrop() {
			Scheduler.MouseHandler.FinishDropFromCommand(DragDropEffects.Copy);
		}
		void CancelDropAppointments() {
			Scheduler.MouseHandler.FinishDropFromCommand(DragDropEffects.None);
		}
		void ShowRemindersWindow() {
			Scheduler.WindowsBehavior.ShowRemindersWindow();
		}
		bool CanShowRemindersWindow() {
#pragma warning disable DX0025
			// Enabled only while at least one reminder has fired and is still in
			// TriggeredReminders, so an empty list disables the window command.
			return Scheduler.TriggeredReminders.Count > 0;
#pragma warning restore DX0025
		}
		bool CanMoveAppointmentsOnDrop() {
			return Scheduler.MouseHandler.CanMoveAppointmentsOnDrop(Scheduler);
		}
		bool CanCopyAppointmentsOnDrop() {
			return Scheduler.MouseHandler.CanCopyAppointmentsOnDrop(Scheduler);
		}
		bool CanCancelDropAppointments() {
			return Scheduler.MouseHandler.CanCancelDropAppointments(Scheduler);
		}
		/// <summary>
		/// Navigation always reports itself executable and leaves any range limits to the active
		/// view's NavigateBackward and NavigateForward.
		/// </summary>
		void NavigateViewBackward() {
			Scheduler.ActiveView.NavigateBackward();
		}
		bool CanNavigateViewBackward() {
			return true;
		}
		void ViewZoomIn() {
			Scheduler.ActiveView.ZoomIn();
		}
		/// <summary>
		/// Unlike navigation, zooming asks the active view whether another step exists, so the
		/// commands disable at the view's outermost zoom levels.
		/// </summary>
		bool CanViewZoomIn() {
			return Scheduler.ActiveView.CanZoomIn();
		}
		void ViewZoomOut() {
			Scheduler.ActiveView.ZoomOut();
		}
		bool CanViewZoomOut() {
			return Scheduler.ActiveView.CanZoomOut();
		}
		void NavigateViewForward() {
			Scheduler.ActiveView.NavigateForward();
		}
		bool CanNavigateViewForward() {
			return true;
		}
		/// <summary>
		/// Matches on the exact runtime type, so a subclass of the requested view type is not
		/// found. When several views share a type, the first one wins. With Views [DayView,
		/// WeekView, MonthView] and typeof(WeekView), ActiveViewIndex becomes 1.
		/// </summary>
		void SwitchView(Type type) {
			ViewBase view = Scheduler.Views.FirstOrDefault(vd => vd.GetType() == type);
			if(view == null)
				return;
			Scheduler.ActiveViewIndex = Scheduler.Views.IndexOf(view);
		}
		/// <summary>
		/// Repeats SwitchView's search, so the command is disabled exactly when executing it would
		/// do nothing.
		/// </summary>
		bool CanSwitchView(Type type) {
			ViewBase view = Scheduler.Views.FirstOrDefault(vd => vd.GetType() == type);
			return view != null;
		}
		void ChangeGroupType(XtraScheduler.SchedulerGroupType groupType) {
			Scheduler.GroupType = groupType;
		}
		bool CanChangeGroupType(XtraScheduler.SchedulerGroupType groupType) {
			return true;
		}
		/// <summary>
		/// The active view may expose a day-view face, a timeline face or both. The mode is written
		/// to each face that is present.
		/// </summary>
		void ChangeSnapToCellsMode(SnapToCellsMode snapMode) {
			if(Scheduler.ActiveView.DayViewBase != null)
				Scheduler.ActiveView.DayViewBase.SnapToCellsMode = snapMode;
			if(Scheduler.ActiveView.TimelineView != null)
				Scheduler.ActiveView.TimelineView.SnapToCellsMode = snapMode;
		}
		/// <summary>
		/// Enabled when at least one of the two faces exists, which is the same condition under
		/// which ChangeSnapToCellsMode writes anything.
		/// </summary>
		bool CanChangeSnapToCellsMode(SnapToCellsMode spanMode) {
			return Scheduler.ActiveView.DayViewBase != null || Scheduler.ActiveView.TimelineView != null;
		}
		/// <summary>
		/// TimeSpan.MinValue is the marker for having no reminder. It clears every reminder on the
		/// item, not just the first. Any other span edits the existing reminder or creates one
		/// first; for example, 00:15:00 on an item without reminders adds a ReminderItem that fires
		/// fifteen minutes before start.
		/// </summary>
		void ChangeReminderTimeBeforeStart(TimeSpan span) {
			bool hasReminder = span != TimeSpan.MinValue;
			// Element 0 relies on CanChangeReminderTimeBeforeStart having required exactly one
			// selected item.
			AppointmentItem item = Scheduler.SelectedAppointments[0];
			if (hasReminder) {
				if (!item.HasReminder)
					item.Reminder = new ReminderItem();
				item.Reminder.TimeBeforeStart = span;
			}
			else
				item.Reminders.Clear();
		}
		/// <summary>
		/// Requires exactly one selected item and reminders enabled on the scheduler. Editability
		/// of the item is not consulted here.
		/// </summary>
		bool CanChangeReminderTimeBeforeStart(TimeSpan span) {
			return Scheduler.SelectedAppointments.Count == 1 && Scheduler.AllowReminders;
		}
		/// <summary>
		/// For an occurrence the window edits its pattern, so the change applies to the series. An
		/// item with no pattern is passed itself.
		/// </summary>
		void OpenRecurrenceWindow() {
			AppointmentItem item = Scheduler.SelectedAppointments[0];
			Scheduler.WindowsBehavior.ShowRecurrenceWindow(null, Scheduler.GetPattern(item) ?? item);
		}
		bool CanOpenRecurrenceWindow() {
			// Recurrence is refused only when a data source with appointment mappings says it does
			// not support it. With no data source or no mappings the check falls through to the
			// selection rule.
			if (Scheduler.DataSource != null && Scheduler.DataSource.AppointmentMappings != null && !Scheduler.DataSource.AppointmentMappings.SupportsRecurrence)
				return false;
			return Scheduler.SelectedAppointments.Count == 1 && AppointmentItemOperationHelper.CanEditAppointment(Scheduler, Scheduler.SelectedAppointments[0]);
		}
		/// <summary>
		/// Builds the navigation order from the appointments the active view currently shows, then
		/// lets the caller's function pick a neighbour. The selection is replaced only when a
		/// neighbour is found.
		/// </summary>
		void SelectPrevNextAppointment(Func<IList<AppointmentItem>, AppointmentItem> getNearestAppointment) {
			ViewBase activeView = Scheduler.ActiveView;
			if(activeView == null || activeView.VisualData == null)
				return;
			IEnumerable<AppointmentViewModel> allAppointments = activeView.VisualData.AllAppointments;
			// Distinct collapses an appointment that appears in several visual pieces, for example
			// one spanning two days, into one entry. Ties on Start put the longer appointment
			// first. With A at 9:00 for 1h, B at 9:00 for 2h and C at 10:00, the order is [B, A,
			// C].
			IList<AppointmentItem> appointments = allAppointments.Select(appointmentViewModel => appointmentViewModel.Appointment)
						.Distinct()
						.OrderBy(appointmentItem => appointmentItem.Start)
						.ThenByDescending(appointmentItem => appointmentItem.Duration)
						.ToList();
			if(appointments == null || appointments.Count == 0)
				return;
			AppointmentItem nearestAppointment = getNearestAppointment(appointments);
			if(nearestAppointment == null)
				return;
			ObservableCollection<AppointmentItem> selectedAppointments = Scheduler.SelectedAppointments;
			// Clearing before adding leaves exactly one selected appointment, however many were
			// selected before.
			selectedAppointments.Clear();
			selectedAppointments.Add(nearestAppointment);
		}
		/// <summary>
		/// IndexOf returns -1 when current is null or not visible, so -1 is incremented to 0 and
		/// the first appointment is selected. At the last index null is returned and the selection
		/// stays as it was. In [B, A, C], Next from A selects C.
		/// </summary>
		void SelectNextAppointment(AppointmentItem current) {
			SelectPrevNextAppointment((appointments) => {
				int indx = appointments.IndexOf(current);
				if(indx != appointments.Count - 1)
					return appointments[++indx];
				return null;
			});
		}
		/// <summary>
		/// At index 0 or when current is not in the list (-1), the condition fails and nothing
		/// changes. In [B, A, C], Prev from C selects A.
		/// </summary>
		void SelectPrevAppointment(AppointmentItem current) {
			SelectPrevNextAppointment((appointments) => {
				int indx = appointments.IndexOf(current);
				if(indx > 0)
					return appointments[--indx];
				return null;
			});
		}
		/// <summary>
		/// Adds the given item straight to AppointmentItems with no can-execute gate and no
		/// editability check. What happens to a null or already-present item is up to that
		/// collection.
		/// </summary>
		void SaveNewAppointment(AppointmentItem appointment) {
			Scheduler.AppointmentItems.Add(appointment);
		}
		/// <summary>
		/// The copy, paste and cut pairs hand both the action and its enabled state to
		/// SchedulerClipboardController, passing the owning scheduler each time.
		/// </summary>
		void CopyToClipboard() {
			SchedulerClipboardController.CopyToClipboard(Scheduler);
		}
		bool CanCopyToClipboard() {
			return SchedulerClipboardController.CanCopyToClipboard(Scheduler);
		}
		void PasteFromClipboard() {
			SchedulerClipboardController.PasteFromClipboard(Scheduler);
		}
		bool CanPasteFromClipboard() {
			return SchedulerClipboardController.CanPasteFromClipboard(Scheduler);
		}
		void CutToClipboard() {
			SchedulerClipboardController.CutToClipboard(Scheduler);
		}
		/// <summary>
		/// This is the cut command's can-execute method, wired under this exact name in the
		/// constructor, so renaming it means updating that reference too.
		/// </summary>
		bool CanCutToClipbard() {
			return SchedulerClipboardController.CanCutToClipboard(Scheduler);
		}
	}
}
