// Stand-in for CodeStage.AntiCheat.ObscuredTypes (the CodeStage Anti-Cheat Toolkit): the game only imports the namespace and uses nothing from it.
namespace CodeStage.AntiCheat.ObscuredTypes {
	/// <summary>Makes the namespace exist for the game assembly; a namespace without a type is not exported.</summary>
	internal static class ImportedOnly {
	}
}
