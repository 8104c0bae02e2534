/*
 * Resolves the AppointmentViewModel behind an owner element and keeps the owner's bindings pointed
 * at it. The data source is the Content of a ContentPresenter owner, or the DataContext of any
 * other owner. The source may be the view model itself, a grid RowData whose Row holds it, or a
 * GridCellData that reaches it through RowData.Row. Each view model change disposes the owner's
 * binder, then either runs setupBindings on a new binder over the new model or runs clearBindings
 * when the model becomes null.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.Mvvm.Native;
namespace DevExpress.Xpf.Scheduling.Visual {
    class AppointmentViewModelProvider<TOwner> where TOwner : FrameworkElement, INotifyDependencyPropertyChanged {
        #region Reflection
        static readonly string GridCellData_RowData;
        static readonly string RowData_Row;
        /// <summary>
        /// Binding paths are built from expression-derived property names, so GridCellData yields
        /// the path formed as RowData name, a dot, and Row name.
        /// </summary>
        static AppointmentViewModelProvider() {
            GridCellData_RowData = ExpressionHelper.GetPropertyName<RowData>(() => default(GridCellData).RowData);
            RowData_Row = ExpressionHelper.GetPropertyName<object>(() => default(RowData).Row);
        }
        #endregion
        readonly TOwner owner;
        readonly Action<IDataBinder<TOwner>> setupBindings;
        readonly Action clearBindings;

        AppointmentViewModel appointmentViewModel;
        IDataBinder<AppointmentViewModelProvider<TOwner>> binderToVM;
        IDataBinder<TOwner> binder;
        public AppointmentViewModel AppointmentViewModel {
            get {
                return appointmentViewModel;
            }
            private set {
                NotifyPropertyChangedHelper.SetProperty(ref appointmentViewModel, value, null, OnAppointmentViewModelChanged);
            }
        }
        public AppointmentViewModelProvider(TOwner owner, Action<IDataBinder<TOwner>> setupBindings, Action clearBindings = null) {
            this.owner = owner;
            this.setupBindings = setupBindings;
            this.clearBindings = clearBindings;
            if(this.owner is ContentPresenter)
                this.owner.DependencyPropertyChanged += (s, e) => {
                    if(e.Property == ContentPresenter.ContentProperty)
                        SetSource(e.NewValue);
                };
            else
                this.owner.DataContextChanged += (s, e) => SetSource(e.NewValue);
        }
        void SetSource(object source) {
            // The old row binding is disposed first so that a previous source cannot overwrite the
            // view model after the switch.
            if(binderToVM != null)
                binderToVM.Dispose();
            // The view model is reset before matching, so a source of any other type leaves it
            // null and triggers clearBindings.
            AppointmentViewModel = null;
            if(source is AppointmentViewModel)
                AppointmentViewModel = (AppointmentViewModel)source;
            else if(source is RowData) {
                // A one-way binding is used instead of reading Row once, so a later change of the
                // row's Row still updates the view model.
                binderToVM = DataBinder.New(this, source).BindOneWay(null, RowData_Row,
                    (x, v) => x.AppointmentViewModel = v as AppointmentViewModel);
            }
            else if(source is GridCellData) {
                binderToVM = DataBinder.New(this, source).BindOneWay(null, GridCellData_RowData + "." + RowData_Row,
                    (x, v) => x.AppointmentViewModel = v as AppointmentViewModel);
            }
        }
        void OnAppointmentViewModelChanged(AppointmentViewModel oldValue) {
            if(binder != null) binder.Dispose();
            // The method returns early after clearing. If clearBindings is null, a null model
            // simply leaves the old binder disposed.
            if(AppointmentViewModel == null && clearBindings != null) {
                clearBindings();
                return;
            }
            if(AppointmentViewModel != null && setupBindings != null) {
                binder = DataBinder.New(owner, AppointmentViewModel);
                setupBindings(binder);
            }
        }
    }
}
