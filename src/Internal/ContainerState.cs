/*
 * Four states a container can report; Actual is the default value.
 */
namespace DevExpress.Xpf.Scheduling.Internal {
	public enum ContainerState {
		Actual,
		Dirty,
		LayoutContextProcessed,
		Empty
	}
}
