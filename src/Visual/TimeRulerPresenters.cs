/*
 * Supplies the time ruler cell presenter used by render-based chrome, and two text blocks that
 * display its hour and minute strings.
 */
using System.Windows;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Core.Native;

namespace DevExpress.Xpf.Scheduling.Visual {
	public class RenderTimeRulerCellPresenter : RenderChromePresenterBase {
		/// <summary>
		/// The new cell presenter copies this element's RecognizesAccessKey setting.
		/// </summary>
		protected override FrameworkElement CreateFrameworkElement(FrameworkRenderElementContext context) {
			return new TimeRulerCellPresenter() {
				RecognizesAccessKey = RecognizesAccessKey,
			};
		}
	}
	
	public class TimeRulerCellHourPresenter : FastTextBlock {
		ContentPartBinder<TimeRulerCellPresenter> binder;
		public TimeRulerCellHourPresenter() {
			binder = new ContentPartBinder<TimeRulerCellPresenter>(this, OnContentPresenterUpdated);
		}
		/// <summary>
		/// A null argument triggers a full refresh. Otherwise only a change of HourString updates
		/// the text.
		/// </summary>
		void OnContentPresenterUpdated(DependencyPropertyChangedEventArgs? e) {
			if(!e.HasValue) {
				UpdateText();
				return;
			}
			if(e.Value.Property == TimeRulerCellPresenter.HourStringProperty)
				UpdateText();
		}
		void UpdateText() {
			Text = binder.ContentPresenter.HourString;
		}
	}
	public class TimeRulerCellMinutePresenter : FastTextBlock {
		ContentPartBinder<TimeRulerCellPresenter> binder;
		public TimeRulerCellMinutePresenter() {
			binder = new ContentPartBinder<TimeRulerCellPresenter>(this, OnContentPresenterUpdated);
		}
		/// <summary>
		/// A null argument triggers a full refresh. Otherwise only a change of MinuteString updates
		/// the text.
		/// </summary>
		void OnContentPresenterUpdated(DependencyPropertyChangedEventArgs? e) {
			if(!e.HasValue) {
				UpdateText();
				return;
			}
			if(e.Value.Property == TimeRulerCellPresenter.MinuteStringProperty)
				UpdateText();
		}
		void UpdateText() {
			Text = binder.ContentPresenter.MinuteString;
		}
	}
}
