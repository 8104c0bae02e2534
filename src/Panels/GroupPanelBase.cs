/*
 * Declares the controls that stand for one group of a scheduler view, and constants for their
 * settings. GroupPanelBase holds the settings all groups share as dependency properties. It also
 * holds four ScrollInfo objects and an event that asks a listener to refresh its scroll viewer.
 * The day and month subclasses add their own settings. The month panel watches its CellContainers
 * collection and hands each week that is an appointments container the number of appointment rows
 * it has room for. It does this again on every change to the collection and every time the
 * viewport is set. The resource headers panel makes a new header control for each child it is
 * asked for.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Scheduling.Visual;
using DevExpress.Xpf.Scheduling.VisualData;

namespace DevExpress.Xpf.Scheduling.Panels {
	/// <summary>
	/// The defaults of the settings that the groups panels hand to their group panels.
	/// </summary>
	static class DefaultValues {
		/// <summary>
		/// These constants are not the registered defaults of the properties below. GroupPanelBase
		/// registers CellsCount as 1 and AppointmentsDeferredRenderingRange as 0, so a panel gets
		/// 24 or 10 only when these values are set on it.
		/// </summary>
		public static class DayGroupPanel {
			public const double CellContainersPerPage = 1;
			public const double CellsCount = 24;
			public const bool AppointmentsDeferredRendering = false;
			public const int AppointmentsDeferredRenderingRange = 10;
			public const bool ShowSeparators = true;
			public const bool IsAppointmentsOpacityAnimationEnabled = false;
			public const bool ShowTimeIndicator = true;
			public const bool ShowTimeIndicatorOverAppointment = false;
			public const double TimeIndicatorPosition = 0;
		}
		/// <summary>
		/// A month group shows six week containers of seven cells each with these values, against
		/// one container of one cell in the registered defaults.
		/// </summary>
		public static class MonthGroupPanel {
			public const double CellContainersPerPage = 6;
			public const double CellsCount = 7;
			public const bool AppointmentsDeferredRendering = false;
			public const int AppointmentsDeferredRenderingRange = 10;
			public const bool IsAppointmentsOpacityAnimationEnabled = false;
		}
	}
	/// <summary>
	/// The element of one group of a view (a resource or a date): its template shows the group's
	/// cell containers with these settings. It keeps its own scroll state.
	/// </summary>
	public abstract class GroupPanelBase : Control, IScrollPanel {
		public static readonly DependencyProperty ViewProperty;
		public static readonly DependencyProperty CellContainersPerPageProperty;
		public static readonly DependencyProperty CellsCountProperty;
		public static readonly DependencyProperty AppointmentsContainerStyleProperty;
		public static readonly DependencyProperty DragAppointmentsContainerStyleProperty;
		public static readonly DependencyProperty AppointmentsDeferredRenderingProperty;
		public static readonly DependencyProperty AppointmentsDeferredRenderingRangeProperty;
		public static readonly DependencyProperty IsAppointmentsOpacityAnimationEnabledProperty;
		public static readonly DependencyProperty AppointmentsOpacityAnimationProperty;
		/// <summary>
		/// Group panels take no keyboard focus themselves, because Focusable is overridden to
		/// false. The other registrations give neutral defaults: one container per page, one cell,
		/// no styles, no deferred rendering and no opacity animation.
		/// </summary>
		static GroupPanelBase() {
			DependencyPropertyRegistrator<GroupPanelBase>.New()
				.OverrideMetadata(FocusableProperty, false)
				.Register(x => x.View, out ViewProperty, default(ViewBase))
				.Register(x => x.CellContainersPerPage, out CellContainersPerPageProperty, 1.0)
				.Register(x => x.CellsCount, out CellsCountProperty, 1.0)
				.Register(x => x.AppointmentsContainerStyle, out AppointmentsContainerStyleProperty, default(Style))
				.Register(x => x.DragAppointmentsContainerStyle, out DragAppointmentsContainerStyleProperty, default(Style))
				.Register(x => x.AppointmentsDeferredRendering, out AppointmentsDeferredRenderingProperty, false)
				.Register(x => x.AppointmentsDeferredRenderingRange, out AppointmentsDeferredRenderingRangeProperty, 0)
				.Register(x => x.IsAppointmentsOpacityAnimationEnabled, out IsAppointmentsOpacityAnimationEnabledProperty, false)
				.Register(x => x.AppointmentsOpacityAnimation, out AppointmentsOpacityAnimationProperty, default(DoubleAnimation));
		}
		public ViewBase View { get { return (ViewBase)GetValue(ViewProperty); } set { SetValue(ViewProperty, value); } }
		public double CellContainersPerPage { get { return (double)GetValue(CellContainersPerPageProperty); } set { SetValue(CellContainersPerPageProperty, value); } }
		public double CellsCount { get { return (double)GetValue(CellsCountProperty); } set { SetValue(CellsCountProperty, value); } }
		public Style AppointmentsContainerStyle { get { return (Style)GetValue(AppointmentsContainerStyleProperty); } set { SetValue(AppointmentsContainerStyleProperty, value); } }
		public Style DragAppointmentsContainerStyle { get { return (Style)GetValue(DragAppointmentsContainerStyleProperty); } set { SetValue(DragAppointmentsContainerStyleProperty, value); } }
		public bool AppointmentsDeferredRendering { get { return (bool)GetValue(AppointmentsDeferredRenderingProperty); } set { SetValue(AppointmentsDeferredRenderingProperty, value); } }
		public int AppointmentsDeferredRenderingRange { get { return (int)GetValue(AppointmentsDeferredRenderingRangeProperty); } set { SetValue(AppointmentsDeferredRenderingRangeProperty, value); } }
		public bool IsAppointmentsOpacityAnimationEnabled { get { return (bool)GetValue(IsAppointmentsOpacityAnimationEnabledProperty); } set { SetValue(IsAppointmentsOpacityAnimationEnabledProperty, value); } }
		public DoubleAnimation AppointmentsOpacityAnimation { get { return (DoubleAnimation)GetValue(AppointmentsOpacityAnimationProperty); } set { SetValue(AppointmentsOpacityAnimationProperty, value); } }
		/// <summary>
		/// The private pair and the public pair are four separate objects. Each is created with the
		/// panel and never replaced, since none of the properties has a setter.
		/// </summary>
		public ScrollInfo PrivateHScrollInfo { get; } = new ScrollInfo();
		public ScrollInfo PrivateVScrollInfo { get; } = new ScrollInfo();
		public ScrollInfo HScrollInfo { get; } = new ScrollInfo();
		public ScrollInfo VScrollInfo { get; } = new ScrollInfo();
		public event EventHandler RequireInvalidateScrollViewer;
		/// <summary>
		/// Raised with empty arguments. The panel itself does nothing more, so the scroll viewer is
		/// refreshed only if something listens to RequireInvalidateScrollViewer.
		/// </summary>
		public void InvalidateScrollViewer() {
			RequireInvalidateScrollViewer?.Invoke(this, EventArgs.Empty);
		}
	}
	/// <summary>
	/// The group element of a day view: separators between its days, and the time indicator.
	/// </summary>
	public abstract class DayGroupPanelBase : GroupPanelBase {
		public static readonly DependencyProperty ShowSeparatorsProperty;
		public static readonly DependencyProperty SeparatorTemplateProperty;
		public static readonly DependencyProperty ShowTimeIndicatorProperty;
		public static readonly DependencyProperty ShowTimeIndicatorOverAppointmentProperty;
		public static readonly DependencyProperty TimeIndicatorPositionProperty;
		/// <summary>
		/// The registered defaults here agree with DefaultValues.DayGroupPanel: separators and time
		/// indicator shown, the indicator kept off appointments, at position 0.
		/// </summary>
		static DayGroupPanelBase() {
			DependencyPropertyRegistrator<DayGroupPanelBase>.New()
				.Register(x => x.ShowSeparators, out ShowSeparatorsProperty, true)
				.Register(x => x.SeparatorTemplate, out SeparatorTemplateProperty, default(DataTemplate))
				.Register(x => x.ShowTimeIndicator, out ShowTimeIndicatorProperty, true)
				.Register(x => x.ShowTimeIndicatorOverAppointment, out ShowTimeIndicatorOverAppointmentProperty, false)
				.Register(x => x.TimeIndicatorPosition, out TimeIndicatorPositionProperty, 0.0);
		}
		public bool ShowSeparators { get { return (bool)GetValue(ShowSeparatorsProperty); } set { SetValue(ShowSeparatorsProperty, value); } }
		public DataTemplate SeparatorTemplate { get { return (DataTemplate)GetValue(SeparatorTemplateProperty); } set { SetValue(SeparatorTemplateProperty, value); } }
		public bool ShowTimeIndicator { get { return (bool)GetValue(ShowTimeIndicatorProperty); } set { SetValue(ShowTimeIndicatorProperty, value); } }
		public bool ShowTimeIndicatorOverAppointment { get { return (bool)GetValue(ShowTimeIndicatorOverAppointmentProperty); } set { SetValue(ShowTimeIndicatorOverAppointmentProperty, value); } }
		public double TimeIndicatorPosition { get { return (double)GetValue(TimeIndicatorPositionProperty); } set { SetValue(TimeIndicatorPositionProperty, value); } }
	}
	/// <summary>
	/// The group element of a month view: its template shows the weeks, CellContainers.
	/// </summary>
	public class MonthGroupPanel : GroupPanelBase {
		public static readonly DependencyProperty CellContainersProperty;
		/// <summary>
		/// The month panel takes its look from its own default style, and every change of
		/// CellContainers runs OnCellContainersChanged with the old and new values.
		/// </summary>
		static MonthGroupPanel() {
			DependencyPropertyRegistrator<MonthGroupPanel>.New()
				.OverrideDefaultStyleKey()
				.Register(x => x.CellContainers, out CellContainersProperty, default(IEnumerable<ICellContainerViewModel>), (x, oldValue, newValue) => x.OnCellContainersChanged(oldValue, newValue));
		}
		/// <summary>
		/// The panel holds this value, starting at 0, and reads it again on each update. That way a
		/// later change to the collection reapplies the last value set.
		/// </summary>
		double appointmentsViewport;
		public IEnumerable<ICellContainerViewModel> CellContainers { get { return (IEnumerable<ICellContainerViewModel>)GetValue(CellContainersProperty); } set { SetValue(CellContainersProperty, value); } }
		/// <summary>
		/// The rows of appointments that a week has room for; each week of CellContainers, those
		/// added later too, gets it.
		/// </summary>
		internal double AppointmentsViewport {
			get { return appointmentsViewport; }
			// Setting it, even to the same value, pushes it at once to every week now in
			// CellContainers.
			set {
				appointmentsViewport = value;
				UpdateAppointmentsViewport();
			}
		}
		/// <summary>
		/// Unhooks the old collection before hooking the new one, so changes to a replaced
		/// collection no longer reach this panel. A collection without change notification gets the
		/// viewport once, here, but weeks added to it later do not.
		/// </summary>
		void OnCellContainersChanged(IEnumerable<ICellContainerViewModel> oldValue, IEnumerable<ICellContainerViewModel> newValue) {
			if(oldValue is INotifyCollectionChanged)
				((INotifyCollectionChanged)oldValue).CollectionChanged -= OnCellContainersCollectionChanged;
			if(newValue is INotifyCollectionChanged)
				((INotifyCollectionChanged)newValue).CollectionChanged += OnCellContainersCollectionChanged;
			UpdateAppointmentsViewport();
		}
		/// <summary>
		/// Any change, whether an add, remove, move or reset, reapplies the viewport to the whole
		/// collection, not just to the new items.
		/// </summary>
		void OnCellContainersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			UpdateAppointmentsViewport();
		}
		void UpdateAppointmentsViewport() {
			// With no collection there is nothing to set. Only containers that implement
			// IAppointmentsContainer are set; others are skipped. With a viewport of 5, each week
			// gets 4; a viewport below 1 gives 0, never a negative count.
			if(CellContainers == null)
				return;
			// The first row of a week shows its cells' dates (the theme's week template), so the
			// appointments have the rows below it.
			foreach(IAppointmentsContainer container in CellContainers.OfType<IAppointmentsContainer>())
				container.AppointmentsViewport = Math.Max(0, appointmentsViewport - 1);
		}
	}
	/// <summary>
	/// The headers of the resources of a view, one a resource, stacked.
	/// </summary>
	public class ResourceHeadersContainerPanel : ItemsContainerPanel<ResourceHeaderControl> {
		/// <summary>
		/// Each call returns a new header control with its default settings.
		/// </summary>
		protected override ResourceHeaderControl CreateChildCore() {
			return new ResourceHeaderControl();
		}
	}
}
