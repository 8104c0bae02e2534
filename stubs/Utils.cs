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
	/// A list with a capacity and a range add.
	/// </summary>
	public class DXCollectionBase<T> : Collection<T> {
		public DXCollectionBase() : base(new List<T>()) {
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
}
