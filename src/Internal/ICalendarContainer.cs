/*
 * Connects the scheduler's item model to the XtraScheduler iCalendar importer and exporter. The
 * exporter converts the scheduler's AppointmentItems to Xtra appointments once, in its
 * constructor, keeps a map back to the items, and puts only base appointments into the export
 * collection. The importer creates Xtra appointments through XtraItemConverter. When an event is
 * committed it builds a matching AppointmentItem, adds it to the scheduler and records the pair in
 * its map. Deleted occurrences reach the same registration path through the custom
 * PatternExceptionBinder. Both sides return the ICalendarContainer subclass as their calendar
 * container.
 */
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.iCalendar;
using DevExpress.XtraScheduler.iCalendar.Components;
using DevExpress.XtraScheduler.iCalendar.Native;
using DevExpress.XtraScheduler.iCalendar.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DevExpress.Xpf.Scheduling.Internal {
    /// <summary>
    /// Returned by both CreateCalendarContainer overrides below; adds nothing to its base.
    /// </summary>
    public class ICalendarContainer : DevExpress.XtraScheduler.iCalendar.Components.iCalendarContainer {
        public ICalendarContainer() {

        }
    }
    internal class InnerICalendarExporter : iCalendarExporter {
        readonly SchedulerControl scheduler;
        /// <summary>
        /// Maps each converted Xtra appointment back to its source item; it is filled by
        /// XtraItemConverter in the constructor and read by FindAppointmentItem.
        /// </summary>
        readonly Dictionary<Appointment, AppointmentItem> cache;

        /// <summary>
        /// Exports every item in the scheduler's AppointmentItems.
        /// </summary>
        public InnerICalendarExporter(SchedulerControl scheduler)
            : this(scheduler, scheduler.AppointmentItems) {
        }

        public InnerICalendarExporter(SchedulerControl scheduler, IEnumerable<AppointmentItem> appointments) {
            this.scheduler = scheduler;
            Initialize(this.scheduler.TimeZoneEngine);
            cache = new Dictionary<Appointment, AppointmentItem>();
            XtraItemConverter.CreateXtraAppointments(this.scheduler, appointments, cache);
            // Only appointments with IsBase are added. The query is lazy and runs twice, once for
            // Count to presize the collection and once for ToList.
            var bases = cache.Keys.Where(a => a.IsBase);
            ((DevExpress.Utils.DXCollectionBase<Appointment>)Appointments).Capacity = bases.Count();
            ((DevExpress.Utils.DXCollectionBase<Appointment>)Appointments).AddRange(bases.ToList());
        }
        /// <summary>
        /// Resets the termination state before each export run.
        /// </summary>
        public override void Export(Stream stream) {
            ResetTermination();
            ExportCore(stream);
        }
        /// <summary>
        /// Counts the scheduler's AppointmentItems, not the sequence given to the second
        /// constructor.
        /// </summary>
        protected internal override int CalculateSourceObjectCount() {
            return scheduler.AppointmentItems.Count;
        }
        /// <summary>
        /// An unknown status id falls back to AppointmentStatusItem.Default.
        /// </summary>
        protected internal override AppointmentStatusType GetStatusTypeById(object statusId) {
            return (scheduler.GetStatusItemById(statusId) ?? AppointmentStatusItem.Default).Type;
        }
        /// <summary>
        /// The index is used directly against LabelItems, and each call converts the label again.
        /// </summary>
        protected internal override IAppointmentLabel GetLabelByIndex(int index) {
            return XtraItemConverter.CreateXtraLabel(scheduler.LabelItems[index]);
        }
        protected internal override iCalendarContainer CreateCalendarContainer() {
            return new ICalendarContainer();
        }
        internal AppointmentItem FindAppointmentItem(Appointment appointment) {
            AppointmentItem result;
            if (!cache.TryGetValue(appointment, out result)) return null;
            return result;
        }

    }

    internal class InnerICalendarImporter : iCalendarImporter {
        readonly SchedulerControl scheduler;
        /// <summary>
        /// Source appointment to created item for the current import only.
        /// </summary>
        readonly Dictionary<Appointment, AppointmentItem> cache;
        public InnerICalendarImporter(SchedulerControl scheduler) {
            this.scheduler = scheduler;
            cache = new Dictionary<Appointment, AppointmentItem>();
            Initialize(scheduler.TimeZoneEngine);
        }
        /// <summary>
        /// The map is cleared at the start of each run, so FindAppointmentItem finds only items
        /// from the latest import; items already added to the scheduler stay.
        /// </summary>
        public override void Import(Stream stream) {
            cache.Clear();
            ResetTermination();
            ImportCore(stream);
        }
        protected override DevExpress.XtraScheduler.iCalendar.Native.PatternExceptionCreator CreatePatternExceptionCreator() {
            return new PatternExceptionCreator(scheduler);
        }
        protected override Appointment CreateAppointmentInstance(AppointmentType type) {
            return XtraItemConverter.CreateXtraAppointment(scheduler, type);
        }
        protected override System.Collections.Generic.IEnumerable<Resource> GetResources() {
            return XtraItemConverter.CreateXtraResourceCollection(scheduler.ResourceItems, true);
        }
        /// <summary>
        /// Takes the first status item of the requested type, else AppointmentStatusItem.Default.
        /// </summary>
        protected override IAppointmentStatus GetStatusByType(AppointmentStatusType statusType) {
            return XtraItemConverter.CreateXtraStatus(scheduler.StatusItems.FirstOrDefault(x => x.Type == statusType) ?? AppointmentStatusItem.Default);
        }
        /// <summary>
        /// Only Normal and Pattern appointments get an item here. Patterns are also registered with
        /// the binder so that later exceptions can be bound to them. AfterImport runs for every
        /// type.
        /// </summary>
        protected internal override void CommitImport(Appointment apt, VEvent ev) {
            var type = apt.Type;
            if (type == AppointmentType.Normal)
                RegisterAppointment(apt, XtraItemConverter.CreateNormalAppointment(scheduler, apt));
            else if (type == AppointmentType.Pattern) {
                RegisterAppointment(apt, XtraItemConverter.CreatePatternAppointment(scheduler, apt));
                Binder.RegisterAppointmentPattern(ev, apt);
            }
            AfterImport(apt, ev);
        }
        protected internal override DevExpress.XtraScheduler.iCalendar.Native.PatternExceptionBinder CreatePatternExceptionBinder() {
            return new PatternExceptionBinder(this);
        }
        protected internal override void ImportDeletedOccurrenceCore(Appointment exception) {
            RegisterAppointment(exception, XtraItemConverter.CreateExceptionAppointment(scheduler, exception));
        }
        /// <summary>
        /// The item is added to the scheduler before the map entry. Dictionary.Add throws
        /// ArgumentException for a source that is already registered.
        /// </summary>
        internal void RegisterAppointment(Appointment source, AppointmentItem target) {
            scheduler.AppointmentItems.Add(target);
            cache.Add(source, target);
        }
        protected override void SetAppointmentResourceIds(Appointment apt, AppointmentResourceIdCollection resourceIds) {
            // A single empty-resource id is translated to the item model's empty resource id; any
            // other set goes through the base handling.
            if (resourceIds.Count == 1 && resourceIds.First() == ResourceEmpty.Id)
                apt.ResourceIds.Add(ResourceItemEmpty.Id);
            else base.SetAppointmentResourceIds(apt, resourceIds);
        }
        protected internal override iCalendarContainer CreateCalendarContainer() {
            return new ICalendarContainer();
        }
        internal AppointmentItem FindAppointmentItem(Appointment appointment) {
            AppointmentItem result;
            if (!cache.TryGetValue(appointment, out result)) return null;
            return result;
        }
    }

    /// <summary>
    /// After the base registration, forwards each exception to the importer so that it also gets an
    /// AppointmentItem.
    /// </summary>
    internal class PatternExceptionBinder : DevExpress.XtraScheduler.iCalendar.Native.PatternExceptionBinder {
        InnerICalendarImporter importer;
        public PatternExceptionBinder(InnerICalendarImporter importer) {
            this.importer = importer;
        }
        protected internal override void RegisterException(Appointment pattern, Appointment exception) {
            base.RegisterException(pattern, exception);
            importer.ImportDeletedOccurrenceCore(exception);
        }
    }

    internal class PatternExceptionCreator : DevExpress.XtraScheduler.iCalendar.Native.PatternExceptionCreator {
        readonly SchedulerControl scheduler;
        public PatternExceptionCreator(SchedulerControl scheduler) {
            this.scheduler = scheduler;
        }
        /// <summary>
        /// Appointments created while processing exceptions are of type Pattern.
        /// </summary>
        protected override DevExpress.XtraScheduler.Appointment CreateAppointment() {
            return XtraItemConverter.CreateXtraAppointment(scheduler, AppointmentType.Pattern);
        }
    }
}
