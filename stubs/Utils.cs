// Stand-in for an outside library (the Utils namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
namespace DevExpress.Utils {
	/// <summary>
	/// How a colour is stored in a data field.
	/// </summary>
	public enum DXColorSavingType {
		Default,
		ColorInstance,
		ColorString,
		ArgbColor,
		OleColor
	}
}
