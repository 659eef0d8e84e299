// Stand-in for P31 (the Prime31 plug-ins' P31 namespace): the game only imports the namespace and uses nothing from it.
namespace P31 {
	/// <summary>Makes the namespace exist for the game assembly; a namespace without a type is not exported.</summary>
	internal static class ImportedOnly {
	}
}
