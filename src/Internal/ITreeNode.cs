/*
 * The base tree node: a read-only source object and a settable index.
 */
namespace DevExpress.Xpf.Scheduling.Internal {
	public interface ITreeNode {
		object SourceObject { get; }
		int Index { get; set; }
	}
}
