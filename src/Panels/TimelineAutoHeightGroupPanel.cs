/*
 * Templated, non-focusable control for one timeline row that keeps its data context's
 * AppointmentsViewport equal to how many minimum-height appointment rows fit in its height. A View
 * change, a size change and a data context change each trigger the same recalculation. VisualData
 * and the two style properties are only stored for the template and trigger nothing.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.Mvvm.UI.Native;
namespace DevExpress.Xpf.Scheduling.Panels {
	public class TimelineAutoHeightGroupPanel : Control {
		public static readonly DependencyProperty ViewProperty;
		public static readonly DependencyProperty VisualDataProperty;
		public static readonly DependencyProperty AppointmentsContainerStyleProperty;
		public static readonly DependencyProperty DragAppointmentsContainerStyleProperty;
		/// <summary>
		/// Only View gets a change callback; the other three properties can change without
		/// recomputing the viewport.
		/// </summary>
		static TimelineAutoHeightGroupPanel() {
			DependencyPropertyRegistrator<TimelineAutoHeightGroupPanel>.New()
				.OverrideDefaultStyleKey()
				.OverrideMetadata(FocusableProperty, false)
				.Register(x => x.View, out ViewProperty, default(ViewBase), x => x.UpdateAppointmentsViewport())
				.Register(x => x.VisualData, out VisualDataProperty, default(TimelineViewVisualData))
				.Register(x => x.AppointmentsContainerStyle, out AppointmentsContainerStyleProperty, default(Style))
				.Register(x => x.DragAppointmentsContainerStyle, out DragAppointmentsContainerStyleProperty, default(Style));
		}
		/// <summary>
		/// The row's container gets the rows of appointments that the row has room for.
		/// </summary>
		public TimelineAutoHeightGroupPanel() {
			SizeChanged += (s, e) => UpdateAppointmentsViewport();
			DataContextChanged += (s, e) => UpdateAppointmentsViewport();
		}
		/// <summary>
		/// Does nothing unless DataContext is an IAppointmentsContainer and View is a TimelineView.
		/// For example, an ActualHeight of 120 with an AppointmentMinHeight of 24 gives a viewport
		/// of 5. Double division means the result can be fractional, and a zero
		/// AppointmentMinHeight yields infinity, or NaN when ActualHeight is also zero.
		/// </summary>
		void UpdateAppointmentsViewport() {
			IAppointmentsContainer container = DataContext as IAppointmentsContainer;
			TimelineView view = View as TimelineView;
			if(container != null && view != null)
				container.AppointmentsViewport = ActualHeight / view.AppointmentMinHeight;
		}
		public ViewBase View {
			get { return (ViewBase)GetValue(ViewProperty); }
			set { SetValue(ViewProperty, value); }
		}
		public TimelineViewVisualData VisualData {
			get { return (TimelineViewVisualData)GetValue(VisualDataProperty); }
			set { SetValue(VisualDataProperty, value); }
		}
		public Style AppointmentsContainerStyle {
			get { return (Style)GetValue(AppointmentsContainerStyleProperty); }
			set { SetValue(AppointmentsContainerStyleProperty, value); }
		}
		public Style DragAppointmentsContainerStyle {
			get { return (Style)GetValue(DragAppointmentsContainerStyleProperty); }
			set { SetValue(DragAppointmentsContainerStyleProperty, value); }
		}
	}
}
