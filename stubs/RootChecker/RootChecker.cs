// Stand-in for the RootChecker plugin (not available here): IsRootedDevice is true when an su
// binary (or the Superuser app) is where a rooted Android phone keeps one.
using System.IO;

public static class RootChecker
{
	private static readonly string[] places =
	{
		"/system/bin/su",
		"/system/xbin/su",
		"/sbin/su",
		"/system/app/Superuser.apk",
		"/data/local/xbin/su",
		"/data/local/bin/su"
	};

	public static bool IsRootedDevice()
	{
		foreach (string place in places)
		{
			if (File.Exists(place))
			{
				return true;
			}
		}
		return false;
	}
}
