/*
 * Two templated controls that only hold what their templates bind to: commands for the buttons
 * and, for the up and down buttons, their visibility. Neither runs its commands itself.
 * NavigationControl gives derived types Update, which takes both commands from a row's view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Scheduling.VisualData;

namespace DevExpress.Xpf.Scheduling.Visual {
	/// <summary>
	/// The buttons of a cell container that scroll to the appointments hidden above or below it.
	/// </summary>
	public class MoreButtonsControl : Control {
		public static readonly DependencyProperty GoUpCommandProperty;
		public static readonly DependencyProperty GoDownCommandProperty;
		public static readonly DependencyProperty UpButtonVisibilityProperty;
		public static readonly DependencyProperty DownButtonVisibilityProperty;
		/// <summary>
		/// Both buttons start collapsed and both commands start null until they are set.
		/// </summary>
		static MoreButtonsControl() {
			DependencyPropertyRegistrator<MoreButtonsControl>.New()
				.OverrideDefaultStyleKey()
				.Register(x => x.GoUpCommand, out GoUpCommandProperty, default(ICommand))
				.Register(x => x.GoDownCommand, out GoDownCommandProperty, default(ICommand))
				.Register(x => x.UpButtonVisibility, out UpButtonVisibilityProperty, Visibility.Collapsed)
				.Register(x => x.DownButtonVisibility, out DownButtonVisibilityProperty, Visibility.Collapsed);
		}
		public ICommand GoUpCommand { get { return (ICommand)GetValue(GoUpCommandProperty); } set { SetValue(GoUpCommandProperty, value); } }
		public ICommand GoDownCommand { get { return (ICommand)GetValue(GoDownCommandProperty); } set { SetValue(GoDownCommandProperty, value); } }
		public Visibility UpButtonVisibility { get { return (Visibility)GetValue(UpButtonVisibilityProperty); } set { SetValue(UpButtonVisibilityProperty, value); } }
		public Visibility DownButtonVisibility { get { return (Visibility)GetValue(DownButtonVisibilityProperty); } set { SetValue(DownButtonVisibilityProperty, value); } }
	}
	/// <summary>
	/// The buttons that move a row to the appointments before and after the visible interval.
	/// </summary>
	public class NavigationControl : Control {
		public static readonly DependencyProperty GoBackCommandProperty;
		public static readonly DependencyProperty GoNextCommandProperty;
		/// <summary>
		/// The default style is looked up by this type.
		/// </summary>
		static NavigationControl() {
			DependencyPropertyRegistrator<NavigationControl>.New()
				.OverrideDefaultStyleKey()
				.Register(x => x.GoBackCommand, out GoBackCommandProperty, default(ICommand))
				.Register(x => x.GoNextCommand, out GoNextCommandProperty, default(ICommand));
		}
		public ICommand GoBackCommand { get { return (ICommand)GetValue(GoBackCommandProperty); } set { SetValue(GoBackCommandProperty, value); } }
		public ICommand GoNextCommand { get { return (ICommand)GetValue(GoNextCommandProperty); } set { SetValue(GoNextCommandProperty, value); } }
		/// <summary>
		/// Takes the commands of the row; none without one.
		/// </summary>
		protected void Update(IntervalResourceViewModel viewModel) {
			// A null view model clears both commands, so buttons bound to them have nothing to
			// run; a new view model replaces both at once.
			GoBackCommand = viewModel == null ? null : viewModel.GoBackCommand;
			GoNextCommand = viewModel == null ? null : viewModel.GoNextCommand;
		}
	}
}
