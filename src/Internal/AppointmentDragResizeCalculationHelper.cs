/*
 * Shared drag-and-resize calculations. Pointer positions become times by linear interpolation
 * across an element's interval. Resources are shifted by the same offset the primary resource
 * moved within the visible list. Edited appointments are collected, conflict-checked and filtered
 * to the visible client interval.
 */
namespace DevExpress.Xpf.Scheduling.Internal {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using DevExpress.Mvvm.Native;
	using DevExpress.XtraScheduler.Native;

	static class AppointmentDragResizeCalculationHelper {
		/// <summary>
		/// Every secondary resource moves by the primary's offset. Clamping can pile several onto
		/// the first or last index, so each edge is added only once, while middle indexes may
		/// repeat. For example, with visible [A,B,C,D] and the primary moving from B to D (+2),
		/// secondaries A and C map to indexes 2 and 4→3, giving C and D. An empty visible list
		/// yields only the empty resource.
		/// </summary>
		public static IList<ResourceItem> CreateResources(IList<ResourceItem> visibleResources, IEnumerable<ResourceItem> secondaryResources, ResourceItem oldPrimaryResource, ResourceItem newPrimaryResource) {
			if (visibleResources.Count == 0)
				return new List<ResourceItem> { ResourceItemEmpty.Resource };
			bool startSkip = false;
			bool endSkip = false;
			int count = visibleResources.Count;
			int lastindex = count - 1;
			var collection = new List<ResourceItem>(count);
			foreach (ResourceItem secondaryResource in secondaryResources) {
				int index = CreateResourceIndex(visibleResources, secondaryResource, oldPrimaryResource, newPrimaryResource);
				if (index == 0) {
					if (!startSkip) {
						startSkip = true;
						collection.Add(visibleResources[index]);
					}
				} else if (index == lastindex) {
					if (!endSkip) {
						endSkip = true;
						collection.Add(visibleResources[index]);
					}
				} else {
					collection.Add(visibleResources[index]);
				}
			}
			return collection;
		}
		public static ResourceItem CreateResource(IList<ResourceItem> visibleResources, ResourceItem secondaryResource, ResourceItem oldPrimaryResource, ResourceItem newPrimaryResource) {
			if (visibleResources.Count == 0)
				return ResourceItemEmpty.Resource;
			return visibleResources[CreateResourceIndex(visibleResources, secondaryResource, oldPrimaryResource, newPrimaryResource)];
		}
		static int CreateResourceIndex(IList<ResourceItem> visibleResources, ResourceItem secondaryResource, ResourceItem oldPrimaryResource, ResourceItem newPrimaryResource) {
			// IndexOf gives -1 for a resource not in the list, which shifts the sum. The final
			// clamp keeps the result within 0..Count-1.
			int secondaryResourceIndex = visibleResources.IndexOf(secondaryResource);
			int oldPrimaryResourceIndex = visibleResources.IndexOf(oldPrimaryResource);
			int newPrimaryResourceIndex = visibleResources.IndexOf(newPrimaryResource);
			int index = secondaryResourceIndex + newPrimaryResourceIndex - oldPrimaryResourceIndex;
			return Math.Min(Math.Max(0, index), visibleResources.Count - 1);
		}
		/// <summary>
		/// The point is translated into relativeTo's coordinates, and its Y fraction of the element
		/// height selects the time within the interval.
		/// </summary>
		public static DateTime? CreateTimeFromVertical(DateTime start, TimeSpan duration, UIElement relativeFrom, UIElement relativeTo, Point absolutePoint) {
			var pos = GetRelativePoint(relativeFrom, relativeTo, absolutePoint);
			return CreateTimeCore(start.Ticks, duration.Ticks, pos.Y, relativeTo.RenderSize.Height);
		}
		public static DateTime? CreateTimeFromHorizontal(DateTime start, TimeSpan duration, UIElement relativeFrom, UIElement relativeTo, Point absolutePoint) {
			var pos = GetRelativePoint(relativeFrom, relativeTo, absolutePoint);
			return CreateTimeCore(start.Ticks, duration.Ticks, pos.X, relativeTo.RenderSize.Width);
		}
		public static List<AppointmentItem> GetAppointments(IEnumerable<AppointmentDragResizeViewModel> viewModels, DevExpress.Mvvm.DateTimeRange clientInterval) {
			if (viewModels == null)
				return new List<AppointmentItem>();
			// Order matters here. Every edited appointment is computed first, so each view model's
			// conflict check sees the full list of dragged appointments. Only then are results
			// filtered to those intersecting clientInterval (excluding bounds) and sorted by
			// start. A null input returns an empty list.
			viewModels.ForEach(vm => vm.CalculateEditedAppointment());
			var dragAppointments = viewModels.Select(x => x.EditedAppointment).ToList();
			viewModels.ForEach(vm => vm.CalculateConflicts(dragAppointments));
			return viewModels
				.Select(vm => vm.EditedAppointment)
				.Where(apt => DateTimeRangeHelper.IntersectsWithExcludingBoundsEx(apt.Interval, clientInterval))
				.OrderBy(apt => apt.Start)
				.ToList();
		}
		/// <summary>
		/// Positions outside the element can push ticks outside DateTime's range, for example a
		/// point far above the element. Those cases return null instead of throwing.
		/// </summary>
		static DateTime? CreateTimeCore(long start, long duration, double relativePosition, double size) {
			long ticks = CreateTicks(start, duration, relativePosition, size);
			if (DateTime.MinValue.Ticks <= ticks && ticks <= DateTime.MaxValue.Ticks)
				return new DateTime(ticks);
			return null;
		}
		static long CreateTicks(long start, long duration, double relativePosition, double size) {
			// For example, start 9:00, duration one hour and position 45 on a height of 60 give 45
			// minutes, so the result is 9:45. The cast to long truncates any fractional tick.
			return start + (long)(duration * relativePosition / size);
		}
		static Point GetRelativePoint(UIElement from, UIElement to, Point point) {
			return from.TranslatePoint(point, to);
		}
	}
}
