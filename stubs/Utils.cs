// Stand-in for an outside library (the Utils namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DevExpress.Utils {
	/// <summary>
	/// How a colour is stored in a data field.
	/// </summary>
	public enum DXColorSavingType {
		Default,
		ColorInstance,
		ColorString,
		ArgbColor,
		OleColor
	}
	/// <summary>
	/// Whether a collection keeps out an item that it holds already, and how it looks it up.
	/// </summary>
	public enum DXCollectionUniquenessProviderType {
		None,
		HashtableLookup
	}
	/// <summary>
	/// A list with a capacity and a range add; a list of unique items skips those it holds.
	/// </summary>
	public class DXCollectionBase<T> : Collection<T> {
		readonly HashSet<T> lookup;
		public DXCollectionBase() : base(new List<T>()) {
		}
		public DXCollectionBase(int capacity, DXCollectionUniquenessProviderType uniquenessProviderType) : base(new List<T>(capacity)) {
			if(uniquenessProviderType != DXCollectionUniquenessProviderType.None)
				lookup = new HashSet<T>();
		}
		protected override void InsertItem(int index, T item) {
			if(lookup != null && !lookup.Add(item))
				return;
			base.InsertItem(index, item);
		}
		protected override void RemoveItem(int index) {
			if(lookup != null)
				lookup.Remove(this[index]);
			base.RemoveItem(index);
		}
		protected override void ClearItems() {
			if(lookup != null)
				lookup.Clear();
			base.ClearItems();
		}
		public int Capacity {
			get { return ((List<T>)Items).Capacity; }
			set { ((List<T>)Items).Capacity = value; }
		}
		public void AddRange(ICollection items) {
			foreach(T item in items)
				Add(item);
		}
	}
	public static class Guard {
		public static void ArgumentNotNull(object value, string name) {
			if(value == null)
				throw new ArgumentNullException(name);
		}
	}
	/// <summary>
	/// The tab of a designer's toolbox that a control is put on.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ToolboxTabNameAttribute : Attribute {
		public ToolboxTabNameAttribute(string tabName) {
			TabName = tabName;
		}
		public string TabName { get; private set; }
	}
}
