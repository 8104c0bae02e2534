/*
 * Lays out one MonthGroupPanel per group and hands each child its cell containers, taken from the
 * group's DayGroupViewModel.CellContainers by the base-class selectors. It forwards its
 * Month-prefixed settings to the children in two ways: InitChildProperties copies them onto each
 * new child, and every property's change callback pushes the new value to the existing children
 * through UpdateChildProperties. It also derives the read-only AppointmentsViewport from its own
 * height, the containers per page and the current MonthView's AppointmentMinHeight. That value is
 * recalculated on resize, on a view switch, on a change of that minimum height or of the
 * containers per page, and is then passed on to the children.
 */
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Scheduling.Visual;
using DevExpress.Xpf.Scheduling.VisualData;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;

namespace DevExpress.Xpf.Scheduling.Panels {
	public class MonthGroupsPanel : GroupsPanelBase<MonthGroupPanel> {
		public static readonly DependencyProperty MonthGroupCellContainersPerPageProperty;
		public static readonly DependencyProperty MonthGroupCellsCountProperty;
		public static readonly DependencyProperty AppointmentsViewportProperty;
		public static readonly DependencyProperty MonthGroupAppointmentsContainerStyleProperty;
		public static readonly DependencyProperty MonthGroupDragAppointmentsContainerStyleProperty;
		public static readonly DependencyProperty MonthGroupAppointmentsDeferredRenderingProperty;
		public static readonly DependencyProperty MonthGroupAppointmentsDeferredRenderingRangeProperty;
		public static readonly DependencyProperty MonthGroupIsAppointmentsOpacityAnimationEnabledProperty;
		public static readonly DependencyProperty MonthGroupAppointmentsOpacityAnimationProperty;
		/// <summary>
		/// The key keeps AppointmentsViewport settable only from inside this class;
		/// UpdateAppointmentsViewport is its one writer, and callers can only read it.
		/// </summary>
		private static readonly DependencyPropertyKey AppointmentsViewportPropertyKey;
		public double MonthGroupCellContainersPerPage { get { return (double)GetValue(MonthGroupCellContainersPerPageProperty); } set { SetValue(MonthGroupCellContainersPerPageProperty, value); } }
		public double MonthGroupCellsCount { get { return (double)GetValue(MonthGroupCellsCountProperty); } set { SetValue(MonthGroupCellsCountProperty, value); } }
		public double AppointmentsViewport { get { return (double)GetValue(AppointmentsViewportProperty); } private set { SetValue(AppointmentsViewportPropertyKey, value); } }
		public Style MonthGroupAppointmentsContainerStyle { get { return (Style)GetValue(MonthGroupAppointmentsContainerStyleProperty); } set { SetValue(MonthGroupAppointmentsContainerStyleProperty, value); } }
		public Style MonthGroupDragAppointmentsContainerStyle { get { return (Style)GetValue(MonthGroupDragAppointmentsContainerStyleProperty); } set { SetValue(MonthGroupDragAppointmentsContainerStyleProperty, value); } }
		public bool MonthGroupAppointmentsDeferredRendering { get { return (bool)GetValue(MonthGroupAppointmentsDeferredRenderingProperty); } set { SetValue(MonthGroupAppointmentsDeferredRenderingProperty, value); } }
		public int MonthGroupAppointmentsDeferredRenderingRange { get { return (int)GetValue(MonthGroupAppointmentsDeferredRenderingRangeProperty); } set { SetValue(MonthGroupAppointmentsDeferredRenderingRangeProperty, value); } }
		public bool MonthGroupIsAppointmentsOpacityAnimationEnabled { get { return (bool)GetValue(MonthGroupIsAppointmentsOpacityAnimationEnabledProperty); } set { SetValue(MonthGroupIsAppointmentsOpacityAnimationEnabledProperty, value); } }
		public DoubleAnimation MonthGroupAppointmentsOpacityAnimation { get { return (DoubleAnimation)GetValue(MonthGroupAppointmentsOpacityAnimationProperty); } set { SetValue(MonthGroupAppointmentsOpacityAnimationProperty, value); } }
		static MonthGroupsPanel() {
			DependencyPropertyRegistrator<MonthGroupsPanel>.New()
				.Register(x => x.MonthGroupCellContainersPerPage, out MonthGroupCellContainersPerPageProperty, DefaultValues.MonthGroupPanel.CellContainersPerPage, (x, oldValue, newValue) => {
					// Containers per page is also the divisor of AppointmentsViewport, so a change
					// both reaches the children and recalculates the viewport; the other
					// properties are only forwarded.
					x.UpdateChildProperties(child => child.CellContainersPerPage = newValue);
					x.UpdateAppointmentsViewport();
				})
				.Register(x => x.MonthGroupCellsCount, out MonthGroupCellsCountProperty, DefaultValues.MonthGroupPanel.CellsCount, (x, oldValue, newValue) => {
					x.UpdateChildProperties(child => child.CellsCount = newValue);
				})
				.RegisterReadOnly(x => x.AppointmentsViewport, out AppointmentsViewportPropertyKey, out AppointmentsViewportProperty, 0.0)
				.Register(x => x.MonthGroupAppointmentsContainerStyle, out MonthGroupAppointmentsContainerStyleProperty, default(Style), (x, oldValue, newValue) => {
					x.UpdateChildProperties(child => child.AppointmentsContainerStyle = newValue);
				})
				.Register(x => x.MonthGroupDragAppointmentsContainerStyle, out MonthGroupDragAppointmentsContainerStyleProperty, null, (x, oldValue, newValue) => {
					x.UpdateChildProperties(child => child.DragAppointmentsContainerStyle = newValue);
				})
				.Register(x => x.MonthGroupAppointmentsDeferredRendering, out MonthGroupAppointmentsDeferredRenderingProperty, DefaultValues.MonthGroupPanel.AppointmentsDeferredRendering, (x, oldValue, newValue) => {
					x.UpdateChildProperties(child => child.AppointmentsDeferredRendering = newValue);
				})
				.Register(x => x.MonthGroupAppointmentsDeferredRenderingRange, out MonthGroupAppointmentsDeferredRenderingRangeProperty, DefaultValues.MonthGroupPanel.AppointmentsDeferredRenderingRange, (x, oldValue, newValue) => {
					x.UpdateChildProperties(child => child.AppointmentsDeferredRenderingRange = newValue);
				})
				.Register(x => x.MonthGroupIsAppointmentsOpacityAnimationEnabled, out MonthGroupIsAppointmentsOpacityAnimationEnabledProperty, DefaultValues.MonthGroupPanel.IsAppointmentsOpacityAnimationEnabled, (x, oldValue, newValue) => {
					x.UpdateChildProperties(child => child.IsAppointmentsOpacityAnimationEnabled = newValue);
				})
				.Register(x => x.MonthGroupAppointmentsOpacityAnimation, out MonthGroupAppointmentsOpacityAnimationProperty, null, (x, oldValue, newValue) => {
					x.UpdateChildProperties(child => child.AppointmentsOpacityAnimation = newValue);
				});
		}
		/// <summary>
		/// One child a day group, showing the group's weeks; the viewport follows the panel's
		/// height.
		/// </summary>
		public MonthGroupsPanel() : base(x => (IList)((DayGroupViewModel)x).CellContainers, x => (IList)((DayGroupViewModel)x).CellContainers) {
			// ActualHeight is the dividend of AppointmentsViewport, so every size change
			// recalculates it.
			SizeChanged += OnSizeChanged;
		}
		protected override MonthGroupPanel CreateChildCore() {
			var result = new MonthGroupPanel();
			return result;
		}
		/// <summary>
		/// The base initialization runs first, then the child receives the current values,
		/// including the last computed viewport. A child created after a change therefore matches
		/// the earlier ones without waiting for the next change callback.
		/// </summary>
		protected override void InitChildProperties(MonthGroupPanel child) {
			base.InitChildProperties(child);
			child.CellContainersPerPage = MonthGroupCellContainersPerPage;
			child.CellsCount = MonthGroupCellsCount;
			child.AppointmentsContainerStyle = MonthGroupAppointmentsContainerStyle;
			child.DragAppointmentsContainerStyle = MonthGroupDragAppointmentsContainerStyle;
			child.AppointmentsDeferredRendering = MonthGroupAppointmentsDeferredRendering;
			child.AppointmentsDeferredRenderingRange = MonthGroupAppointmentsDeferredRenderingRange;
			child.IsAppointmentsOpacityAnimationEnabled = MonthGroupIsAppointmentsOpacityAnimationEnabled;
			child.AppointmentsOpacityAnimation = MonthGroupAppointmentsOpacityAnimation;
			child.AppointmentsViewport = AppointmentsViewport;
		}
		/// <summary>
		/// The handler is detached from the old view before it is attached to the new one, so a
		/// replaced view stops driving this panel. The viewport is then recalculated for the new
		/// view.
		/// </summary>
		protected override void OnViewChanged(ViewBase oldValue, ViewBase newValue) {
			base.OnViewChanged(oldValue, newValue);
			if(oldValue != null)
				oldValue.DependencyPropertyChanged -= OnViewDependencyPropertyChanged;
			if(newValue != null)
				newValue.DependencyPropertyChanged += OnViewDependencyPropertyChanged;
			UpdateAppointmentsViewport();
		}
		void OnViewDependencyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e) {
			// Of the view's properties only AppointmentMinHeight feeds the viewport calculation,
			// so other changes are ignored.
			if(e.Property == MonthView.AppointmentMinHeightProperty)
				UpdateAppointmentsViewport();
		}
		void UpdateAppointmentsViewport() {
			// Without a month view there is no AppointmentMinHeight to divide by, so the previous
			// value is kept: the view bound is already another one while a switch leaves the month.
			MonthView view = View as MonthView;
			if(view == null)
				return;
			// Example: height 600, 6 containers per page and minimum height 20 give 600 / 6 / 20 =
			// 5. A zero divisor yields infinity or NaN under double arithmetic rather than an
			// exception.
			AppointmentsViewport = ActualHeight / MonthGroupCellContainersPerPage / view.AppointmentMinHeight;
			// The children get the new value only after it is stored here, so InitChildProperties
			// and existing children read the same number.
			UpdateChildProperties(child => child.AppointmentsViewport = AppointmentsViewport);
		}
		/// <summary>
		/// The groups share the width evenly, whatever their week days' captions would need: in
		/// a narrow group the captions take a shorter form, or are clipped.
		/// </summary>
		protected internal override double GetDesiredItemMinSize(MonthGroupPanel child) {
			return ItemMinSize;
		}
		protected override ItemContainerDataBinder CreateItemDataBinderCore(MonthGroupPanel child, IItemsContainerData data) {
			// Each item's data, the CellContainers list chosen in the constructor, is cast and
			// assigned to the child's CellContainers whenever the binder applies it.
			return new ItemContainerDataBinder(child, data, (x, v) => ((MonthGroupPanel)x).CellContainers = (IEnumerable<ICellContainerViewModel>)v, true);
		}
		void OnSizeChanged(object sender, SizeChangedEventArgs e) {
			UpdateAppointmentsViewport();
		}
	}
}
