/*
 * Builds brushes from colors through small composable transforms, with XAML markup extensions that
 * create them and a helper that picks the default brush and transform for a scheduler brush id.
 * Color-based transforms derive from BrushTransformBase, which applies one per-color function
 * either to a single color or to every color inside a cloned solid or gradient brush.
 * GroupBrushTransform chains child transforms: the first child turns the input into a brush and
 * each later child transforms the brush the previous one returned. BrushProviderHelper.GetBrushes
 * looks up a default brush and transform pair by id, and GetBrush uses the transform only when
 * both a color and a transform are present.
 */
using DevExpress.Mvvm.UI.Native;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;

namespace DevExpress.Xpf.Scheduling.Common {
    /// <summary>
    /// Base for transforms that only rewrite colors; subclasses supply the per-color function and
    /// this class applies it to colors and to solid or gradient brushes.
    /// </summary>
    public abstract class BrushTransformBase : IBrushTransform {
        /// <summary>
        /// Receives Color by value, so a subclass can change its channels and return it without
        /// touching the caller's copy.
        /// </summary>
        protected abstract Color Transform(Color color);
        System.Windows.Media.SolidColorBrush Transform(SolidColorBrush brush) {
            // CloneCurrentValue gives a modifiable copy even when the source brush is frozen, so
            // the caller's brush is never changed and setting Color cannot fail on a frozen
            // instance.
            var result = brush.CloneCurrentValue();
            result.Color = Transform(result.Color);
            // The result is frozen so the returned brush is immutable and can be shared across
            // threads.
            result.Freeze();
            return result;
        }
        System.Windows.Media.GradientBrush Transform(GradientBrush brush) {
            var result = brush.CloneCurrentValue();
            // Each gradient stop of the clone is recolored in place; stop offsets and the brush
            // geometry are kept.
            foreach(var item in result.GradientStops) {
                item.Color = Transform(item.Color);
            }
            result.Freeze();
            return result;
        }
        /// <summary>
        /// A plain color is transformed first and only then turned into a brush through
        /// BrushesCache.
        /// </summary>
        Brush IBrushTransform.Transform(Color color) {
            return BrushesCache.GetBrush(Transform(color));
        }
        Brush IBrushTransform.Transform(Brush brush) {
            if(brush is SolidColorBrush) return Transform((SolidColorBrush)brush);
            if(brush is GradientBrush) return Transform((GradientBrush)brush);
            // Only SolidColorBrush and GradientBrush are supported; any other brush, such as an
            // image brush, throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Child elements written inside this element in XAML are added to Children, so a group can be
    /// declared as a list of nested transforms.
    /// </summary>
    [ContentProperty("Children")]
    public class GroupBrushTransform : IBrushTransform {
        /// <summary>
        /// Order matters: transforms run in list order, each working on the result of the one
        /// before.
        /// </summary>
        public List<IBrushTransform> Children { get; private set; }
        public GroupBrushTransform() {
            this.Children = new List<IBrushTransform>();
        }
        Brush IBrushTransform.Transform(Color color) {
            // With no children the color is turned into a brush unchanged.
            if(Children.Count == 0) return BrushesCache.GetBrush(color);
            // Only the first child sees the raw color; later children get a brush. If an earlier
            // child returns a brush that is neither solid nor gradient, a later BrushTransformBase
            // child throws NotSupportedException.
            var result = Children[0].Transform(color);
            result = Transform(Children.Skip(1), result);
            return result;
        }
        Brush IBrushTransform.Transform(Brush brush) {
            // With no children the input brush is returned as is, not cloned.
            if(Children.Count == 0) return brush;
            var result = Children[0].Transform(brush);
            result = Transform(Children.Skip(1), result);
            return result;
        }
        /// <summary>
        /// Folds the brush through the remaining transforms; for children A, B, C the result is
        /// C(B(A(input))).
        /// </summary>
        static Brush Transform(IEnumerable<IBrushTransform> transforms, Brush brush) {
            var result = brush;
            foreach(var item in transforms) {
                result = item.Transform(result);
            }
            return result;
        }
    }
    /// <summary>
    /// Keeps the color's RGB and, when OverrideA is set, replaces only its alpha.
    /// </summary>
    public class IdentityBrushTransform : BrushTransformBase {
        public byte? OverrideA { get; set; }
        protected override Color Transform(Color color) {
            if(OverrideA != null)
                color.A = OverrideA.Value;
            return color;
        }
    }
    /// <summary>
    /// Shifts lightness by Brightness through HLSColorTuner; positive values move it toward white,
    /// negative toward black, and values beyond plus or minus 1 act as plus or minus 1.
    /// </summary>
    public class BrightnessBrushTransform : BrushTransformBase {
        public byte? OverrideA { get; set; }
        public double Brightness { get; set; }
        protected override Color Transform(Color color) {
            // Hue, saturation and alpha factors are 0, so only lightness changes before the
            // optional alpha override.
            var result = HLSColorTuner.TuneHLS(color, 0, Brightness, 0, 0);
            if(OverrideA != null)
                result.A = OverrideA.Value;
            return result;
        }
    }
    /// <summary>
    /// Scales the color channels by Factor; the default of 1 leaves the color unchanged.
    /// </summary>
    public class MultiplyBrushTransform : BrushTransformBase {
        public byte? OverrideA { get; set; }
        public float Factor { get; set; }
        public MultiplyBrushTransform() {
            Factor = 1;
        }
        protected override Color Transform(Color color) {
            // WPF Color multiplication scales all four channels, alpha included, in scRGB space;
            // for example Factor 0.5 also halves alpha.
            var res = color * Factor;
            // Restores the original alpha after the multiplication, unless OverrideA supplies a
            // value.
            res.A = OverrideA ?? color.A;
            return res;
        }
    }
    /// <summary>
    /// Replaces the input with OverrideBrush when it is set; when it is null the input passes
    /// through, with a plain color turned into a brush.
    /// </summary>
    public class OverrideBrushTransform : IBrushTransform {
        public Brush OverrideBrush { get; set; }
        Brush IBrushTransform.Transform(Color color) {
            return OverrideBrush ?? BrushesCache.GetBrush(color);
        }
        Brush IBrushTransform.Transform(Brush brush) {
            // The same OverrideBrush instance is returned for every input, not a copy.
            return OverrideBrush ?? brush;
        }
    }
    /// <summary>
    /// XAML markup extension; each ProvideValue call creates a new IdentityBrushTransform carrying
    /// the extension's OverrideA.
    /// </summary>
    public class IdentityBrushTransformExtension : MarkupExtension {
        public byte? OverrideA { get; set; }
        public override object ProvideValue(IServiceProvider serviceProvider) {
            return new IdentityBrushTransform() {
                OverrideA = OverrideA
            };
        }
    }
    /// <summary>
    /// XAML markup extension that creates a BrightnessBrushTransform with the same Brightness and
    /// OverrideA.
    /// </summary>
    public class BrightnessBrushTransformExtension : MarkupExtension {
        public byte? OverrideA { get; set; }
        public double Brightness { get; set; }
        public override object ProvideValue(IServiceProvider serviceProvider) {
            return new BrightnessBrushTransform() {
                Brightness = Brightness,
                OverrideA = OverrideA
            };
        }
    }
    public class MultiplyBrushTransformExtension : MarkupExtension {
        public byte? OverrideA { get; set; }
        public float Factor { get; set; }
        /// <summary>
        /// Defaults Factor to 1 like MultiplyBrushTransform, so omitting Factor in XAML leaves
        /// colors unchanged.
        /// </summary>
        public MultiplyBrushTransformExtension() {
            Factor = 1;
        }
        public override object ProvideValue(IServiceProvider serviceProvider) {
            return new MultiplyBrushTransform() {
                Factor = Factor,
                OverrideA = OverrideA
            };
        }
    }
    /// <summary>
    /// XAML markup extension that creates an OverrideBrushTransform; the service provider is not
    /// used.
    /// </summary>
    public class OverrideBrushTransformExtension : MarkupExtension {
        public Brush OverrideBrush { get; set; }
        public override object ProvideValue(IServiceProvider serviceProvider) {
            return new OverrideBrushTransform() {
                OverrideBrush = OverrideBrush
            };
        }
    }
    static class BrushProviderHelper {
        /// <summary>
        /// Maps a brush id to the provider's default brush and its resource transform, read from
        /// the Default and Resource properties with matching names.
        /// </summary>
        public static void GetBrushes(BrushProviderBase provider, BrushProviderBase.BrushId id, out Brush defaultBrush, out IBrushTransform transform) {
            switch(id) {
                case BrushProviderBase.BrushId.HeaderForeground:
                    defaultBrush = provider.DefaultHeaderForeground;
                    transform = provider.ResourceHeaderForeground;
                    break;
                case BrushProviderBase.BrushId.HeaderBackground:
                    defaultBrush = provider.DefaultHeaderBackground;
                    transform = provider.ResourceHeaderBackground;
                    break;
                case BrushProviderBase.BrushId.HeaderBorderBrush:
                    defaultBrush = provider.DefaultHeaderBorderBrush;
                    transform = provider.ResourceHeaderBorderBrush;
                    break;
                case BrushProviderBase.BrushId.HeaderTodayForeground:
                    defaultBrush = provider.DefaultHeaderTodayForeground;
                    transform = provider.ResourceHeaderTodayForeground;
                    break;
                case BrushProviderBase.BrushId.HeaderTodayBackground:
                    defaultBrush = provider.DefaultHeaderTodayBackground;
                    transform = provider.ResourceHeaderTodayBackground;
                    break;
                case BrushProviderBase.BrushId.HeaderTodayBorderBrush:
                    defaultBrush = provider.DefaultHeaderTodayBorderBrush;
                    transform = provider.ResourceHeaderTodayBorderBrush;
                    break;
                case BrushProviderBase.BrushId.NavigationButtonNormalForeground:
                    defaultBrush = provider.DefaultNavigationButtonNormalForeground;
                    transform = provider.ResourceNavigationButtonNormalForeground;
                    break;
                case BrushProviderBase.BrushId.NavigationButtonNormalBackground:
                    defaultBrush = provider.DefaultNavigationButtonNormalBackground;
                    transform = provider.ResourceNavigationButtonNormalBackground;
                    break;
                case BrushProviderBase.BrushId.NavigationButtonNormalBorderBrush:
                    defaultBrush = provider.DefaultNavigationButtonNormalBorderBrush;
                    transform = provider.ResourceNavigationButtonNormalBorderBrush;
                    break;
                case BrushProviderBase.BrushId.NavigationButtonHoverForeground:
                    defaultBrush = provider.DefaultNavigationButtonHoverForeground;
                    transform = provider.ResourceNavigationButtonHoverForeground;
                    break;
                case BrushProviderBase.BrushId.NavigationButtonHoverBackground:
                    defaultBrush = provider.DefaultNavigationButtonHoverBackground;
                    transform = provider.ResourceNavigationButtonHoverBackground;
                    break;
                case BrushProviderBase.BrushId.NavigationButtonHoverBorderBrush:
                    defaultBrush = provider.DefaultNavigationButtonHoverBorderBrush;
                    transform = provider.ResourceNavigationButtonHoverBorderBrush;
                    break;
                case BrushProviderBase.BrushId.NavigationButtonPressedForeground:
                    defaultBrush = provider.DefaultNavigationButtonPressedForeground;
                    transform = provider.ResourceNavigationButtonPressedForeground;
                    break;
                case BrushProviderBase.BrushId.NavigationButtonPressedBackground:
                    defaultBrush = provider.DefaultNavigationButtonPressedBackground;
                    transform = provider.ResourceNavigationButtonPressedBackground;
                    break;
                case BrushProviderBase.BrushId.NavigationButtonPressedBorderBrush:
                    defaultBrush = provider.DefaultNavigationButtonPressedBorderBrush;
                    transform = provider.ResourceNavigationButtonPressedBorderBrush;
                    break;
                case BrushProviderBase.BrushId.NavigationButtonDisabledBackground:
                    defaultBrush = provider.DefaultNavigationButtonDisabledBackground;
                    transform = provider.ResourceNavigationButtonDisabledBackground;
                    break;
                case BrushProviderBase.BrushId.NavigationButtonDisabledBorderBrush:
                    defaultBrush = provider.DefaultNavigationButtonDisabledBorderBrush;
                    transform = provider.ResourceNavigationButtonDisabledBorderBrush;
                    break;
                case BrushProviderBase.BrushId.LightCellBackground:
                    defaultBrush = provider.DefaultLightCellBackground;
                    transform = provider.ResourceLightCellBackground;
                    break;
                case BrushProviderBase.BrushId.LightCellLightBorderBrush:
                    defaultBrush = provider.DefaultLightCellLightBorderBrush;
                    transform = provider.ResourceLightCellLightBorderBrush;
                    break;
                case BrushProviderBase.BrushId.LightCellDarkBorderBrush:
                    defaultBrush = provider.DefaultLightCellDarkBorderBrush;
                    transform = provider.ResourceLightCellDarkBorderBrush;
                    break;
                case BrushProviderBase.BrushId.DarkCellBackground:
                    defaultBrush = provider.DefaultDarkCellBackground;
                    transform = provider.ResourceDarkCellBackground;
                    break;
                case BrushProviderBase.BrushId.DarkCellLightBorderBrush:
                    defaultBrush = provider.DefaultDarkCellLightBorderBrush;
                    transform = provider.ResourceDarkCellLightBorderBrush;
                    break;
                case BrushProviderBase.BrushId.DarkCellDarkBorderBrush:
                    defaultBrush = provider.DefaultDarkCellDarkBorderBrush;
                    transform = provider.ResourceDarkCellDarkBorderBrush;
                    break;
                case BrushProviderBase.BrushId.LabelBrush:
                    defaultBrush = provider.DefaultLabelBrush;
                    transform = provider.ResourceLabelBrush;
                    break;
                // An id without a case throws, so each new BrushId value needs its own case here.
                default:
                    throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Returns defaultBrush when color or transform is null; otherwise the brush comes only
        /// from transforming the color, and defaultBrush is ignored.
        /// </summary>
        public static Brush GetBrush(Brush defaultBrush, IBrushTransform transform, Color? color) {
            if(color == null || transform == null)
                return defaultBrush;
            return transform.Transform(color.Value);
        }
    }
}
