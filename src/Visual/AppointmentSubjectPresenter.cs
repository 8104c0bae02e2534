/*
 * Shows an appointment's subject as its text, with a "; " suffix when the location should appear.
 * Subject and location come through view model bindings. The show-location flag comes from the
 * attached appointment control. Each source caches its value in a field and then recomputes Text.
 * For example, subject "Call" with location "Room 1" and ActualShowLocation true gives "Call; ".
 * An empty location gives just "Call".
 */
using System.Windows;
namespace DevExpress.Xpf.Scheduling.Visual {
    public class AppointmentSubjectPresenter : FastTextBlock, Mvvm.Native.INotifyDependencyPropertyChanged {
        readonly AppointmentViewModelProvider<AppointmentSubjectPresenter> vmProvider;
        readonly AppointmentControlProvider<AppointmentSubjectPresenter> acProvider;
        string aptSubject;
        string aptLocation;
        bool acShowLocation;
        /// <summary>
        /// The vmProvider bindings fire again whenever the appointment's Subject or Location
        /// changes. The acProvider reads the flag when a control attaches and again whenever
        /// ActualShowLocation changes.
        /// </summary>
        public AppointmentSubjectPresenter() {
            this.vmProvider = new AppointmentViewModelProvider<AppointmentSubjectPresenter>(this, binder => {
                binder.BindOneWay(null, SR.AppointmentViewModel.Appointment + ".Subject",
                    (x, v) => { x.aptSubject = v as string; Update(); });
                binder.BindOneWay(null, SR.AppointmentViewModel.Appointment + ".Location",
                    (x, v) => { x.aptLocation = v as string; Update(); });
            });
            this.acProvider = new AppointmentControlProvider<AppointmentSubjectPresenter>(this,
                x => Update(x),
                (x, e) => { if(e.Property == AppointmentControlBase.ActualShowLocationProperty) Update(x); });
        }
        public event DependencyPropertyChangedEventHandler DependencyPropertyChanged;
        /// <summary>
        /// Raising this event is what lets acProvider see AppointmentControl assignments on this
        /// element.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
            base.OnPropertyChanged(e);
            if (DependencyPropertyChanged != null) DependencyPropertyChanged(this, e);
        }
        void Update(AppointmentControlBase ac) {
            acShowLocation = ac.ActualShowLocation;
            Update();
        }
        void Update() {
            // Both the cached flag and a non-empty location are required. A null subject leaves
            // Text null when no location is shown.
            var withLocation = acShowLocation && !string.IsNullOrEmpty(aptLocation);
            if(!withLocation) Text = aptSubject;
            else Text = aptSubject + "; ";
        }
    }
}
