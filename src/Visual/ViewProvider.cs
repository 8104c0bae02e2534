/*
 * Binds an owner element to its active view from SchedulerControl.ActiveView. A binder is rebuilt
 * on every change, and setupBindings also receives the view object itself so it can choose
 * bindings by view.
 */
using System;
using System.Windows;
using DevExpress.Mvvm.Native;

namespace DevExpress.Xpf.Scheduling.Visual {
    class ViewProvider<TOwner> where TOwner : FrameworkElement, INotifyDependencyPropertyChanged {
        readonly TOwner owner;
        readonly Action<object, IDataBinder<TOwner>> setupBindings;
        IDataBinder<TOwner> binder;
        public ViewProvider(TOwner owner, Action<object, IDataBinder<TOwner>> setupBindings) {
            this.owner = owner;
            this.setupBindings = setupBindings;
            this.owner.DependencyPropertyChanged += (s, e) => {
                if (e.Property == SchedulerControl.ActiveViewProperty)
                    SetSource(e.NewValue);
            };
            // The initial read covers a view that was set before this provider existed, because
            // the handler only sees later changes.
            SetSource(SchedulerControl.GetActiveView(owner));
        }
        void SetSource(object source) {
            if (binder != null) binder.Dispose();
            // A null view leaves the previous binder disposed and creates no new one.
            if(source == null || setupBindings == null) return;
            binder = DataBinder.New(owner, source);
            setupBindings(source, binder);
        }
    }
}
