/*
 * A scroll panel that also exposes one inner panel and a sequence of panels.
 */
namespace DevExpress.Xpf.Scheduling.Panels {
	using System.Collections.Generic;

	public interface IScrollPanelAggregator : IScrollPanel {
		IScrollPanel ScrollPanel { get; }
		IEnumerable<IScrollPanel> ScrollPanels { get; }
	}
}
