// Stand-in for an outside library (the Mvvm.UI.Native namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;

namespace DevExpress.Mvvm.UI.Native {
	/// <summary>
	/// Registers the dependency properties of T by a fluent chain of calls.
	/// </summary>
	public class DependencyPropertyRegistrator<T> where T : DependencyObject {
		public static DependencyPropertyRegistrator<T> New() {
			return new DependencyPropertyRegistrator<T>();
		}
		DependencyPropertyRegistrator() {
		}
		static string GetName<TProperty>(Expression<Func<T, TProperty>> property) {
			System.Linq.Expressions.Expression body = property.Body;
			if(body is UnaryExpression)
				body = ((UnaryExpression)body).Operand;
			return ((MemberExpression)body).Member.Name;
		}
		static PropertyChangedCallback ToCallback<TProperty>(Action<T, TProperty, TProperty> changed) {
			if(changed == null)
				return null;
			return (d, e) => changed((T)d, (TProperty)e.OldValue, (TProperty)e.NewValue);
		}
		static FrameworkPropertyMetadata CreateMetadata<TProperty>(TProperty defaultValue, Action<T, TProperty, TProperty> changed, FrameworkPropertyMetadataOptions options) {
			return new FrameworkPropertyMetadata(defaultValue, options, ToCallback(changed));
		}
		public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<T, TProperty>> property, out DependencyProperty propertyField, TProperty defaultValue, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) {
			return Register(property, out propertyField, defaultValue, (Action<T, TProperty, TProperty>)null, options);
		}
		public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<T, TProperty>> property, out DependencyProperty propertyField, TProperty defaultValue, Action<T> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) {
			return Register(property, out propertyField, defaultValue, (d, oldValue, newValue) => changed(d), options);
		}
		public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<T, TProperty>> property, out DependencyProperty propertyField, TProperty defaultValue, Action<T, TProperty, TProperty> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) {
			propertyField = DependencyProperty.Register(GetName(property), typeof(TProperty), typeof(T), CreateMetadata(defaultValue, changed, options));
			return this;
		}
		public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<T, TProperty>> property, out DependencyProperty propertyField) {
			return Register(property, out propertyField, default(TProperty));
		}
		public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<T, TProperty>> property, out DependencyProperty propertyField, TProperty defaultValue, Action<T, DependencyPropertyChangedEventArgs> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) {
			propertyField = DependencyProperty.Register(GetName(property), typeof(TProperty), typeof(T), new FrameworkPropertyMetadata(defaultValue, options, (d, e) => changed((T)d, e)));
			return this;
		}
		public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<T, TProperty>> property, out DependencyProperty propertyField, TProperty defaultValue, Func<T, TProperty, TProperty> coerce, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) {
			return Register(property, out propertyField, defaultValue, null, coerce, options);
		}
		public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<T, TProperty>> property, out DependencyProperty propertyField, TProperty defaultValue, Action<T, TProperty, TProperty> changed, Func<T, TProperty, TProperty> coerce, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) {
			FrameworkPropertyMetadata metadata = CreateMetadata(defaultValue, changed, options);
			metadata.CoerceValueCallback = (d, value) => coerce((T)d, (TProperty)value);
			propertyField = DependencyProperty.Register(GetName(property), typeof(TProperty), typeof(T), metadata);
			return this;
		}
		public DependencyPropertyRegistrator<T> RegisterReadOnly<TProperty>(Expression<Func<T, TProperty>> property, out DependencyPropertyKey propertyKey, out DependencyProperty propertyField, TProperty defaultValue, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) {
			return RegisterReadOnly(property, out propertyKey, out propertyField, defaultValue, (Action<T, TProperty, TProperty>)null, options);
		}
		public DependencyPropertyRegistrator<T> RegisterReadOnly<TProperty>(Expression<Func<T, TProperty>> property, out DependencyPropertyKey propertyKey, out DependencyProperty propertyField, TProperty defaultValue, Action<T, TProperty, TProperty> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) {
			propertyKey = DependencyProperty.RegisterReadOnly(GetName(property), typeof(TProperty), typeof(T), CreateMetadata(defaultValue, changed, options));
			propertyField = propertyKey.DependencyProperty;
			return this;
		}
		public DependencyPropertyRegistrator<T> OverrideMetadata<TProperty>(DependencyProperty propertyField, TProperty defaultValue, Action<T, TProperty, TProperty> changed = null, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) {
			propertyField.OverrideMetadata(typeof(T), CreateMetadata(defaultValue, changed, options));
			return this;
		}
		/// <summary>
		/// Registers an attached property named after the getter that the expression calls,
		/// without its "Get".
		/// </summary>
		public DependencyPropertyRegistrator<T> RegisterAttached<TTarget, TProperty>(Expression<Func<TTarget, TProperty>> getter, out DependencyProperty propertyField, TProperty defaultValue, Action<TTarget, TProperty, TProperty> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) where TTarget : DependencyObject {
			string name = ((MethodCallExpression)getter.Body).Method.Name;
			if(name.StartsWith("Get"))
				name = name.Substring(3);
			PropertyChangedCallback callback = changed == null ? null : (PropertyChangedCallback)((d, e) => changed((TTarget)d, (TProperty)e.OldValue, (TProperty)e.NewValue));
			propertyField = DependencyProperty.RegisterAttached(name, typeof(TProperty), typeof(T), new FrameworkPropertyMetadata(defaultValue, options, callback));
			return this;
		}
		public DependencyPropertyRegistrator<T> OverrideMetadata(DependencyProperty propertyField, object defaultValue) {
			return OverrideMetadata<object>(propertyField, defaultValue);
		}
		public DependencyPropertyRegistrator<T> OverrideDefaultStyleKey() {
			// The key property is protected on FrameworkElement, so it is read by reflection.
			var styleKeyProperty = (DependencyProperty)typeof(FrameworkElement).GetField("DefaultStyleKeyProperty", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			return OverrideMetadata(styleKeyProperty, (object)typeof(T));
		}
	}
	/// <summary>
	/// One frozen solid brush a colour, shared by all that draw in it.
	/// </summary>
	public static class BrushesCache {
		static readonly Dictionary<Color, SolidColorBrush> brushes = new Dictionary<Color, SolidColorBrush>();
		public static SolidColorBrush GetBrush(Color color) {
			SolidColorBrush brush;
			if(!brushes.TryGetValue(color, out brush)) {
				brush = new SolidColorBrush(color);
				brush.Freeze();
				brushes[color] = brush;
			}
			return brush;
		}
	}
}
