using System;
using System.Windows;
using DevExpress.Xpf.Scheduling;

namespace SchedulerExample {
	/// <summary>
	/// Shows a scheduler in a window.
	/// </summary>
	static class Program {
		[STAThread]
		static void Main() {
			var scheduler = new SchedulerControl();
			var window = new Window {
				Title = "Scheduler example",
				Width = 1000,
				Height = 700,
				Content = scheduler
			};
			new Application().Run(window);
		}
	}
}
