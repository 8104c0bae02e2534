/*
 * Turns a view part and an optional colour into a brush. Each getter picks its part's BrushId and
 * takes the colour from a resource, or for labels from a label. It then calls GetBrush, which asks
 * BrushProviderHelper for that part's default brush and transform and then for the final brush.
 * The settings live in public properties, one Default and one Resource property per part, and
 * CreateDefault fills most of them. The getters only read these settings and change no state.
 */
using System.Windows;
using System.Windows.Media;
using DevExpress.Mvvm.UI.Native;

namespace DevExpress.Xpf.Scheduling.Common {
	/// <summary>
	/// Gives the brushes of a view's parts. Each part has a default brush and a transform that
	/// makes its brush from a colour: a resource's colour for the parts of a resource, a label's
	/// for an appointment's label. Without a colour or a transform the default brush is used.
	/// </summary>
	public class BrushProviderBase : IBrushProvider {
		/// <summary>
		/// The twenty-four ids match the twenty-four Default and Resource property pairs one for
		/// one by suffix, for example HeaderBackground with DefaultHeaderBackground and
		/// ResourceHeaderBackground. Adding a part therefore means adding an id, both properties
		/// and a getter together.
		/// </summary>
		public enum BrushId {
			HeaderForeground,
			HeaderBackground,
			HeaderBorderBrush,
			HeaderTodayForeground,
			HeaderTodayBackground,
			HeaderTodayBorderBrush,
			NavigationButtonNormalForeground,
			NavigationButtonNormalBackground,
			NavigationButtonNormalBorderBrush,
			NavigationButtonHoverForeground,
			NavigationButtonHoverBackground,
			NavigationButtonHoverBorderBrush,
			NavigationButtonPressedForeground,
			NavigationButtonPressedBackground,
			NavigationButtonPressedBorderBrush,
			NavigationButtonDisabledBackground,
			NavigationButtonDisabledBorderBrush,
			LightCellBackground,
			LightCellLightBorderBrush,
			LightCellDarkBorderBrush,
			DarkCellBackground,
			DarkCellLightBorderBrush,
			DarkCellDarkBorderBrush,
			LabelBrush
		}
		/// <summary>
		/// Each Default property is the brush used when no colour applies, and the matching
		/// Resource property is the transform applied to a colour. Both start as null until
		/// CreateDefault or a caller sets them.
		/// </summary>
		public Brush DefaultHeaderForeground { get; set; }
		public IBrushTransform ResourceHeaderForeground { get; set; }
		public Brush DefaultHeaderBackground { get; set; }
		public IBrushTransform ResourceHeaderBackground { get; set; }
		public Brush DefaultHeaderBorderBrush { get; set; }
		public IBrushTransform ResourceHeaderBorderBrush { get; set; }
		public Brush DefaultHeaderTodayForeground { get; set; }
		public IBrushTransform ResourceHeaderTodayForeground { get; set; }
		public Brush DefaultHeaderTodayBackground { get; set; }
		public IBrushTransform ResourceHeaderTodayBackground { get; set; }
		public Brush DefaultHeaderTodayBorderBrush { get; set; }
		public IBrushTransform ResourceHeaderTodayBorderBrush { get; set; }
		public Brush DefaultNavigationButtonNormalForeground { get; set; }
		public IBrushTransform ResourceNavigationButtonNormalForeground { get; set; }
		public Brush DefaultNavigationButtonNormalBackground { get; set; }
		public IBrushTransform ResourceNavigationButtonNormalBackground { get; set; }
		public Brush DefaultNavigationButtonNormalBorderBrush { get; set; }
		public IBrushTransform ResourceNavigationButtonNormalBorderBrush { get; set; }
		public Brush DefaultNavigationButtonHoverForeground { get; set; }
		public IBrushTransform ResourceNavigationButtonHoverForeground { get; set; }
		public Brush DefaultNavigationButtonHoverBackground { get; set; }
		public IBrushTransform ResourceNavigationButtonHoverBackground { get; set; }
		public Brush DefaultNavigationButtonHoverBorderBrush { get; set; }
		public IBrushTransform ResourceNavigationButtonHoverBorderBrush { get; set; }
		public Brush DefaultNavigationButtonPressedForeground { get; set; }
		public IBrushTransform ResourceNavigationButtonPressedForeground { get; set; }
		public Brush DefaultNavigationButtonPressedBackground { get; set; }
		public IBrushTransform ResourceNavigationButtonPressedBackground { get; set; }
		public Brush DefaultNavigationButtonPressedBorderBrush { get; set; }
		public IBrushTransform ResourceNavigationButtonPressedBorderBrush { get; set; }
		public Brush DefaultNavigationButtonDisabledBackground { get; set; }
		public IBrushTransform ResourceNavigationButtonDisabledBackground { get; set; }
		public Brush DefaultNavigationButtonDisabledBorderBrush { get; set; }
		public IBrushTransform ResourceNavigationButtonDisabledBorderBrush { get; set; }
		public Brush DefaultLightCellBackground { get; set; }
		public IBrushTransform ResourceLightCellBackground { get; set; }
		public Brush DefaultLightCellLightBorderBrush { get; set; }
		public IBrushTransform ResourceLightCellLightBorderBrush { get; set; }
		public Brush DefaultLightCellDarkBorderBrush { get; set; }
		public IBrushTransform ResourceLightCellDarkBorderBrush { get; set; }
		public Brush DefaultDarkCellBackground { get; set; }
		public IBrushTransform ResourceDarkCellBackground { get; set; }
		public Brush DefaultDarkCellLightBorderBrush { get; set; }
		public IBrushTransform ResourceDarkCellLightBorderBrush { get; set; }
		public Brush DefaultDarkCellDarkBorderBrush { get; set; }
		public IBrushTransform ResourceDarkCellDarkBorderBrush { get; set; }
		public Brush DefaultLabelBrush { get; set; }
		public IBrushTransform ResourceLabelBrush { get; set; }
		/// <summary>
		/// The provider that a scheduler draws with: plain greys for the cells (white in work
		/// time), their borders and the headers; the parts of a resource take its colour, lighter
		/// for work-time cells and darker for borders.
		/// </summary>
		internal static BrushProviderBase CreateDefault() {
			// Leaves several properties unset: the transforms for the header foreground and today
			// foreground, so header text stays black for every resource. It also sets no brushes
			// at all for the navigation buttons or the label, so those parts rely on values a
			// caller assigns later.
			return new BrushProviderBase() {
				DefaultHeaderForeground = Brushes.Black,
				DefaultHeaderBackground = Gray(0xF0),
				ResourceHeaderBackground = new IdentityBrushTransform(),
				DefaultHeaderBorderBrush = Gray(0xB0),
				ResourceHeaderBorderBrush = new MultiplyBrushTransform() { Factor = 0.7f },
				DefaultHeaderTodayForeground = Brushes.Black,
				DefaultHeaderTodayBackground = BrushesCache.GetBrush(Color.FromRgb(0xFF, 0xE8, 0xA8)),
				ResourceHeaderTodayBackground = new MultiplyBrushTransform() { Factor = 0.85f },
				DefaultHeaderTodayBorderBrush = Gray(0xB0),
				ResourceHeaderTodayBorderBrush = new MultiplyBrushTransform() { Factor = 0.7f },
				DefaultLightCellBackground = Brushes.White,
				ResourceLightCellBackground = new BrightnessBrushTransform() { Brightness = 0.6 },
				DefaultLightCellLightBorderBrush = Gray(0xEB),
				ResourceLightCellLightBorderBrush = new BrightnessBrushTransform() { Brightness = 0.3 },
				DefaultLightCellDarkBorderBrush = Gray(0xD0),
				ResourceLightCellDarkBorderBrush = new MultiplyBrushTransform() { Factor = 0.85f },
				DefaultDarkCellBackground = Gray(0xF4),
				ResourceDarkCellBackground = new IdentityBrushTransform(),
				DefaultDarkCellLightBorderBrush = Gray(0xE0),
				ResourceDarkCellLightBorderBrush = new MultiplyBrushTransform() { Factor = 0.92f },
				DefaultDarkCellDarkBorderBrush = Gray(0xC8),
				ResourceDarkCellDarkBorderBrush = new MultiplyBrushTransform() { Factor = 0.8f }
			};
		}
		/// <summary>
		/// Builds a neutral grey by putting the same byte into red, green and blue, so Gray(0xF0)
		/// gives #F0F0F0 and Gray(0xB0) a darker #B0B0B0.
		/// </summary>
		static Brush Gray(byte value) {
			return BrushesCache.GetBrush(Color.FromRgb(value, value, value));
		}
		/// <summary>
		/// A missing resource and the shared ResourceItemEmpty.Resource both give no colour, so
		/// cells and headers outside any real resource fall back to the default brushes rather than
		/// the empty resource's colour.
		/// </summary>
		static Color? GetColor(ResourceItem resource) {
			return resource == null || resource == ResourceItemEmpty.Resource ? (Color?)null : resource.Color;
		}
		/// <summary>
		/// Works in two steps through the helper: first it fetches the default brush and transform
		/// that belong to this id, then it combines them with the colour. Every getter funnels
		/// through here, so a change to the fallback rules is made in one place.
		/// </summary>
		Brush GetBrush(BrushId id, Color? color) {
			Brush defaultBrush;
			IBrushTransform transform;
			BrushProviderHelper.GetBrushes(this, id, out defaultBrush, out transform);
			return BrushProviderHelper.GetBrush(defaultBrush, transform, color);
		}
		/// <summary>
		/// The six header getters differ only in their id; each takes its colour from the resource,
		/// so a header of a coloured resource can be tinted by its Resource transform.
		/// </summary>
		public Brush GetHeaderForeground(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.HeaderForeground, GetColor(resource));
		}
		public Brush GetHeaderBackground(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.HeaderBackground, GetColor(resource));
		}
		public Brush GetHeaderBorderBrush(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.HeaderBorderBrush, GetColor(resource));
		}
		public Brush GetHeaderTodayForeground(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.HeaderTodayForeground, GetColor(resource));
		}
		public Brush GetHeaderTodayBackground(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.HeaderTodayBackground, GetColor(resource));
		}
		public Brush GetHeaderTodayBorderBrush(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.HeaderTodayBorderBrush, GetColor(resource));
		}
		/// <summary>
		/// The eleven navigation button getters follow the same path, but CreateDefault sets
		/// neither brush for these parts, so with that provider their result rests entirely on
		/// values assigned afterwards.
		/// </summary>
		public Brush GetNavigationButtonNormalForeground(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.NavigationButtonNormalForeground, GetColor(resource));
		}
		public Brush GetNavigationButtonNormalBackground(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.NavigationButtonNormalBackground, GetColor(resource));
		}
		public Brush GetNavigationButtonNormalBorderBrush(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.NavigationButtonNormalBorderBrush, GetColor(resource));
		}
		public Brush GetNavigationButtonHoverForeground(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.NavigationButtonHoverForeground, GetColor(resource));
		}
		public Brush GetNavigationButtonHoverBackground(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.NavigationButtonHoverBackground, GetColor(resource));
		}
		public Brush GetNavigationButtonHoverBorderBrush(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.NavigationButtonHoverBorderBrush, GetColor(resource));
		}
		public Brush GetNavigationButtonPressedForeground(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.NavigationButtonPressedForeground, GetColor(resource));
		}
		public Brush GetNavigationButtonPressedBackground(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.NavigationButtonPressedBackground, GetColor(resource));
		}
		public Brush GetNavigationButtonPressedBorderBrush(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.NavigationButtonPressedBorderBrush, GetColor(resource));
		}
		public Brush GetNavigationButtonDisabledBackground(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.NavigationButtonDisabledBackground, GetColor(resource));
		}
		public Brush GetNavigationButtonDisabledBorderBrush(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.NavigationButtonDisabledBorderBrush, GetColor(resource));
		}
		/// <summary>
		/// Light cells are the work-time cells, which the default provider paints white without a
		/// resource; with one, their background and borders come from the resource colour through
		/// brightness and multiply transforms.
		/// </summary>
		public Brush GetLightCellBackground(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.LightCellBackground, GetColor(resource));
		}
		public Brush GetLightCellLightBorderBrush(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.LightCellLightBorderBrush, GetColor(resource));
		}
		public Brush GetLightCellDarkBorderBrush(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.LightCellDarkBorderBrush, GetColor(resource));
		}
		/// <summary>
		/// Dark cells use the same path; under CreateDefault their background takes the resource
		/// colour through an identity transform while their borders are scaled by factors of 0.92
		/// and 0.8.
		/// </summary>
		public Brush GetDarkCellBackground(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.DarkCellBackground, GetColor(resource));
		}
		public Brush GetDarkCellLightBorderBrush(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.DarkCellLightBorderBrush, GetColor(resource));
		}
		public Brush GetDarkCellDarkBorderBrush(ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.DarkCellDarkBorderBrush, GetColor(resource));
		}
		/// <summary>
		/// The colour comes from the label alone; a null label yields no colour, so the part falls
		/// back to DefaultLabelBrush whatever the appointment or resource.
		/// </summary>
		public Brush GetLabelBrush(AppointmentItem item, AppointmentLabelItem label, ResourceItem resource, DependencyObject container) {
			return GetBrush(BrushId.LabelBrush, label == null ? (Color?)null : label.Color);
		}
	}
}
