// Stand-in for PathologicalGames (the PathologicalGames PoolManager plug-in): the game only imports the namespace and uses nothing from it.
namespace PathologicalGames {
	/// <summary>Makes the namespace exist for the game assembly; a namespace without a type is not exported.</summary>
	internal static class ImportedOnly {
	}
}
