/*
 * Binds an owner element to the CellViewModel in its data source. The source is the Content of a
 * ContentPresenter owner, or the DataContext otherwise. On every source change, the previous
 * binder is disposed and setupBindings runs on a new binder, but only when the source is a
 * CellViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.Mvvm.Native;
namespace DevExpress.Xpf.Scheduling.Visual {
    class CellViewModelProvider<TOwner> where TOwner : FrameworkElement, INotifyDependencyPropertyChanged {
        readonly TOwner owner;
        readonly Action<IDataBinder<TOwner>> setupBindings;
        IDataBinder<TOwner> binder;
        public CellViewModel CellViewModel { get; private set; }
        public CellViewModelProvider(TOwner owner, Action<IDataBinder<TOwner>> setupBindings) {
            this.owner = owner;
            this.setupBindings = setupBindings;
            if(this.owner is ContentPresenter)
                this.owner.DependencyPropertyChanged += (s, e) => {
                    if(e.Property == ContentPresenter.ContentProperty)
                        SetSource(e.NewValue);
                };
            else
                this.owner.DataContextChanged += (s, e) => SetSource(e.NewValue);
        }
        void SetSource(object source) {
            if(binder != null) binder.Dispose();
            // The as-cast turns any other source into null, so no new binder is created and the
            // old one stays disposed.
            CellViewModel = source as CellViewModel;
            if(CellViewModel != null && setupBindings != null) {
                binder = DataBinder.New(owner, source);
                setupBindings(binder);
            }
        }
    }
}
