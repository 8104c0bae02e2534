namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// Where a mapping's converter works: instead of the mapping's own conversion, between the
	/// field and that conversion, or between that conversion and the property. Default is the
	/// first.
	/// </summary>
	public enum MappingConversionBehavior {
		InPlaceOfMapping,
		BetweenFieldAndMapping,
		BetweenMappingAndProperty,
		Default = InPlaceOfMapping
	}
}
