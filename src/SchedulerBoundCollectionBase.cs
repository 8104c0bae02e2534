namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// A scheduler's collection of items bound to their source objects through Mappings.
	/// </summary>
	public abstract class SchedulerBoundCollectionBase<T> : BoundCollectionBase<T> where T : SourceObjectContainer {
		MappingsBase mappings;
		protected SchedulerBoundCollectionBase(SchedulerControl scheduler) {
			Scheduler = scheduler;
		}
		protected internal SchedulerControl Scheduler { get; private set; }
		/// <summary>
		/// A change while bound makes the items anew with the new mappings.
		/// </summary>
		public MappingsBase Mappings {
			get { return mappings; }
			set {
				if(mappings == value)
					return;
				mappings = value;
				if(IsBound)
					Reload();
			}
		}
		protected override object GetSourceObject(T item) {
			return item.SourceObject;
		}
		protected override void SetSourceObject(T item, object sourceObject) {
			item.Bind(sourceObject, Mappings);
		}
		protected override void OnItemIndexChanged(T item, int index) {
			item.index = index;
		}
	}
}
