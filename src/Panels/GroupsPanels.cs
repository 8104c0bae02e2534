/*
 * Passes settings from a groups panel down to the group panels it hosts. The panel exposes
 * dependency properties, and each value reaches its children in two ways. A change callback hands
 * a setter to UpdateChildProperties for children that already exist, and InitChildProperties
 * copies the current value onto each child as it is set up. GroupsPanelBase does this for View.
 * DayGroupsPanelBase adds thirteen day-group settings, asks for a scroll viewer refresh after each
 * measure, and answers IScrollPanel by reading scroll info from the inherited aggregator field.
 */
using System;
using System.Collections;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media.Animation;
using DevExpress.Mvvm.UI.Native;
namespace DevExpress.Xpf.Scheduling.Panels {
	/// <summary>
	/// Generic over the hosted child type, which must be a GroupPanelBase that also implements
	/// IScrollPanel, so View can be written onto any child without a cast.
	/// </summary>
	public abstract class GroupsPanelBase<TChild> : BaseItemsContainersPanelBase<TChild> where TChild : GroupPanelBase, IScrollPanel {
		public static readonly DependencyProperty ViewProperty;
		/// <summary>
		/// Registers View with a null default and a callback that runs OnViewChanged with both the
		/// old and new values on every change.
		/// </summary>
		static GroupsPanelBase() {
			DependencyPropertyRegistrator<GroupsPanelBase<TChild>>.New()
				.Register(x => x.View, out ViewProperty, default(ViewBase),
					(x, oldValue, newValue) => x.OnViewChanged(oldValue, newValue));
		}
		public ViewBase View {
			get { return (ViewBase)GetValue(ViewProperty); }
			set { SetValue(ViewProperty, value); }
		}
		/// <summary>
		/// Passes the items-source accessor and its property expression straight to the base panel;
		/// this class does not use them itself.
		/// </summary>
		protected GroupsPanelBase(Func<object, IList> getItemsSource, Expression<Func<object, IList>> itemsSourcePropertyName) : base(getItemsSource, itemsSourcePropertyName) { }
		/// <summary>
		/// Pushes only the new value to existing children and ignores oldValue. An override that
		/// skips the base call leaves children holding the previous View.
		/// </summary>
		protected virtual void OnViewChanged(ViewBase oldValue, ViewBase newValue) {
			UpdateChildProperties(x => {
				x.View = newValue;
			});
		}
		/// <summary>
		/// Runs for a child being set up, so that a child added after View was set still gets it;
		/// the change callback alone would miss that child.
		/// </summary>
		protected override void InitChildProperties(TChild child) {
			base.InitChildProperties(child);
			child.View = View;
		}
	}
	/// <summary>
	/// Each property here is named after a child property with a DayGroup prefix, for example
	/// DayGroupCellsCount feeds a child's CellsCount. Adding a setting means adding both a
	/// registration callback and a line in InitChildProperties, or new children and existing
	/// children will disagree.
	/// </summary>
	public abstract class DayGroupsPanelBase<TChild> : GroupsPanelBase<TChild>, IScrollPanel  where TChild : DayGroupPanelBase {
		public static readonly DependencyProperty DayGroupCellContainersPerPageProperty;
		public static readonly DependencyProperty DayGroupCellsCountProperty;
		public static readonly DependencyProperty DayGroupAppointmentsContainerStyleProperty;
		public static readonly DependencyProperty DayGroupDragAppointmentsContainerStyleProperty;
		public static readonly DependencyProperty DayGroupAppointmentsDeferredRenderingProperty;
		public static readonly DependencyProperty DayGroupAppointmentsDeferredRenderingRangeProperty;
		public static readonly DependencyProperty DayGroupShowSeparatorsProperty;
		public static readonly DependencyProperty DayGroupSeparatorTemplateProperty;
		public static readonly DependencyProperty DayGroupIsAppointmentsOpacityAnimationEnabledProperty;
		public static readonly DependencyProperty DayGroupAppointmentsOpacityAnimationProperty;
		public static readonly DependencyProperty DayGroupShowTimeIndicatorProperty;
		public static readonly DependencyProperty DayGroupShowTimeIndicatorOverAppointmentProperty;
		public static readonly DependencyProperty DayGroupTimeIndicatorPositionProperty;
		/// <summary>
		/// Value-type settings take their defaults from DefaultValues.DayGroupPanel, while the
		/// style, template and animation settings default to null. Every callback ignores oldValue
		/// and hands UpdateChildProperties a lambda that writes newValue onto a child.
		/// </summary>
		static DayGroupsPanelBase() {
			DependencyPropertyRegistrator<DayGroupsPanelBase<TChild>>.New()
				.Register(x => x.DayGroupCellContainersPerPage, out DayGroupCellContainersPerPageProperty, DefaultValues.DayGroupPanel.CellContainersPerPage,
					(x, oldValue, newValue) => x.UpdateChildProperties(child => { child.CellContainersPerPage = newValue; }))
				.Register(x => x.DayGroupCellsCount, out DayGroupCellsCountProperty, DefaultValues.DayGroupPanel.CellsCount,
					(x, oldValue, newValue) => x.UpdateChildProperties(child => { child.CellsCount = newValue; }))
				.Register(x => x.DayGroupAppointmentsContainerStyle, out DayGroupAppointmentsContainerStyleProperty, default(Style),
					(x, oldValue, newValue) => x.UpdateChildProperties(child => { child.AppointmentsContainerStyle = newValue; }))
				.Register(x => x.DayGroupDragAppointmentsContainerStyle, out DayGroupDragAppointmentsContainerStyleProperty, default(Style),
					(x, oldValue, newValue) => x.UpdateChildProperties(child => { child.DragAppointmentsContainerStyle = newValue; }))
				.Register(x => x.DayGroupAppointmentsDeferredRendering, out DayGroupAppointmentsDeferredRenderingProperty, DefaultValues.DayGroupPanel.AppointmentsDeferredRendering,
					(x, oldValue, newValue) => x.UpdateChildProperties(child => { child.AppointmentsDeferredRendering = newValue; }))
				.Register(x => x.DayGroupAppointmentsDeferredRenderingRange, out DayGroupAppointmentsDeferredRenderingRangeProperty, DefaultValues.DayGroupPanel.AppointmentsDeferredRenderingRange,
					(x, oldValue, newValue) => x.UpdateChildProperties(child => { child.AppointmentsDeferredRenderingRange = newValue; }))
				.Register(x => x.DayGroupShowSeparators, out DayGroupShowSeparatorsProperty, DefaultValues.DayGroupPanel.ShowSeparators,
					(x, oldValue, newValue) => x.UpdateChildProperties(child => { child.ShowSeparators = newValue; }))
				.Register(x => x.DayGroupSeparatorTemplate, out DayGroupSeparatorTemplateProperty, default(DataTemplate),
					(x, oldValue, newValue) => x.UpdateChildProperties(child => { child.SeparatorTemplate = newValue; }))
				.Register(x => x.DayGroupIsAppointmentsOpacityAnimationEnabled, out DayGroupIsAppointmentsOpacityAnimationEnabledProperty, DefaultValues.DayGroupPanel.IsAppointmentsOpacityAnimationEnabled,
					(x, oldValue, newValue) => x.UpdateChildProperties(child => { child.IsAppointmentsOpacityAnimationEnabled = newValue; }))
				.Register(x => x.DayGroupAppointmentsOpacityAnimation, out DayGroupAppointmentsOpacityAnimationProperty, default(DoubleAnimation),
					(x, oldValue, newValue) => x.UpdateChildProperties(child => { child.AppointmentsOpacityAnimation = newValue; }))
				.Register(x => x.DayGroupShowTimeIndicator, out DayGroupShowTimeIndicatorProperty, DefaultValues.DayGroupPanel.ShowTimeIndicator,
					(x, oldValue, newValue) => x.UpdateChildProperties(child => { child.ShowTimeIndicator = newValue; }))
				.Register(x => x.DayGroupShowTimeIndicatorOverAppointment, out DayGroupShowTimeIndicatorOverAppointmentProperty, DefaultValues.DayGroupPanel.ShowTimeIndicatorOverAppointment,
					(x, oldValue, newValue) => x.UpdateChildProperties(child => { child.ShowTimeIndicatorOverAppointment = newValue; }))
				.Register(x => x.DayGroupTimeIndicatorPosition, out DayGroupTimeIndicatorPositionProperty, DefaultValues.DayGroupPanel.TimeIndicatorPosition,
					(x, oldValue, newValue) => x.UpdateChildProperties(child => { child.TimeIndicatorPosition = newValue; }));
		}
		/// <summary>
		/// Stored as a double, so fractional values pass through unchanged to each child's
		/// CellContainersPerPage.
		/// </summary>
		public double DayGroupCellContainersPerPage {
			get { return (double)GetValue(DayGroupCellContainersPerPageProperty); }
			set { SetValue(DayGroupCellContainersPerPageProperty, value); }
		}
		public double DayGroupCellsCount {
			get { return (double)GetValue(DayGroupCellsCountProperty); }
			set { SetValue(DayGroupCellsCountProperty, value); }
		}
		public Style DayGroupAppointmentsContainerStyle {
			get { return (Style)GetValue(DayGroupAppointmentsContainerStyleProperty); }
			set { SetValue(DayGroupAppointmentsContainerStyleProperty, value); }
		}
		public Style DayGroupDragAppointmentsContainerStyle {
			get { return (Style)GetValue(DayGroupDragAppointmentsContainerStyleProperty); }
			set { SetValue(DayGroupDragAppointmentsContainerStyleProperty, value); }
		}
		public bool DayGroupAppointmentsDeferredRendering {
			get { return (bool)GetValue(DayGroupAppointmentsDeferredRenderingProperty); }
			set { SetValue(DayGroupAppointmentsDeferredRenderingProperty, value); }
		}
		/// <summary>
		/// The only int-typed setting; it is copied as is to each child's
		/// AppointmentsDeferredRenderingRange with no range check here.
		/// </summary>
		public int DayGroupAppointmentsDeferredRenderingRange {
			get { return (int)GetValue(DayGroupAppointmentsDeferredRenderingRangeProperty); }
			set { SetValue(DayGroupAppointmentsDeferredRenderingRangeProperty, value); }
		}
		public bool DayGroupShowSeparators {
			get { return (bool)GetValue(DayGroupShowSeparatorsProperty); }
			set { SetValue(DayGroupShowSeparatorsProperty, value); }
		}
		public DataTemplate DayGroupSeparatorTemplate {
			get { return (DataTemplate)GetValue(DayGroupSeparatorTemplateProperty); }
			set { SetValue(DayGroupSeparatorTemplateProperty, value); }
		}
		public bool DayGroupIsAppointmentsOpacityAnimationEnabled {
			get { return (bool)GetValue(DayGroupIsAppointmentsOpacityAnimationEnabledProperty); }
			set { SetValue(DayGroupIsAppointmentsOpacityAnimationEnabledProperty, value); }
		}
		/// <summary>
		/// Defaults to null; whether a null animation is honoured is left to the child's own
		/// handling.
		/// </summary>
		public DoubleAnimation DayGroupAppointmentsOpacityAnimation {
			get { return (DoubleAnimation)GetValue(DayGroupAppointmentsOpacityAnimationProperty); }
			set { SetValue(DayGroupAppointmentsOpacityAnimationProperty, value); }
		}
		public bool DayGroupShowTimeIndicator {
			get { return (bool)GetValue(DayGroupShowTimeIndicatorProperty); }
			set { SetValue(DayGroupShowTimeIndicatorProperty, value); }
		}
		public bool DayGroupShowTimeIndicatorOverAppointment {
			get { return (bool)GetValue(DayGroupShowTimeIndicatorOverAppointmentProperty); }
			set { SetValue(DayGroupShowTimeIndicatorOverAppointmentProperty, value); }
		}
		/// <summary>
		/// Copied unchanged to each child's TimelineIndicatorPosition; no clamping or validation is
		/// done at this level.
		/// </summary>
		public double DayGroupTimeIndicatorPosition {
			get { return (double)GetValue(DayGroupTimeIndicatorPositionProperty); }
			set { SetValue(DayGroupTimeIndicatorPositionProperty, value); }
		}
		protected DayGroupsPanelBase(Func<object, IList> getItemsSource, Expression<Func<object, IList>> itemsSourcePropertyName) : base(getItemsSource, itemsSourcePropertyName) { }
		/// <summary>
		/// The base call comes first so View is already on the child before the thirteen day-group
		/// values are copied in the same order as they are registered.
		/// </summary>
		protected override void InitChildProperties(TChild child) {
			base.InitChildProperties(child);
			child.CellContainersPerPage = DayGroupCellContainersPerPage;
			child.CellsCount = DayGroupCellsCount;
			child.AppointmentsContainerStyle = DayGroupAppointmentsContainerStyle;
			child.DragAppointmentsContainerStyle = DayGroupDragAppointmentsContainerStyle;
			child.AppointmentsDeferredRendering = DayGroupAppointmentsDeferredRendering;
			child.AppointmentsDeferredRenderingRange = DayGroupAppointmentsDeferredRenderingRange;
			child.ShowSeparators = DayGroupShowSeparators;
			child.SeparatorTemplate = DayGroupSeparatorTemplate;
			child.IsAppointmentsOpacityAnimationEnabled = DayGroupIsAppointmentsOpacityAnimationEnabled;
			child.AppointmentsOpacityAnimation = DayGroupAppointmentsOpacityAnimation;
			child.ShowTimeIndicator = DayGroupShowTimeIndicator;
			child.ShowTimeIndicatorOverAppointment = DayGroupShowTimeIndicatorOverAppointment;
			child.TimeIndicatorPosition = DayGroupTimeIndicatorPosition;
		}
		/// <summary>
		/// Keeps the size from the base measure and returns it unchanged, but first asks for the
		/// scroll viewer to be invalidated, so scroll state is refreshed on every measure pass and
		/// not only when scroll values change.
		/// </summary>
		protected override Size MeasureOverride(Size avSize) {
			var size = base.MeasureOverride(avSize);
			InvalidateScrollViewer();
			return size;
		}
		/// <summary>
		/// These four explicit members hold no scroll state of their own; each casts the inherited
		/// aggregator to IScrollPanel and reads the matching property. The cast is unchecked, so an
		/// aggregator that does not implement IScrollPanel throws InvalidCastException here.
		/// </summary>
		ScrollInfo IScrollPanel.PrivateHScrollInfo { get { return ((IScrollPanel)aggregator).PrivateHScrollInfo; } }
		ScrollInfo IScrollPanel.PrivateVScrollInfo { get { return ((IScrollPanel)aggregator).PrivateVScrollInfo; } }
		ScrollInfo IScrollPanel.HScrollInfo { get { return ((IScrollPanel)aggregator).HScrollInfo; } }
		ScrollInfo IScrollPanel.VScrollInfo { get { return ((IScrollPanel)aggregator).VScrollInfo; } }
	}
}
