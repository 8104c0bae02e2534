/*
 * Reports whether the left or right button is pressed for given mouse arguments.
 */
namespace DevExpress.Xpf.Scheduling.Internal
{
	using System.Windows.Input;

	internal interface IMouseButtonStateService
	{
		bool IsLeftButtonPressed(MouseEventArgs args);
		bool IsRightButtonPressed(MouseEventArgs args);
	}
}
