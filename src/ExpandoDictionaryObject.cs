using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// Named values, read and written by name or as dynamic members (so that a template binds to
	/// them). A change of a value raises PropertyChanged with its name.
	/// </summary>
	public class ExpandoDictionaryObject : DynamicObject, INotifyPropertyChanged, IEnumerable<KeyValuePair<string, object>> {
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		internal readonly SourceObjectContainer owner;
		public ExpandoDictionaryObject() {
		}
		internal ExpandoDictionaryObject(SourceObjectContainer owner) {
			this.owner = owner;
		}
		public event PropertyChangedEventHandler PropertyChanged;
		public object this[string name] {
			get {
				object value;
				values.TryGetValue(name, out value);
				return value;
			}
			set {
				object oldValue;
				if(values.TryGetValue(name, out oldValue) && Equals(oldValue, value))
					return;
				values[name] = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
			}
		}
		public IEnumerable<string> Properties { get { return values.Keys; } }
		public void Clear() {
			values.Clear();
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
		}
		public void CopyTo(ExpandoDictionaryObject target) {
			foreach(KeyValuePair<string, object> pair in values)
				target[pair.Key] = pair.Value;
		}
		/// <summary>
		/// The names with their values, in the order they were first set.
		/// </summary>
		public IEnumerator<KeyValuePair<string, object>> GetEnumerator() {
			return values.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		public override IEnumerable<string> GetDynamicMemberNames() {
			return values.Keys;
		}
		public override bool TryGetMember(GetMemberBinder binder, out object result) {
			result = this[binder.Name];
			return true;
		}
		public override bool TrySetMember(SetMemberBinder binder, object value) {
			this[binder.Name] = value;
			return true;
		}
	}
}
