namespace ObdaRa.Coach.Symbols
{
	/// <summary>
	/// Image indexes of symbol collection nodes in the image list of the symbol library trees,
	/// one per protection state. Index 0 is the sport node's image, 5 the library's and 6 the
	/// symbol's default image.
	/// </summary>
	public enum SymLibTViewNodeImage
	{
		SymLibColl = 1,
		SymLibCollProt = 2,
		SymLibCollLockEdit = 3,
		SymLibCollLockAccess = 4
	}
}
