/*
 * Base class for the scheduler's grid cells. It paints a background, a bottom line, a vertical
 * line and a selection overlay, and it hosts a popup in-place appointment editor. A
 * CellViewModelProvider calls SetupBindings, which pushes the view model's IsSelected and
 * EditorViewModel into the control. Derived classes choose only the brushes, through the abstract
 * GetBrushes, which the internal GetBrushes calls once both a brush provider and a view model
 * exist. The editor popup is created the first time the editor view model becomes active and is
 * dismantled completely when it closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Visual {
	public abstract class CellControl : ChromePresenterBase {
		/// <summary>
		/// A shared empty template, assigned below as the default ContentTemplate.
		/// </summary>
		static readonly DataTemplate EmptyDataTemplate = new DataTemplate();
		public static readonly DependencyProperty BackgroundProperty;
		public static readonly DependencyProperty SelectedBackgroundProperty;
		public static readonly DependencyProperty LeftBorderThicknessProperty;
		public static readonly DependencyProperty BottomBorderThicknessProperty;
		public static readonly DependencyProperty IsSelectedProperty;
		static readonly DependencyPropertyKey IsSelectedPropertyKey;

		static CellControl() {
			DependencyPropertyRegistrator<CellControl>
				.New()
				.OverrideMetadata(ClipToBoundsProperty, true)
				.OverrideMetadata(FocusableProperty, true)
				.OverrideMetadata(FocusVisualStyleProperty, null)
				.OverrideMetadata(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor)
				.OverrideMetadata(RenderOptions.EdgeModeProperty, EdgeMode.Aliased)
				.OverrideMetadata(ContentPresenter.ContentTemplateProperty, EmptyDataTemplate)
				.OverrideMetadata(HitTestBehavior.HitTestTypeProperty, SchedulerHitTestType.Cell)
				.Register(c => c.Background, out BackgroundProperty, default(Brush), FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(c => c.SelectedBackground, out SelectedBackgroundProperty, default(Brush), FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(x => x.LeftBorderThickness, out LeftBorderThicknessProperty, 1.0, FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(x => x.BottomBorderThickness, out BottomBorderThicknessProperty, 1.0, FrameworkPropertyMetadataOptions.AffectsRender)
				.RegisterReadOnly(x => x.IsSelected, out IsSelectedPropertyKey, out IsSelectedProperty, false,
					(x, oldValue, newValue) => {
						var scheduler = SchedulerControl.GetScheduler(x);
						// When a cell becomes selected while keyboard focus is inside the
						// scheduler but not inside this cell, the cell takes focus, so keyboard
						// focus follows the selection.
						if(newValue && scheduler != null && scheduler.IsKeyboardFocusWithin && !x.IsKeyboardFocusWithin)
							x.Focus();
					},
					FrameworkPropertyMetadataOptions.AffectsRender);
		}

		CellViewModelProvider<CellControl> vmProvider;
		AppointmentInplaceEditorViewModel editorViewModel;
		/// <summary>
		/// These hold the last thicknesses and brushes used to build hPen and vPen; UpdatePens
		/// compares against them so it can reuse the pens between renders.
		/// </summary>
		double hBorderThickness;
		double vBorderThickness;
		Brush hBorderBrush;
		Brush vBorderBrush;
		Pen hPen;
		Pen vPen;


		protected CellControl() {
			vmProvider = new CellViewModelProvider<CellControl>(this, SetupBindings);
		}

		public Brush Background {
			get { return (Brush)GetValue(BackgroundProperty); }
			set { SetValue(BackgroundProperty, value); }
		}
		public Brush SelectedBackground {
			get { return (Brush)GetValue(SelectedBackgroundProperty); }
			set { SetValue(SelectedBackgroundProperty, value); }
		}
		public double LeftBorderThickness {
			get { return (double)GetValue(LeftBorderThicknessProperty); }
			set { SetValue(LeftBorderThicknessProperty, value); }
		}
		public double BottomBorderThickness {
			get { return (double)GetValue(BottomBorderThicknessProperty); }
			set { SetValue(BottomBorderThicknessProperty, value); }
		}
		public bool IsSelected {
			get { return (bool)GetValue(IsSelectedProperty); }
			private set { SetValue(IsSelectedPropertyKey, value); }
		}


		Popup EditorPopup { get; set; }
		CellInplaceEditorControl Editor { get; set; }

		protected internal AppointmentInplaceEditorViewModel EditorViewModel {
			get {
				return editorViewModel;
			}
			internal set {
				// Setting the same instance does nothing; otherwise the change handler moves the
				// IsActiveChanged subscription and resyncs the popup.
				if(editorViewModel == value)
					return;
				var oldValue = editorViewModel;
				editorViewModel = value;
				OnEditorViewModelChanged(oldValue, value);
			}
		}
		protected internal CellViewModel ViewModel { get { return vmProvider.CellViewModel; } }

		protected virtual void SetupBindings(IDataBinder<CellControl> binder) {
			binder
				 .BindOneWay(null, SR.CellViewModel.IsSelected, (x, v) => {
					 x.IsSelected = (bool)v;
				 }, false)
				 .BindOneWay(null, SR.CellViewModel.EditorViewModel, (x, v) => {
					 x.EditorViewModel = (AppointmentInplaceEditorViewModel)v;
				 }, null);
			// Repaints because the brushes and the selection can differ for the newly bound view
			// model.
			InvalidateVisual();
		}
		private void OnEditorViewModelChanged(AppointmentInplaceEditorViewModel oldValue, AppointmentInplaceEditorViewModel newValue) {
			if(oldValue != null)
				oldValue.IsActiveChanged -= OnEditorViewModelIsActiveChanged;
			if(newValue != null)
				newValue.IsActiveChanged += OnEditorViewModelIsActiveChanged;
			// A null view model counts as inactive, which closes any open popup.
			SetIsActive((newValue != null) ? newValue.IsActive : false);
		}
		void OnEditorViewModelIsActiveChanged(object sender, ValueChangedEventArgs<bool> e) {
			SetIsActive(e.NewValue);
		}
		private void SetIsActive(bool value) {
			// Cells that are not hit-test visible neither open nor close the editor.
			if(!IsHitTestVisible)
				return;
			// Opening also requires the cell to be visible; when the editor is inactive or the
			// cell is hidden, an existing popup is closed.
			if(value && IsVisible) {
				if(EditorPopup == null)
					CreateInplaceEditorPopup();
				// Width and minimum height are refreshed on every open, so the editor covers at
				// least the cell's current size.
				EditorPopup.Width = ActualWidth;
				EditorPopup.MinHeight = ActualHeight;
				Editor.Content = EditorViewModel;
				EditorPopup.IsOpen = true;
			} else {
				if(EditorPopup != null)
					EditorPopup.IsOpen = false;
			}
		}
		void CreateInplaceEditorPopup() {
			Editor = new CellInplaceEditorControl();
			EditorPopup = new Popup();
			EditorPopup.Child = Editor;
			// Because StaysOpen is false, a click outside closes the popup, which raises Closed.
			EditorPopup.StaysOpen = false;
			// Top placement puts the popup's bottom at the top of PlacementRectangle. That
			// rectangle is a zero-height strip on the cell's bottom edge, sized when the popup is
			// created, so the editor sits over the cell and extends upward when taller.
			EditorPopup.Placement = PlacementMode.Top;
			EditorPopup.PlacementTarget = this;
			EditorPopup.PlacementRectangle = new Rect(new Point(0, ActualHeight), new Size(ActualWidth, 0));
			EditorPopup.Closed += OnEditorPopupClosed;
		}
		/// <summary>
		/// Releases the editor, its content and the popup's links, so the next activation builds a
		/// fresh popup through CreateInplaceEditorPopup.
		/// </summary>
		void OnEditorPopupClosed(object sender, EventArgs e) {
			Editor.Content = null;
			Editor = null;
			EditorPopup.Child = null;
			EditorPopup.PlacementTarget = null;
			EditorPopup.Closed -= OnEditorPopupClosed;
			EditorPopup = null;
		}

		/// <summary>
		/// Rebuilds a pen only when its brush reference changes or its DPI-corrected thickness
		/// moves by more than 0.01. A null brush or a thickness of 0.1 or less yields no pen, and
		/// that line is then skipped. For example, BottomBorderThickness 1 with a correction of 1
		/// gives a 1-unit pen, which is reused on later renders until the brush or the thickness
		/// changes.
		/// </summary>
		void UpdatePens(Brush hBorderBrush, Brush vBorderBrush) {
			var hThickness = BottomBorderThickness * ScreenHelper.DpiThicknessCorrection;
			if(this.hBorderBrush != hBorderBrush || Math.Abs(hBorderThickness - hThickness) > 0.01)
				hPen = hBorderBrush != null && hThickness > 0.1 ? new Pen(hBorderBrush, hThickness) : null;
			hBorderThickness = hThickness;
			this.hBorderBrush = hBorderBrush;

			var vThickness = LeftBorderThickness * ScreenHelper.DpiThicknessCorrection;
			if(this.vBorderBrush != vBorderBrush || Math.Abs(vBorderThickness - vThickness) > 0.01)
				vPen = vBorderBrush != null && vThickness > 0.1 ? new Pen(vBorderBrush, vThickness) : null;
			vBorderThickness = vThickness;
			this.vBorderBrush = vBorderBrush;
		}

		protected override void OnRender(DrawingContext drawingContext) {
			base.OnRender(drawingContext);
			Brush bgBrush;
			Brush bottomBorderBrush;
			Brush leftBorderBrush;
			GetBrushes(out bgBrush, out leftBorderBrush, out bottomBorderBrush);
			// The provider's background is drawn first, and a non-null Background property is
			// layered over it.
			drawingContext.DrawRectangle(bgBrush, null, new Rect(new Point(0, 0), RenderSize));
			if(Background != null)
				drawingContext.DrawRectangle(Background, null, new Rect(new Point(0, 0), RenderSize));
			// The bottom brush goes to the horizontal pen and the left brush to the vertical pen.
			UpdatePens(bottomBorderBrush, leftBorderBrush);
			if(hPen != null) {
				// Offsetting by half the thickness keeps the centered stroke inside the cell; with
				// height 40 and thickness 1, the line sits at 39.5 and covers 39 to 40.
				var y = RenderSize.Height - hBorderThickness / 2.0;
				drawingContext.DrawLine(hPen, new Point(0, y), new Point(RenderSize.Width, y));
			}
			if(vPen != null) {
				// The vertical line runs along the right edge, offset in the same way.
				var x = RenderSize.Width - vBorderThickness / 2.0;
				drawingContext.DrawLine(vPen, new Point(x, 0), new Point(x, RenderSize.Height));
			}
			// The selection overlay is drawn last, over the background and the borders.
			if(IsSelected)
				drawingContext.DrawRectangle(SelectedBackground, null, new Rect(new Point(), RenderSize));
		}
		protected abstract void GetBrushes(IBrushProvider brushProvider, ResourceItem resource,
			out Brush background, out Brush leftBorderBrush, out Brush bottomBorderBrush);
		internal void GetBrushes(out Brush background, out Brush leftBorderBrush, out Brush bottomBorderBrush) {
			var brushProvider = SchedulerControl.GetScheduler(this)?.ActualBrushProvider;
			// Without a view model or a scheduler brush provider, all brushes are null, so
			// OnRender draws no background and UpdatePens builds no pens.
			if(ViewModel == null || brushProvider == null) {
				background = null;
				leftBorderBrush = null;
				bottomBorderBrush = null;
				return;
			}
			GetBrushes(brushProvider, ViewModel.Resource, out background, out leftBorderBrush, out bottomBorderBrush);
		}
	}
}
