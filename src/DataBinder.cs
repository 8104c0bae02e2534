using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// Binds properties of a target to fields of a source object, both ways: a field is read into
	/// the target when bound and whenever the source reports its change; a target property is
	/// written to its field whenever the target reports its change.
	/// </summary>
	public interface IDataBinder<T> : IDisposable {
		/// <summary>
		/// Binds property to field. toSource gives the value to write to the field (of the type
		/// that it gets); toTarget takes the field's value into the target, defaultValue in place
		/// of a null one.
		/// </summary>
		IDataBinder<T> BindTwoWay(string property, string field, Func<T, Type, object> toSource, Action<T, object> toTarget, object defaultValue = null);
		/// <summary>
		/// Binds field to the target only: its value is taken into the target, never written
		/// back; defaultValue in place of a null one.
		/// </summary>
		IDataBinder<T> BindOneWay(string property, string field, Action<T, object> toTarget, object defaultValue = null);
	}
	public static class DataBinder {
		[ThreadStatic]
		static bool updatingSource;
		/// <summary>
		/// Creates a binder of target to source. A field that the source doesn't have throws, or
		/// is left unbound when throwOnMissingField is cleared.
		/// </summary>
		public static IDataBinder<T> New<T>(T target, object source, bool throwOnMissingField = true) {
			return new DataBinder<T>(target, source, throwOnMissingField);
		}
		/// <summary>
		/// Runs an action whose new bindings write the target's values to the source instead of
		/// reading the source: an item that gets a new source object fills it.
		/// </summary>
		internal static void UpdatingSource(Action action) {
			bool oldValue = updatingSource;
			updatingSource = true;
			try {
				action();
			} finally {
				updatingSource = oldValue;
			}
		}
		internal static bool IsUpdatingSource { get { return updatingSource; } }
	}
	class DataBinder<T> : IDataBinder<T> {
		class Binding {
			public string Property;
			public PropertyDescriptor Field;
			public PropertyDescriptor[] Path;
			public object[] Hops;
			public PropertyChangedEventHandler OnHopChanged;
			public Func<T, Type, object> ToSource;
			public Action<T, object> ToTarget;
			public object DefaultValue;
			public bool IsBusy;
		}
		readonly T target;
		readonly object source;
		readonly bool throwOnMissingField;
		readonly PropertyDescriptorCollection fields;
		readonly List<Binding> bindings = new List<Binding>();
		public DataBinder(T target, object source, bool throwOnMissingField) {
			this.target = target;
			this.source = source;
			this.throwOnMissingField = throwOnMissingField;
			this.fields = TypeDescriptor.GetProperties(source);
			INotifyPropertyChanged notifyingTarget = target as INotifyPropertyChanged;
			if(notifyingTarget != null)
				notifyingTarget.PropertyChanged += OnTargetPropertyChanged;
			INotifyPropertyChanged notifyingSource = source as INotifyPropertyChanged;
			if(notifyingSource != null)
				notifyingSource.PropertyChanged += OnSourcePropertyChanged;
		}
		public IDataBinder<T> BindTwoWay(string property, string field, Func<T, Type, object> toSource, Action<T, object> toTarget, object defaultValue = null) {
			return Bind(property, field, toSource, toTarget, defaultValue);
		}
		public IDataBinder<T> BindOneWay(string property, string field, Action<T, object> toTarget, object defaultValue = null) {
			return Bind(property, field, null, toTarget, defaultValue);
		}
		IDataBinder<T> Bind(string property, string field, Func<T, Type, object> toSource, Action<T, object> toTarget, object defaultValue) {
			PropertyDescriptor[] path = string.IsNullOrEmpty(field) ? null : FindPath(field);
			PropertyDescriptor descriptor = path == null ? null : path[path.Length - 1];
			if(descriptor == null) {
				if(throwOnMissingField)
					throw new ArgumentException(string.Format("The source object has no field '{0}'.", field), "field");
				return this;
			}
			Binding binding = new Binding { Property = property, Field = descriptor, Path = path, Hops = new object[path.Length - 1], ToSource = toSource, ToTarget = toTarget, DefaultValue = defaultValue };
			binding.OnHopChanged = (s, e) => OnPathChanged(binding, s, e);
			bindings.Add(binding);
			Listen(binding);
			if(DataBinder.IsUpdatingSource)
				WriteToSource(binding);
			else
				ReadFromSource(binding);
			return this;
		}
		void OnTargetPropertyChanged(object sender, PropertyChangedEventArgs e) {
			foreach(Binding binding in bindings.ToArray()) {
				if(!binding.IsBusy && binding.Property == e.PropertyName)
					WriteToSource(binding);
			}
		}
		void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e) {
			foreach(Binding binding in bindings.ToArray()) {
				OnPathChanged(binding, sender, e);
			}
		}
		/// <summary>
		/// A dotted field is read along its path: a change of any object on the way (the source or
		/// a nested one) that names the next step listens to the new nested objects and reads the
		/// field again.
		/// </summary>
		void OnPathChanged(Binding binding, object sender, PropertyChangedEventArgs e) {
			int index = sender == source ? 0 : Array.IndexOf(binding.Hops, sender) + 1;
			if(binding.IsBusy || index == 0 && sender != source || !string.IsNullOrEmpty(e.PropertyName) && binding.Path[index].Name != e.PropertyName)
				return;
			Listen(binding);
			ReadFromSource(binding);
		}
		void Listen(Binding binding) {
			for(int i = 0; i < binding.Hops.Length; i++) {
				INotifyPropertyChanged hop = binding.Hops[i] as INotifyPropertyChanged;
				if(hop != null)
					hop.PropertyChanged -= binding.OnHopChanged;
				binding.Hops[i] = GetOwner(binding, i + 1);
				hop = binding.Hops[i] as INotifyPropertyChanged;
				if(hop != null)
					hop.PropertyChanged += binding.OnHopChanged;
			}
		}
		object GetOwner(Binding binding, int depth) {
			object owner = source;
			for(int i = 0; i < depth && owner != null; i++)
				owner = binding.Path[i].GetValue(owner);
			return owner;
		}
		PropertyDescriptor[] FindPath(string field) {
			string[] names = field.Split('.');
			PropertyDescriptor[] path = new PropertyDescriptor[names.Length];
			PropertyDescriptorCollection properties = fields;
			for(int i = 0; i < names.Length; i++) {
				path[i] = properties.Find(names[i], false);
				if(path[i] == null)
					return null;
				properties = TypeDescriptor.GetProperties(path[i].PropertyType);
			}
			return path;
		}
		void ReadFromSource(Binding binding) {
			binding.IsBusy = true;
			try {
				object owner = GetOwner(binding, binding.Hops.Length);
				binding.ToTarget(target, (owner == null ? null : binding.Field.GetValue(owner)) ?? binding.DefaultValue);
			} finally {
				binding.IsBusy = false;
			}
		}
		void WriteToSource(Binding binding) {
			object owner = GetOwner(binding, binding.Hops.Length);
			if(binding.Field.IsReadOnly || binding.ToSource == null || owner == null)
				return;
			binding.IsBusy = true;
			try {
				Type fieldType = binding.Field.PropertyType;
				binding.Field.SetValue(owner, ToFieldType(binding.ToSource(target, fieldType), fieldType));
			} finally {
				binding.IsBusy = false;
			}
		}
		/// <summary>
		/// Fits a value to the field's type: null becomes a value type's default, an enum and a
		/// number convert into each other.
		/// </summary>
		static object ToFieldType(object value, Type fieldType) {
			Type type = Nullable.GetUnderlyingType(fieldType) ?? fieldType;
			if(value == null)
				return fieldType.IsValueType && type == fieldType ? Activator.CreateInstance(fieldType) : null;
			if(fieldType.IsInstanceOfType(value))
				return value;
			if(type.IsEnum)
				return Enum.ToObject(type, value);
			if(value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
				return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
			return value;
		}
		public void Dispose() {
			INotifyPropertyChanged notifyingTarget = target as INotifyPropertyChanged;
			if(notifyingTarget != null)
				notifyingTarget.PropertyChanged -= OnTargetPropertyChanged;
			INotifyPropertyChanged notifyingSource = source as INotifyPropertyChanged;
			if(notifyingSource != null)
				notifyingSource.PropertyChanged -= OnSourcePropertyChanged;
			foreach(Binding binding in bindings)
				foreach(INotifyPropertyChanged hop in Array.FindAll(binding.Hops, x => x is INotifyPropertyChanged))
					hop.PropertyChanged -= binding.OnHopChanged;
			bindings.Clear();
		}
	}
}
