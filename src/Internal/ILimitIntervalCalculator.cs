/*
 * Coerces a start time and builds a shifted selection interval from a start.
 */
using System;

namespace DevExpress.Xpf.Scheduling.Internal
{
	using DevExpress.Mvvm;

	internal interface ILimitIntervalCalculator
	{
		DateTime CoerceStart(DateTime start);
		DateTimeRange CreateShiftedSelectedInterval(DateTime start);
	}
}
