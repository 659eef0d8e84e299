// Stand-in for SolteLix2 (an outside touch-controls library): the game's touch-control files only import the namespace and use nothing from it.
namespace SolteLix2 {
	/// <summary>Makes the namespace exist for the game assembly; a namespace without a type is not exported.</summary>
	internal static class ImportedOnly {
	}
}
