// Stand-in for the Extend namespace (an outside extension-method library): the game only imports the namespace and uses nothing from it.
namespace Extend {
	/// <summary>Makes the namespace exist for the game assembly; a namespace without a type is not exported.</summary>
	internal static class ImportedOnly {
	}
}
