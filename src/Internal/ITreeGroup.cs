/*
 * A tree group node with a settable Id and ParentId, each raising its own change event, plus a
 * list of child nodes whose collection changes are announced by a separate event.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace DevExpress.Xpf.Scheduling.Internal {
	using DevExpress.Xpf.Core;

	public interface ITreeGroup : ITreeNode {
		object Id { get; set; }
		object ParentId { get; set; }
		IList<ITreeNode> Nodes { get; }
		event ValueChangedEventHandler<object> IdChanged;
		event ValueChangedEventHandler<object> ParentIdChanged;
		event NotifyCollectionChangedEventHandler NodesCollectionChanged;
	}
}
