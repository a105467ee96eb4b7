namespace ObdaRa.Coach.Symbols
{
	/// <summary>
	/// What a symbol collection password protects: Access guards using the collection at all,
	/// Edit guards changing it. None is the answer for a password that matches neither.
	/// </summary>
	public enum SymbolProtectionScope
	{
		None,
		Access,
		Edit
	}
}
