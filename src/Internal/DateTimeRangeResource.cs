/*
 * Pairs a date range with a resource as a value-equality key. A null resource is replaced by the
 * empty resource, so equality and hashing never touch a null resource. The hash is computed on
 * first use and cached, which holds because both fields are set only in the constructor.
 */
namespace DevExpress.Xpf.Scheduling.Internal {
	using DevExpress.Mvvm;
	using System;

	class DateTimeRangeResource {
		DevExpress.Mvvm.DateTimeRange interval;
		ResourceItem resource;
		bool hashCodeIsSet;
		int hashCode;
		public static bool operator ==(DateTimeRangeResource x, DateTimeRangeResource y) {
			// Both null gives true and exactly one null gives false, so Equals is only reached
			// with two non-null operands.
			return (object)x == null ? (object)y == null : (object)y != null && x.Equals(y);
		}
		public static bool operator !=(DateTimeRangeResource x, DateTimeRangeResource y) {
			return (object)x == null ? (object)y != null : (object)y == null || !x.Equals(y);
		}
		public DateTimeRangeResource(DevExpress.Mvvm.DateTimeRange interval, ResourceItem resource) {
			this.interval = interval;
			this.resource = resource ?? ResourceItemEmpty.Resource;
		}
		public DevExpress.Mvvm.DateTimeRange Interval { get { return interval; } }
		public ResourceItem Resource { get { return resource; } }
		public override int GetHashCode() {
			if (hashCodeIsSet)
				return hashCode;
			hashCode = interval.GetHashCode() ^ resource.GetHashCode();
			hashCodeIsSet = true;
			return hashCode;
		}
		public bool Equals(DevExpress.Mvvm.DateTimeRange interval, ResourceItem resource) {
			// Intervals are compared with == and resources with Equals. The stored resource is
			// never null, so a null argument compares unequal instead of throwing.
			return this.interval == interval && this.resource.Equals(resource);
		}
		public bool Equals(DateTimeRangeResource other) {
			return Equals(other.interval, other.resource);
		}
		public override bool Equals(object obj) {
			// Non-matching types and null return false rather than throwing.
			return obj != null && obj is DateTimeRangeResource && Equals((DateTimeRangeResource)obj);
		}
		public override string ToString() {
			return string.Format("{0}, {1}", Interval, Resource.Caption);
		}
	}
}
