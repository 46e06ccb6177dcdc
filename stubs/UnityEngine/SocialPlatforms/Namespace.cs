// Stand-in for the UnityEngine.SocialPlatforms namespace (the engine is not available here): the
// game names it in a using and calls nothing in it.
namespace UnityEngine.SocialPlatforms
{
	internal static class Namespace
	{
	}
}
