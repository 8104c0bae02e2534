/*
 * A tree leaf node linked to a group by a settable GroupId with its own change event.
 */
namespace DevExpress.Xpf.Scheduling.Internal {
	using DevExpress.Xpf.Core;

	public interface ITreeItem : ITreeNode {
		object GroupId { get; set; }
		event ValueChangedEventHandler<object> GroupIdChanged;
	}
}
