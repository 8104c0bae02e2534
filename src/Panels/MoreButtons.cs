/*
 * Keeps each MoreButtonsControl in step with a view model through a generic binder. The binder
 * takes the item's data as its view model, follows data replacement, and reruns an update delegate
 * when the model raises PropertyChanged for one of a given list of names. DayMoreButtonsPanel
 * binds each control to a DayCellContainerViewModel: it copies the up and down commands and shows
 * each button only when the model's flag asks for it.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Scheduling.Visual;
using DevExpress.Xpf.Scheduling.VisualData;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace DevExpress.Xpf.Scheduling.Panels {
	class MoreButtonsBinderBase<TViewModel> : ItemDataBinder where TViewModel : class, INotifyPropertyChanged {
		readonly BindingController<TViewModel> controller;
		readonly Action<MoreButtonsControl, TViewModel> update;
		readonly string[] viewModelProperties;
		MoreButtonsControl Child { get { return (MoreButtonsControl)child; } }
		TViewModel ViewModel { get { return (TViewModel)data.Data; } }
		public MoreButtonsBinderBase(FrameworkElement child, IItemData data, Action<MoreButtonsControl, TViewModel> update, string[] viewModelProperties)
			: base(child, data, true) {
			this.update = update;
			this.viewModelProperties = viewModelProperties;
			// The controller receives Setup and the change handler; OnDataChanged later reassigns
			// its view model whenever the item's data is replaced.
			controller = new BindingController<TViewModel>(Setup, OnViewModelPropertyChanged);
			controller.ViewModel = ViewModel;
		}
		protected override void OnDataChanged(object sender, ValueChangedEventArgs<object> e) {
			base.OnDataChanged(sender, e);
			controller.ViewModel = ViewModel;
		}
		void Setup() {
			// Without a model both commands are cleared, so no command from a previous item
			// lingers; visibilities keep their last values.
			if(ViewModel == null) {
				Child.GoUpCommand = null;
				Child.GoDownCommand = null;
				return;
			}
			update(Child, ViewModel);
		}
		void OnViewModelPropertyChanged(PropertyChangedEventArgs e) {
			// Names are matched exactly against the list; any other property change is ignored.
			if(viewModelProperties.Contains(e.PropertyName))
				Setup();
		}
	}
	public class DayMoreButtonsPanel : ItemsContainerPanel<MoreButtonsControl> {
		protected override MoreButtonsControl CreateChildCore() {
			var result = new MoreButtonsControl();
			return result;
		}
		protected override ItemDataBinder CreateItemDataBinder(MoreButtonsControl child, IItemData data) {
			return new MoreButtonsBinderBase<DayCellContainerViewModel>(child, data, (control, vm) => {
				control.GoUpCommand = vm.GoUpCommand;
				control.GoDownCommand = vm.GoDownCommand;
				control.UpButtonVisibility = vm.ShowUpMoreButton ? Visibility.Visible : Visibility.Collapsed;
				control.DownButtonVisibility = vm.ShowDownMoreButton ? Visibility.Visible : Visibility.Collapsed;
			}, new[] {
				SR.DayCellContainerViewModel.GoUpCommand,
				SR.DayCellContainerViewModel.GoDownCommand,
				SR.DayCellContainerViewModel.ShowUpMoreButton,
				SR.DayCellContainerViewModel.ShowDownMoreButton
			});
		}
	}
}
