/*
 * Component lifecycle: attach to an owner, detach, and expose the owner and the attached state.
 */
using System.Windows;

namespace DevExpress.Xpf.Scheduling.Internal {
	using DevExpress.Mvvm;

	public interface ISchedulerComponent {
		ISchedulerComponentOwner Owner { get; }
		bool IsAttached { get; }
		void Attach(ISchedulerComponentOwner scheduler);
		void Detach();
	}
}
