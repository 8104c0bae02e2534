using System;
using System.Collections.Generic;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Orders the scheduler's changes. Inside a batch the changes of the layout are gathered and
	/// applied once when it ends, and actions asked to run meanwhile wait for its end.
	/// </summary>
	class ActionQueue {
		readonly Action<SchedulerChangeActions> applyChanges;
		readonly Queue<Action> actions = new Queue<Action>();
		SchedulerChangeActions pendingChanges;
		int batchCount;
		public ActionQueue(Action<SchedulerChangeActions> applyChanges) {
			this.applyChanges = applyChanges;
		}
		public bool IsBatching { get { return batchCount > 0; } }
		public void Batch(Action action) {
			batchCount++;
			try {
				action();
			} finally {
				batchCount--;
			}
			if(IsBatching)
				return;
			if(pendingChanges != SchedulerChangeActions.None) {
				SchedulerChangeActions changes = pendingChanges;
				pendingChanges = SchedulerChangeActions.None;
				applyChanges(changes);
			}
			while(actions.Count > 0 && !IsBatching)
				actions.Dequeue()();
		}
		/// <summary>
		/// Applies the changes now, or when the batch under way ends.
		/// </summary>
		public void QueueOrRun(SchedulerChangeActions changes) {
			if(IsBatching)
				pendingChanges |= changes;
			else
				applyChanges(changes);
		}
		/// <summary>
		/// Runs the action now, or when the batch under way ends.
		/// </summary>
		public void Immediate(Action action) {
			if(IsBatching)
				actions.Enqueue(action);
			else
				action();
		}
	}
}
