/*
 * Answers scheduler queries for appointments in a time interval by reading nodes from an
 * AppointmentTree and, when a stored item is a recurrence pattern, asking the PatternController
 * for its occurrences. Add, Remove and Clear edit the tree directly, so each query sees all
 * earlier edits. GetAppointments returns a flat list, optionally sorted by start, while the
 * leftmost and rightmost queries keep one item per requested resource id, chosen by earliest start
 * or latest end.
 */
namespace DevExpress.Xpf.Scheduling.Internal {
	using System;
	using System.Collections.Generic;
	using DevExpress.Mvvm;
	using DevExpress.XtraScheduler;

	class AppointmentTreeController {
		readonly AppointmentTree tree;
		readonly PatternController patternController;
		public AppointmentTreeController(PatternController patternController)
			: this(patternController, new AppointmentTree()) { }
		internal AppointmentTreeController(PatternController patternController, AppointmentTree appointments) {
			this.tree = appointments;
			this.patternController = patternController;
		}
		/// <summary>
		/// With expandPatterns false, pattern items are returned as stored instead of being
		/// replaced by their occurrences.
		/// </summary>
		public List<AppointmentItem> GetAppointments(DateTimeRange interval, bool expandPatterns = true, bool sort = true) {
			List<AppointmentTreeNode> nodes = tree.GetNodes(interval);
			List<AppointmentItem> appointments = new List<AppointmentItem>(nodes.Capacity);
			if(!expandPatterns) {
				foreach(AppointmentTreeNode node in nodes)
					appointments.AddRange(node.Items);
			} else {
				foreach(AppointmentTreeNode node in nodes) {
					foreach(AppointmentItem item in node.Items) {
						if(item.Type == XtraScheduler.AppointmentType.Pattern)
							appointments.AddRange(patternController.GetAppointments(item.RecurrenceInfoId, interval));
						else
							appointments.Add(item);
					}
				}
			}
			// Only Start is compared, and List.Sort is not stable, so items with equal starts may
			// come back in any order.
			if(sort)
				appointments.Sort((x, y) => DateTime.Compare(x.Start, y.Start));
			return appointments;
		}
		public void Add(DateTimeRange interval, AppointmentItem apt) {
			tree.Add(interval, apt);
		}
		public void Remove(DateTimeRange interval, AppointmentItem apt) {
			tree.Remove(interval, apt);
		}
		public void Clear() {
			tree.Clear();
		}
		public Dictionary<object, AppointmentItem> GetLeftmostAppointments(DateTimeRange interval, List<object> resourceIds) {
			Dictionary<object, AppointmentItem> res = new Dictionary<object, AppointmentItem>();
			foreach(AppointmentTreeNode node in tree.GetNodes(interval)) {
				foreach(AppointmentItem item in node.Items) {
					AppointmentItem apt = null;
					if(item.Type == XtraScheduler.AppointmentType.Pattern) {
						apt = patternController.FindFirstOccurrenceOrException(item.RecurrenceInfoId, interval);
					} else if(item.Start >= interval.Start) {
						apt = item;
					}
					// A null from either branch adds nothing to the result.
					if(apt != null)
						PutAppointmentToDictionary(apt, resourceIds, (newApt, prevApt) => newApt.Start < prevApt.Start, res);
				}
			}
			return res;
		}
		public Dictionary<object, AppointmentItem> GetRightmostAppointments(DateTimeRange interval, List<object> resourceIds) {
			Dictionary<object, AppointmentItem> res = new Dictionary<object, AppointmentItem>();
			// The predicate needs a strictly later End, so among equal ends the first item visited
			// stays.
			foreach(AppointmentTreeNode node in tree.GetNodesReversed(interval)) {
				foreach(AppointmentItem item in node.Items) {
					AppointmentItem apt = null;
					if(item.Type == XtraScheduler.AppointmentType.Pattern) {
						apt = patternController.FindLastOccurrenceOrException(item.RecurrenceInfoId, interval);
					} else {
						apt = item;
					}
					if(apt != null)
						PutAppointmentToDictionary(apt, resourceIds, (newApt, prevApt) => newApt.End > prevApt.End, res);
				}
			}
			return res;
		}
		/// <summary>
		/// Resource ids that apt lacks are left alone, so ids with no match have no key in res.
		/// Example for rightmost: stored End 10:00 and new End 11:00 gives a replacement, while a
		/// new End of 10:00 keeps the stored item.
		/// </summary>
		void PutAppointmentToDictionary(AppointmentItem apt, IList<object> resourceIds, Func<AppointmentItem, AppointmentItem, bool> compareAptsIfAptExistsPredicate, Dictionary<object, AppointmentItem> res) {
			foreach(object resId in resourceIds) {
				if(apt.HasResource(resId)) {
					AppointmentItem prevApt;
					if(!res.TryGetValue(resId, out prevApt) || compareAptsIfAptExistsPredicate(apt, prevApt)) {
						res[resId] = apt;
					}
				}
			}
		}
	}
}
