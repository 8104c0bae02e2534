using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Scheduling;

namespace SchedulerExample {
	/// <summary>
	/// An appointment as the application keeps it.
	/// </summary>
	public class Meeting {
		public int Id { get; set; }
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public string Subject { get; set; }
		public string Room { get; set; }
	}
	/// <summary>
	/// A room that meetings take place in, on a floor.
	/// </summary>
	public class Room {
		public string Id { get; set; }
		public string Name { get; set; }
		public string Floor { get; set; }
	}
	/// <summary>
	/// Shows a scheduler bound to a few meetings in rooms in a window, with its views to choose
	/// from and the rooms in a tree by floor.
	/// </summary>
	static class Program {
		[STAThread]
		static void Main() {
			DateTime today = DateTime.Today;
			var meetings = new ObservableCollection<Meeting> {
				new Meeting { Id = 1, Start = today.AddHours(9), End = today.AddHours(10), Subject = "Stand-up", Room = "Blue" },
				new Meeting { Id = 2, Start = today.AddHours(11), End = today.AddHours(12.5), Subject = "Design review", Room = "Red" },
				new Meeting { Id = 3, Start = today.AddDays(1).AddHours(14), End = today.AddDays(1).AddHours(15), Subject = "Planning", Room = "Blue" }
			};
			var rooms = new ObservableCollection<Room> {
				new Room { Id = "Blue", Name = "Blue room", Floor = "First floor" },
				new Room { Id = "Red", Name = "Red room", Floor = "Second floor" }
			};
			var scheduler = new SchedulerControl {
				DataSource = new DataSource {
					AppointmentsSource = meetings,
					AppointmentMappings = new AppointmentMappings { Id = "Id", Start = "Start", End = "End", Subject = "Subject", Location = "Room", ResourceId = "Room" },
					ResourcesSource = rooms,
					ResourceMappings = new ResourceMappings { Id = "Id", Caption = "Name", Group = "Floor" }
				}
			};
			scheduler.Views.Add(new DayView());
			scheduler.Views.Add(new WorkWeekView());
			scheduler.Views.Add(new WeekView());
			scheduler.Views.Add(new MonthView());
			scheduler.Views.Add(new TimelineView());
			scheduler.Views.Add(new DevExpress.Xpf.Scheduling.ListView());
			scheduler.Views.Add(new AgendaView());
			// The active view follows the choice in the combo box, and the other way round.
			var viewChooser = new ComboBox { ItemsSource = scheduler.Views.Select(x => x.Type).ToList() };
			viewChooser.SetBinding(ComboBox.SelectedIndexProperty, new Binding(nameof(SchedulerControl.ActiveViewIndex)) { Source = scheduler, Mode = BindingMode.TwoWay });
			var resourceTree = new ResourceTreeControl { Scheduler = scheduler, Width = 200 };
			var layout = new DockPanel();
			DockPanel.SetDock(viewChooser, Dock.Top);
			DockPanel.SetDock(resourceTree, Dock.Left);
			layout.Children.Add(viewChooser);
			layout.Children.Add(resourceTree);
			layout.Children.Add(scheduler);
			var window = new Window {
				Title = "Scheduler example",
				Width = 1000,
				Height = 700,
				Content = layout
			};
			new Application().Run(window);
		}
	}
}
