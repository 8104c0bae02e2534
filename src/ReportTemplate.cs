namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The layout that a print preview prints the scheduler with.
	/// </summary>
	public class ReportTemplate {
	}
}
