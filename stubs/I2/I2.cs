// Stand-in for I2.Loc (the I2 Localization plug-in): the game only imports the namespace and uses nothing from it.
namespace I2.Loc {
	/// <summary>Makes the namespace exist for the game assembly; a namespace without a type is not exported.</summary>
	internal static class ImportedOnly {
	}
}
