/*
 * Describes a time ruler's settings as dependency properties and reports every change to them
 * through PropertyChanged, naming the changed property. A time zone change also asks an owning
 * DayViewBase to apply an active-view change. With any other owner, or none, only the notification
 * is raised.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling
{
    public class TimeRuler : SchedulerFrameworkComponent
    {
        public static readonly DependencyProperty AlwaysShowTimeDesignatorProperty;

        public static readonly DependencyProperty CaptionProperty;

        public static readonly DependencyProperty ShowMinutesProperty;

        public static readonly DependencyProperty TimeZoneProperty;

        static TimeRuler()
        {
            // Caption defaults to an empty string, TimeZone to null, and both flags to false. Each
            // change callback only forwards to the matching On...Changed method.
            DependencyPropertyRegistrator<TimeRuler>.New()
                .Register(owner => owner.Caption, out CaptionProperty, string.Empty, (owner, oldValue, newValue) => owner.OnCaptionChanged())
                .Register(owner => owner.TimeZone, out TimeZoneProperty, null, (owner, oldValue, newValue) => owner.OnTimeZoneChanged())
                .Register(owner => owner.AlwaysShowTimeDesignator, out AlwaysShowTimeDesignatorProperty, false, (owner, oldValue, newValue) => owner.OnAlwaysShowTimeDesignatorChanged())
                .Register(owner => owner.ShowMinutes, out ShowMinutesProperty, false, (owner, oldValue, newValue) => owner.OnShowMinutesChanged());
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        [TypeConverter(typeof(TimeZoneInfoTypeConverter))]
        public TimeZoneInfo TimeZone
        {
            get { return (TimeZoneInfo)GetValue(TimeZoneProperty); }
            set { SetValue(TimeZoneProperty, value); }
        }

        public bool AlwaysShowTimeDesignator
        {
            get { return (bool)GetValue(AlwaysShowTimeDesignatorProperty); }
            set { SetValue(AlwaysShowTimeDesignatorProperty, value); }
        }

        public bool ShowMinutes
        {
            get { return (bool)GetValue(ShowMinutesProperty); }
            set { SetValue(ShowMinutesProperty, value); }
        }

        /// <summary>
        /// Raised from the dependency property callbacks, so values set by binding, style or
        /// SetValue notify listeners just as the CLR setters do.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnCaptionChanged()
        {
            RaisePropertyChanged(() => Caption);
        }

        private void OnTimeZoneChanged()
        {
            RaisePropertyChanged(() => TimeZone);
            // The ruler's cells show their times in its zone, so its view lays them out anew.
            (Owner as DayViewBase)?.QueueOrRunApplyChanges(SchedulerChangeActions.ActiveViewChanged);
        }

        private void OnAlwaysShowTimeDesignatorChanged()
        {
            RaisePropertyChanged(() => AlwaysShowTimeDesignator);
        }

        private void OnShowMinutesChanged()
        {
            RaisePropertyChanged(() => ShowMinutes);
        }

        private void RaisePropertyChanged<T>(Expression<Func<T>> expression)
        {
            // Without subscribers this returns before the expression is read for its name.
            if (PropertyChanged == null)
                return;
            // GetPropertyName reads the member out of the lambda, so () => ShowMinutes yields
            // "ShowMinutes" and the name follows any rename of the property.
            PropertyChanged(this, new PropertyChangedEventArgs(DevExpress.Mvvm.BindableBase.GetPropertyName(expression)));
        }
    }
}
