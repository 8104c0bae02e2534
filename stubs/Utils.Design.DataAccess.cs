// Stand-in for an outside library (the Utils.Design.DataAccess namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System;

namespace DevExpress.Utils.Design.DataAccess {
	/// <summary>
	/// Names the kinds of data that a designer may offer for a data source.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class DataAccessMetadataAttribute : Attribute {
		public DataAccessMetadataAttribute(string supportedDataSourceTypes) {
			SupportedDataSourceTypes = supportedDataSourceTypes;
		}
		public string SupportedDataSourceTypes { get; private set; }
	}
	/// <summary>
	/// Marks a component that feeds data to a control.
	/// </summary>
	public interface IDataSourceBase {
	}
}
