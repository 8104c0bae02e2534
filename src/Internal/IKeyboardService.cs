/*
 * A single query reporting whether a given keyboard key is down.
 */
namespace DevExpress.Xpf.Scheduling.Internal
{
	using System.Windows.Input;

	internal interface IKeyboardService
	{
		bool IsKeyDown(Key key);
	}
}
