/*
 * Groups string constants by view model, one nested class each, so code that reacts to property
 * changes can compare against a shared name instead of a literal. Each value equals the name of
 * its constant.
 */
namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The names of the view models' properties that the controls bind to.
	/// </summary>
	static class SR {
		public static class AppointmentViewModel {
			public const string Appointment = "Appointment";
			public const string Label = "Label";
			public const string VisibleInterval = "VisibleInterval";
		}
		public static class CellViewModel {
			public const string EditorViewModel = "EditorViewModel";
			public const string IsSelected = "IsSelected";
		}
		public static class DayCellContainerViewModel {
			public const string GoDownCommand = "GoDownCommand";
			public const string GoUpCommand = "GoUpCommand";
			public const string ShowDownMoreButton = "ShowDownMoreButton";
			public const string ShowUpMoreButton = "ShowUpMoreButton";
		}
		public static class IntervalResourceViewModel {
			public const string GoBackCommand = "GoBackCommand";
			public const string GoNextCommand = "GoNextCommand";
		}
	}
}
