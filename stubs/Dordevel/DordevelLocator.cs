// Stand-in for the Dordevel ad plugin (not available here): the locator the game asks for the
// plugin object.
namespace Dordevel
{
	public static class DordevelLocator
	{
		public static DordevelPlugin getPlugin()
		{
			return DordevelPlugin.Instance;
		}
	}
}
