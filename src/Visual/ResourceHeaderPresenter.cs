/*
 * Shows a resource's caption, mirrors it into the tooltip and follows later caption changes. It
 * subscribes to the resource held by the current data context and detaches when the context
 * changes.
 */
using System.ComponentModel;
using System.Windows;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Scheduling.VisualData;

namespace DevExpress.Xpf.Scheduling.Visual {
	public class ResourceHeaderPresenter : FastTextBlock {
		static ResourceHeaderPresenter() {
			DependencyPropertyRegistrator<ResourceHeaderPresenter>.New()
				.OverrideMetadata(TrimmingModeProperty, TrimmingMode.Opacity);
		}
		public ResourceHeaderPresenter() {
			DataContextChanged += OnDataContextChanged;
		}
		protected override void OnTextChanged() {
			base.OnTextChanged();
			ToolTip = Text;
		}
		/// <summary>
		/// The old resource is unsubscribed so a replaced context stops updating this element. The
		/// shared empty resource is never subscribed to, although its caption is still shown.
		/// </summary>
		void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
			ResourceHeaderViewModel oldData = e.OldValue as ResourceHeaderViewModel;
			ResourceHeaderViewModel newData = e.NewValue as ResourceHeaderViewModel;
			if(oldData != null)
				oldData.Resource.PropertyChanged -= OnResourcePropertyChanged;
			if(newData != null) {
				Text = newData.Resource.Caption;
				if(newData.Resource != ResourceItemEmpty.Resource)
					newData.Resource.PropertyChanged += OnResourcePropertyChanged;
			}
		}
		/// <summary>
		/// Only a Caption change is handled, and the caption is read back through the current
		/// DataContext.
		/// </summary>
		void OnResourcePropertyChanged(object sender, PropertyChangedEventArgs e) {
			if(e.PropertyName == "Caption")
				Text = ((ResourceHeaderViewModel)DataContext).Resource.Caption;
		}
	}
}
