/*
 * Month-view cell that alternates light and dark brushes by month parity, shows a formatted date
 * string, and can draw a strip along its top for today. DateString is rebuilt when the view model
 * is bound and whenever any of the three format properties changes. The format depends on whether
 * the date starts a year, starts a month or neither. OnRender adds the today strip after the base
 * cell drawing.
 */
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Xpf.Scheduling.VisualData;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Scheduling.Visual {
	public class MonthCellControl : CellControl {
		public static readonly DependencyProperty TodayBorderThicknessProperty;
		public static readonly DependencyProperty TodayBorderBackgroundProperty;
		public static readonly DependencyProperty FirstDayOfYearStringFormatProperty;
		public static readonly DependencyProperty FirstDayOfMonthStringFormatProperty;
		public static readonly DependencyProperty DayStringFormatProperty;
		public static readonly DependencyProperty DateStringProperty;
		static readonly DependencyPropertyKey DateStringPropertyKey;

		static MonthCellControl() {
			DependencyPropertyRegistrator<MonthCellControl>.New()
				.OverrideDefaultStyleKey()
				.Register(x => x.TodayBorderThickness, out TodayBorderThicknessProperty, 0d, FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(x => x.TodayBorderBackground, out TodayBorderBackgroundProperty, default(Brush), FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(x => x.FirstDayOfYearStringFormat, out FirstDayOfYearStringFormatProperty, "{0: d MMM, yy}", (x) => x.UpdateDateString())
				.Register(x => x.FirstDayOfMonthStringFormat, out FirstDayOfMonthStringFormatProperty, "{0: d MMM}", (x) => x.UpdateDateString())
				.Register(x => x.DayStringFormat, out DayStringFormatProperty, "{0: d}", (x) => x.UpdateDateString())
				.RegisterReadOnly(x => x.DateString, out DateStringPropertyKey, out DateStringProperty, null);
		}

		public double TodayBorderThickness { get { return (double)GetValue(TodayBorderThicknessProperty); } set { SetValue(TodayBorderThicknessProperty, value); } }
		public Brush TodayBorderBackground { get { return (Brush)GetValue(TodayBorderBackgroundProperty); } set { SetValue(TodayBorderBackgroundProperty, value); } }
		public string FirstDayOfYearStringFormat { get { return (string)GetValue(FirstDayOfYearStringFormatProperty); } set { SetValue(FirstDayOfYearStringFormatProperty, value); } }
		public string FirstDayOfMonthStringFormat { get { return (string)GetValue(FirstDayOfMonthStringFormatProperty); } set { SetValue(FirstDayOfMonthStringFormatProperty, value); } }
		public string DayStringFormat { get { return (string)GetValue(DayStringFormatProperty); } set { SetValue(DayStringFormatProperty, value); } }
		public string DateString { get { return (string)GetValue(DateStringProperty); } private set { SetValue(DateStringPropertyKey, value); } }

		/// <summary>
		/// Hides the base property behind a cast to MonthCellViewModel; a null base view model
		/// stays null.
		/// </summary>
		protected internal new MonthCellViewModel ViewModel { get { return (MonthCellViewModel)base.ViewModel; } }

		protected override void GetBrushes(IBrushProvider brushProvider, ResourceItem resource, out Brush background, out Brush leftBorderBrush, out Brush bottomBorderBrush) {
			// Even months use the light palette and odd months the dark one, so adjacent months
			// contrast; for instance, February is light and March is dark. With no view model, the
			// dark palette is used.
			var evenMonth = ViewModel != null ? (ViewModel.Date.Month % 2 == 0) : false;
			background = evenMonth ? brushProvider.GetLightCellBackground(resource, this) : brushProvider.GetDarkCellBackground(resource, this);
			leftBorderBrush = evenMonth ? brushProvider.GetLightCellDarkBorderBrush(resource, this) : brushProvider.GetDarkCellDarkBorderBrush(resource, this);
			// Month cells use one border brush for both lines.
			bottomBorderBrush = leftBorderBrush;
		}
		protected override void SetupBindings(IDataBinder<CellControl> binder) {
			base.SetupBindings(binder);
			UpdateDateString();
		}
		private void UpdateDateString() {
			// Without a view model, DateString keeps its previous value.
			if(ViewModel == null) return;
			string stringFormat;
			// The year check comes first because January 1 is also the first day of a month. So
			// January 1 takes FirstDayOfYearStringFormat, March 1 takes
			// FirstDayOfMonthStringFormat and March 2 takes DayStringFormat.
			if(ViewModel.IsFirstDayOfYear) stringFormat = FirstDayOfYearStringFormat;
			else if(ViewModel.IsFirstDayOfMonth) stringFormat = FirstDayOfMonthStringFormat;
			else stringFormat = DayStringFormat;
			DateString = string.Format(stringFormat, ViewModel.Date);
		}
		protected override void OnRender(DrawingContext drawingContext) {
			base.OnRender(drawingContext);
			// The today strip needs a brush, a positive thickness and a view model flagged as
			// today. It spans the full width at the top, its height is TodayBorderThickness times
			// the DPI correction, and it is drawn over the selection overlay.
			if(TodayBorderBackground != null && TodayBorderThickness > 0 && ViewModel != null && ViewModel.IsToday)
				drawingContext.DrawRectangle(TodayBorderBackground, null, new Rect(new Point(), new Size(RenderSize.Width, TodayBorderThickness * ScreenHelper.DpiThicknessCorrection)));
		}
	}
}
