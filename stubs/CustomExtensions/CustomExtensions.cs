// Stand-in for the CustomExtensions namespace (an outside extension-method library): the game only imports the namespace and uses nothing from it.
namespace CustomExtensions {
	/// <summary>Makes the namespace exist for the game assembly; a namespace without a type is not exported.</summary>
	internal static class ImportedOnly {
	}
}
