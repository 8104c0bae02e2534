/*
 * Keeps track of the AppointmentControlBase that an owner element is attached to, by watching the
 * owner's AppointmentControl property notifications, and forwards that control's activity to two
 * callbacks. When the attached control changes, the subscription on the previous control is
 * removed first. The loaded callback then runs with the new control, and a weak handler routes the
 * new control's property changes to the second callback. A null control only detaches, and neither
 * callback runs.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Mvvm.Native;

namespace DevExpress.Xpf.Scheduling.Visual {
    class AppointmentControlProvider<TOwner> where TOwner : FrameworkElement, INotifyDependencyPropertyChanged {
        readonly TOwner owner;
        readonly Action<AppointmentControlBase> onAppointmentControlLoaded;
        readonly Action<AppointmentControlBase, DependencyPropertyChangedEventArgs> onAppointmentControlPropertyChanged;

        WeakEventHandler<AppointmentControlProvider<TOwner>, DependencyPropertyChangedEventArgs, DependencyPropertyChangedEventHandler> dependencyPropertyChangedHandler;
        AppointmentControlBase appointmentControl;

        AppointmentControlBase AppointmentControl {
            get {
                return appointmentControl;
            }
            set {
                // The change callback receives the previous control, which is needed to
                // unsubscribe from it.
                NotifyPropertyChangedHelper.SetProperty(ref appointmentControl, value, null, OnAppointmentControlChanged);
            }
        }

        public AppointmentControlProvider(TOwner owner, Action<AppointmentControlBase> onAppointmentControlLoaded, Action<AppointmentControlBase, DependencyPropertyChangedEventArgs> onAppointmentControlPropertyChanged) {
            this.owner = owner;
            this.onAppointmentControlLoaded = onAppointmentControlLoaded;
            this.onAppointmentControlPropertyChanged = onAppointmentControlPropertyChanged;
            // Only changes that arrive after construction are seen, so a control that is already
            // set on the owner is not picked up here.
            this.owner.DependencyPropertyChanged += OnOwnerDependencyPropertyChanged;
        }
        void OnOwnerDependencyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if(e.Property == AppointmentControlBase.AppointmentControlProperty)
                AppointmentControl = (AppointmentControlBase)e.NewValue;
        }
        void OnAppointmentControlChanged(AppointmentControlBase oldValue) {
            // A handler exists only after a non-null control was attached, so both checks guard
            // against unsubscribing something that was never subscribed.
            if(oldValue != null && dependencyPropertyChangedHandler != null) {
                oldValue.DependencyPropertyChanged -= dependencyPropertyChangedHandler.Handler;
                dependencyPropertyChangedHandler = null;
            }
            if(this.AppointmentControl == null) return;
            onAppointmentControlLoaded(this.AppointmentControl);
            // A weak handler keeps the control's event from holding this provider alive. If the
            // provider has been collected, the second lambda unsubscribes the handler from the
            // raising control.
            dependencyPropertyChangedHandler = new WeakEventHandler<AppointmentControlProvider<TOwner>, DependencyPropertyChangedEventArgs, DependencyPropertyChangedEventHandler>(this,
                (x, s, e) => x.OnAppointmentControlDependencyPropertyChanged(s, e),
                (wh, o) => ((AppointmentControlBase)o).DependencyPropertyChanged -= wh.Handler,
                wh => wh.OnEvent);
            this.AppointmentControl.DependencyPropertyChanged += dependencyPropertyChangedHandler.Handler;
        }

        /// <summary>
        /// Forwards the currently stored control rather than the sender, so the callback always
        /// sees the attached control.
        /// </summary>
        void OnAppointmentControlDependencyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e) {
            onAppointmentControlPropertyChanged(this.AppointmentControl, e);
        }
    }
}
