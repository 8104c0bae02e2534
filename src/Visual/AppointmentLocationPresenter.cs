/*
 * Shows an appointment's location as text. It is visible only when the appointment control's
 * location flag is on and the location is non-empty. The location comes from a view-model binding,
 * the flag from the control, and either change reruns Update.
 */
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;

namespace DevExpress.Xpf.Scheduling.Visual {
    public class AppointmentLocationPresenter : FastTextBlock, INotifyDependencyPropertyChanged {
        readonly AppointmentViewModelProvider<AppointmentLocationPresenter> vmProvider;
        readonly AppointmentControlProvider<AppointmentLocationPresenter> acProvider;

        string aptLocation;
        bool acShowLocation;

        public event DependencyPropertyChangedEventHandler DependencyPropertyChanged;

        public AppointmentLocationPresenter() {
            vmProvider = new AppointmentViewModelProvider<AppointmentLocationPresenter>(this, binder => {
                binder
                    .BindOneWay(null, SR.AppointmentViewModel.Appointment + ".Location", (x, v) => {
                        x.aptLocation = v as string;
                        x.Update();
                    }, null);
            });
            acProvider = new AppointmentControlProvider<AppointmentLocationPresenter>(this, x => {
                Update(x);
            }, (x, e) => {
                if (e.Property == AppointmentControlBase.ActualShowLocationProperty)
                    Update(x);
            });
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
            base.OnPropertyChanged(e);
            if (DependencyPropertyChanged != null)
                DependencyPropertyChanged(this, e);
        }

        void Update(AppointmentControlBase ac) {
            acShowLocation = ac.ActualShowLocation;
            Update();
        }
        void Update() {
            // Text is set even while the element is collapsed, so it is already current if the
            // flag is turned on later.
            bool displayLocation = acShowLocation ? !string.IsNullOrEmpty(aptLocation) : false;
            Visibility = displayLocation ? Visibility.Visible : Visibility.Collapsed;
            Text = aptLocation;
        }
    }
}
