using System;
using System.Collections.Generic;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// A scale that splits time into ranges; GetTimeRange gives the range that holds a date.
	/// </summary>
	public interface ITimeScale {
		bool IsEnabled { get; }
		bool ShowHeaders { get; }
		event ValueChangedEventHandler<bool> IsEnabledChanged;
		event ValueChangedEventHandler<bool> ShowHeadersChanged;
		DateTimeRange GetTimeRange(DateTime date, out bool visible);
		IEnumerable<string> GetDisplayTexts(DateTimeRange timeRange);
	}
}
