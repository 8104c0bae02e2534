/*
 * Abstract base for scheduler views, each attached as a component to a SchedulerControl. On attach
 * it stores the owner in the read-only Scheduler property and subscribes to the scheduler's
 * dependency property changes. On detach it unsubscribes and, if it is the active view, clears the
 * scheduler's visible intervals. Setting IsActive to true while attached makes the view hand its
 * interval collections to the scheduler and become ActiveView. Subclasses provide navigation,
 * zooming, hit testing, interval creation and layout updates through the abstract members.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Utils;
using DevExpress.Xpf.Scheduling.Input;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Internal;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Xpf.Scheduling {
	using Res = Common.SchedulerLocalizer;
	public abstract class ViewBase : SchedulerFrameworkComponent {
		public static readonly DependencyProperty SchedulerProperty;
		/// <summary>
		/// A private key, so only this class can set Scheduler; other code sees the public
		/// read-only property.
		/// </summary>
		static readonly DependencyPropertyKey SchedulerPropertyKey;
		public static readonly DependencyProperty VisualDataProperty;
		/// <summary>
		/// Used only by the protected VisualData setter, so only subclasses can assign visual data.
		/// </summary>
		static readonly DependencyPropertyKey VisualDataPropertyKey;
		public static readonly DependencyProperty IsActiveProperty;
		public static readonly DependencyProperty CaptionProperty;
		public static readonly DependencyProperty DescriptionProperty;
		public static readonly DependencyProperty GlyphProperty;
		public static readonly DependencyProperty LargeGlyphProperty;
		public abstract ViewType Type { get; }
		/// <summary>
		/// Null before OnAttached and after OnDetaching. The members that guard on it do nothing in
		/// those states.
		/// </summary>
		public SchedulerControl Scheduler { get { return (SchedulerControl)GetValue(SchedulerProperty); } private set { SetValue(SchedulerPropertyKey, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("ViewBaseIsActive")]
		public bool IsActive { get { return (bool)GetValue(IsActiveProperty); } set { SetValue(IsActiveProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("ViewBaseCaption")]
		public string Caption { get { return (string)GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("ViewBaseDescription")]
		public string Description { get { return (string)GetValue(DescriptionProperty); } set { SetValue(DescriptionProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("ViewBaseGlyph")]
		public ImageSource Glyph { get { return (ImageSource)GetValue(GlyphProperty); } set { SetValue(GlyphProperty, value); } }
		[DevExpressXpfSchedulingLocalizedDescription("ViewBaseLargeGlyph")]
		public ImageSource LargeGlyph { get { return (ImageSource)GetValue(LargeGlyphProperty); } set { SetValue(LargeGlyphProperty, value); } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IViewVisualData VisualData { get { return (IViewVisualData)GetValue(VisualDataProperty); } protected set { SetValue(VisualDataPropertyKey, value); } }
		static ViewBase() {
			DependencyPropertyRegistrator<ViewBase>.New()
				.RegisterReadOnly(x => x.Scheduler, out SchedulerPropertyKey, out SchedulerProperty, (SchedulerControl)null)
				.RegisterReadOnly(x => x.VisualData, out VisualDataPropertyKey, out VisualDataProperty, (IViewVisualData)null)
				.Register(x => x.IsActive, out IsActiveProperty, false, (x, oldValue, newValue) => x.OnIsActiveChanged(oldValue, newValue))
				.Register(x => x.Caption, out CaptionProperty, (string)null)
				.Register(x => x.Description, out DescriptionProperty, (string)null)
				.Register(x => x.Glyph, out GlyphProperty, (ImageSource)null)
				.Register(x => x.LargeGlyph, out LargeGlyphProperty, (ImageSource)null);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SchedulerViewBase SchedulerViewBase { get { return this as SchedulerViewBase; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public DayViewBase DayViewBase { get { return this as DayViewBase; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public DayView DayView { get { return this as DayView; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public WorkWeekView WorkWeekView { get { return this as WorkWeekView; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public WeekView WeekView { get { return this as WeekView; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public MonthView MonthView { get { return this as MonthView; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public TimelineView TimelineView { get { return this as TimelineView; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ListViewBase ListViewBase { get { return this as ListViewBase; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public AgendaView AgendaView { get { return this as AgendaView; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ListView ListView { get { return this as ListView; } }
		/// <summary>
		/// The view's name as menus and lists show it: its Caption, else the Caption_* string of
		/// its type.
		/// </summary>
		public override string ToString() {
			// For a Type whose name is X, this parses the member Caption_X of SchedulerStringId,
			// and Enum.Parse throws if there is no such member. An empty Caption is not null, so
			// it is returned as it is.
			return Caption ?? Res.GetString((Common.SchedulerStringId)Enum.Parse(typeof(Common.SchedulerStringId), "Caption_" + Type));
		}
		internal abstract HitInfoBuilderBase HitInfoBuilder { get; }
		internal abstract DateTimeRange VisibleInterval { get; }
		public abstract void NavigateForward();
		public abstract void NavigateBackward();
		public abstract void ZoomIn();
		public abstract void ZoomOut();
		public abstract DateTimeRange RoundSelectedInterval(DateTimeRange interval);
		public abstract void EnsureResourceVisible(ResourceItem resource);
		internal abstract void MakeAppointmentVisible(AppointmentItem appointment);
		internal abstract void RecreateVisualData();
		internal abstract bool CanZoomIn();
		internal abstract bool CanZoomOut();
		internal abstract void Update(UpdateActions actions);
		internal abstract void SetContextMenuPlacementTarget();
		internal abstract void UpdateLayoutAppointments(SchedulerChangeActions actions);
		/// <summary>
		/// Does nothing while the view is detached.
		/// </summary>
		internal void QueueOrRunApplyChanges(SchedulerChangeActions actions) {
			if(Scheduler != null)
				Scheduler.QueueOrRunApplyChanges(actions);
		}
		protected abstract TimeIntervalCollection CreateInnerVisibleIntervals();
		protected abstract ReadOnlyObservableCollection<DateTimeRange> CreateVisibleIntervals();
		protected void OnIsActiveChanged(bool oldValue, bool newValue) {
			if(newValue && Scheduler != null)
				OnIsActiveChangedCore();
		}
		/// <summary>
		/// The cast throws if the owner is not a SchedulerControl. From here until detaching,
		/// overrides of OnSchedulerDependencyPropertyChanged receive every dependency property
		/// change of the scheduler.
		/// </summary>
		protected override void OnAttached() {
			base.OnAttached();
			Scheduler = (SchedulerControl)Owner;
			Scheduler.DependencyPropertyChanged += OnSchedulerDependencyPropertyChanged;
		}
		protected override void OnDetaching() {
			// Runs while Scheduler is still set, since it needs the scheduler to unsubscribe and
			// to compare ActiveView.
			Scheduler.DependencyPropertyChanged -= OnSchedulerDependencyPropertyChanged;
			// These intervals are cleared on the scheduler only when this view is the active one.
			if(Scheduler.ActiveView == this) {
				Scheduler.InnerVisibleIntervals = null;
				Scheduler.VisibleIntervals = null;
			}
			// After this, OnIsActiveChanged and QueueOrRunApplyChanges become no-ops until the
			// view is attached again.
			Scheduler = null;
			base.OnDetaching();
		}
		/// <summary>
		/// Empty hook; subclasses override it to react to changes of the scheduler's properties.
		/// </summary>
		protected virtual void OnSchedulerDependencyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e) {
		}
		protected virtual void OnIsActiveChangedCore() {
			// Both collections are set before the batch, so Update inside the batch already sees
			// this view's intervals on the scheduler.
			Scheduler.InnerVisibleIntervals = CreateInnerVisibleIntervals();
			Scheduler.VisibleIntervals = CreateVisibleIntervals();
			// The view's days and resources are worked out from Start once it is the active one,
			// in one batch with the change of the active view, so the layout is built once.
			Scheduler.ActionQueue.Batch(() => {
				Scheduler.ActiveView = this;
				Update(UpdateActions.UpdateIntervals | UpdateActions.UpdateResources);
			});
		}
	}
}
