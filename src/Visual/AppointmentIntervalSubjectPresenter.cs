/*
 * Builds a single text line from an appointment's interval and subject. The appointment's
 * interval, visible interval, subject and location come in through view-model bindings. The
 * display flags and formats are copied from the appointment control. Every change reruns Update,
 * which rebuilds the whole Text.
 */
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling.Visual {
    public class AppointmentIntervalSubjectPresenter : FastTextBlock, INotifyDependencyPropertyChanged {
        readonly AppointmentViewModelProvider<AppointmentIntervalSubjectPresenter> vmProvider;
        readonly AppointmentControlProvider<AppointmentIntervalSubjectPresenter> acProvider;

        DateTimeRange aptInterval;
        DateTimeRange aptVisibleInterval;
        string aptSubject;
        string aptLocation;
        bool acShowInterval;
        string acIntervalStringFormat;
        string acFullIntervalStringFormat;
        bool acShowLocation;

        public event DependencyPropertyChangedEventHandler DependencyPropertyChanged;

        public AppointmentIntervalSubjectPresenter() {
            vmProvider = new AppointmentViewModelProvider<AppointmentIntervalSubjectPresenter>(this, binder => {
                binder
                    .BindOneWay(null, SR.AppointmentViewModel.Appointment + ".Interval", (x, v) => {
                        x.aptInterval = (DateTimeRange)v;
                        x.Update();
                    }, DateTimeRange.Empty)
                    .BindOneWay(null, SR.AppointmentViewModel.VisibleInterval, (x, v) => {
                        x.aptVisibleInterval = (DateTimeRange)v;
                        x.Update();
                    }, DateTimeRange.Empty)
                    .BindOneWay(null, SR.AppointmentViewModel.Appointment + ".Subject", (x, v) => {
                        x.aptSubject = v as string;
                        x.Update();
                    }, null)
                    .BindOneWay(null, SR.AppointmentViewModel.Appointment + ".Location", (x, v) => {
                        x.aptLocation = v as string;
                        x.Update();
                    }, null);
            });
            // The first callback copies every setting from the control. After that, only the four
            // interval and location properties trigger a refresh.
            acProvider = new AppointmentControlProvider<AppointmentIntervalSubjectPresenter>(this, x => {
                Update(x);
            }, (x, e) => {
                if (e.Property == AppointmentControlBase.ActualShowIntervalProperty
                    || e.Property == AppointmentControlBase.ActualIntervalStringFormatProperty
                    || e.Property == AppointmentControlBase.ActualFullIntervalStringFormatProperty
                    || e.Property == AppointmentControlBase.ActualShowLocationProperty)
                    Update(x);
            });
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
            base.OnPropertyChanged(e);
            if (DependencyPropertyChanged != null)
                DependencyPropertyChanged(this, e);
        }

        void Update(AppointmentControlBase ac) {
            acShowInterval = ac.ActualShowInterval;
            acIntervalStringFormat = ac.ActualIntervalStringFormat;
            acFullIntervalStringFormat = ac.ActualFullIntervalStringFormat;
            acShowLocation = ac.ActualShowLocation;
            Update();
        }
        void Update() {
            // Uses the full format when the appointment starts before or ends after the visible
            // interval. For example, an appointment from 9:00 to 11:00 shown in a 10:00 to 18:00
            // range starts earlier, so the full format is used.
            var intervalString = aptInterval.Start < aptVisibleInterval.Start || aptInterval.End > aptVisibleInterval.End ? acFullIntervalStringFormat : acIntervalStringFormat;
            // Start and end are passed as format arguments 0 and 1. With the interval turned off
            // the text is null, and only the subject remains.
            var intervalDisplayText = acShowInterval ? FormatHelper.SafeStringFormat(intervalString, aptInterval.Start, aptInterval.End) : null;
            var hasLocation = acShowLocation ? !string.IsNullOrEmpty(aptLocation) : false;
            // When a location is shown, only a "; " separator follows the subject; the location
            // text itself is not added here. For example, interval text X, subject S and a
            // location give "X S; ".
            Text = string.IsNullOrEmpty(intervalDisplayText) ?
                (hasLocation ? aptSubject + "; " : aptSubject) :
                (hasLocation ? intervalDisplayText + " " + aptSubject + "; " : intervalDisplayText + " " + aptSubject);
        }
    }
}
