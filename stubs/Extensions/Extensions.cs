// Stand-in for the Extensions namespace (an outside extension-method library): the game only imports the namespace and uses nothing from it.
namespace Extensions {
	/// <summary>Makes the namespace exist for the game assembly; a namespace without a type is not exported.</summary>
	internal static class ImportedOnly {
	}
}
