// Stand-in for UnityEngine.SocialPlatforms (Unity's social platforms API (Unity engine)): the game only imports the namespace and uses nothing from it.
namespace UnityEngine.SocialPlatforms {
	/// <summary>Makes the namespace exist for the game assembly; a namespace without a type is not exported.</summary>
	internal static class ImportedOnly {
	}
}
