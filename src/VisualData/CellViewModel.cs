/*
 * Base for one selectable scheduler cell. It holds a time range and a resource fixed at
 * construction, plus a selection flag and an in-place editor model that only code in this assembly
 * can change, each change raising a notification through SetProperty.
 */
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Mvvm;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.VisualData {
	public abstract class CellViewModel : NotifyPropertyChangedBase, ISelectableInterval {
		bool isSelected;
		AppointmentInplaceEditorViewModel editorViewModel;

		protected CellViewModel(DateTimeRange interval, ResourceItem resource) {
			Interval = interval;
			Resource = resource;
		}
		public DateTimeRange Interval { get; private set; }
		public ResourceItem Resource { get; private set; }
		public bool IsSelected {
			get { return isSelected; }
			internal set { this.SetProperty(ref isSelected, value, () => IsSelected); }
		}
		public AppointmentInplaceEditorViewModel EditorViewModel {
			get { return editorViewModel; }
			internal set { this.SetProperty(ref editorViewModel, value, () => EditorViewModel); }
		}
		/// <summary>
		/// False here; the all-day and month cells override it to return true.
		/// </summary>
		internal virtual bool CanShowCellInplaceEditor { get { return false; } }
		bool ISelectableInterval.IsSelected {
			get { return isSelected; }
		}
	}
}
