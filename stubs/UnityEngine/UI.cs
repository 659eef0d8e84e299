// Stand-in for UnityEngine.UI (Unity's UI system (Unity engine)): the game only imports the namespace and uses nothing from it.
namespace UnityEngine.UI {
	/// <summary>Makes the namespace exist for the game assembly; a namespace without a type is not exported.</summary>
	internal static class ImportedOnly {
	}
}
