/*
 * Binds an owner element to the scheduler set through its SchedulerControl.Scheduler property.
 * Each new value disposes the old binder and runs setupBindings on a fresh binder for a non-null
 * scheduler. Disposing the provider stops listening and releases the current binder.
 */
using System;
using System.Windows;
using DevExpress.Mvvm.Native;
namespace DevExpress.Xpf.Scheduling.Visual {
    class SchedulerProvider<TOwner> : IDisposable where TOwner : FrameworkElement, INotifyDependencyPropertyChanged {
        readonly TOwner owner;
        readonly Action<IDataBinder<TOwner>> setupBindings;
        IDataBinder<TOwner> binder;
        public SchedulerProvider(TOwner owner, Action<IDataBinder<TOwner>> setupBindings) {
            this.owner = owner;
            this.setupBindings = setupBindings;
            this.owner.DependencyPropertyChanged += DependencyPropertyChanged;
        }
        /// <summary>
        /// The handler is removed before clearing, so a late notification cannot rebuild a binder
        /// after disposal.
        /// </summary>
        public void Dispose() {
            owner.DependencyPropertyChanged -= DependencyPropertyChanged;
            SetSource(null);
        }
        void DependencyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (e.Property == SchedulerControl.SchedulerProperty)
                SetSource(e.NewValue);
        }
        /// <summary>
        /// Passing null only disposes the current binder, which is how Dispose releases it.
        /// </summary>
        void SetSource(object source) {
            if (binder != null) binder.Dispose();
            if (source != null && setupBindings != null) {
                binder = DataBinder.New(owner, source);
                setupBindings(binder);
            }
        }
    }
}
