/*
 * Two ways a scroll change can be applied; Offset is the default value.
 */
namespace DevExpress.Xpf.Scheduling.Input
{
	internal enum OfficeScrollChangeMode
	{
		Offset,
		Line
	}
}
