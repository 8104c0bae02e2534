/*
 * Groups the visual parts of one day column for one resource: timed cell containers, all-day cell
 * containers, resource headers and date headers, alongside the interval, resource and navigation
 * commands it inherits. Each list starts as an empty ObservableCollection, so other code fills it
 * in place and a bound view sees each added or removed item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Scheduling.VisualData {
	public class DayGroupViewModel : IntervalResourceViewModel {
		IList<ICellContainerViewModel> cellContainers;
		IList<ICellContainerViewModel> allDayCellContainers;
		IList<ResourceHeaderViewModel> resourceHeaders;
		IList<DateHeaderViewModel> dateHeaders;
		public DayGroupViewModel(DateTimeRange interval, ResourceItem resource)
			: base(interval, resource) {
			cellContainers = new ObservableCollection<ICellContainerViewModel>();
			allDayCellContainers = new ObservableCollection<ICellContainerViewModel>();
			resourceHeaders = new ObservableCollection<ResourceHeaderViewModel>();
			dateHeaders = new ObservableCollection<DateHeaderViewModel>();
		}
		/// <summary>
		/// The setters are private and nothing here calls them, so the collection made in the
		/// constructor is the one callers see; replacing it would raise a change notification.
		/// </summary>
		public IList<ICellContainerViewModel> CellContainers {
			get { return cellContainers; }
			private set { this.SetProperty(ref cellContainers, value, () => CellContainers); }
		}
		public IList<ICellContainerViewModel> AllDayCellContainers {
			get { return allDayCellContainers; }
			private set { this.SetProperty(ref allDayCellContainers, value, () => AllDayCellContainers); }
		}
		public IList<ResourceHeaderViewModel> ResourceHeaders {
			get { return resourceHeaders; }
			private set { this.SetProperty(ref resourceHeaders, value, () => ResourceHeaders); }
		}
		public IList<DateHeaderViewModel> DateHeaders {
			get { return dateHeaders; }
			private set { this.SetProperty(ref dateHeaders, value, () => DateHeaders); }
		}
	}
}
