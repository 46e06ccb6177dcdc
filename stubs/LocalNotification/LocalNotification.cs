// Stand-in for the LocalNotification plugin (Android local notifications, not available here):
// SendNotification schedules nothing on a phone; it returns a new id and prints when the
// notification would fire ("[Notification] #<id> in <delay> s: <title> - <message>").
// CancelNotification forgets a scheduled one (and prints a line only when it was scheduled).
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
	public enum AndroidSmallIcon
	{
		Chest
	}

	private static readonly HashSet<int> scheduled = new HashSet<int>();
	private static int lastId;

	public static int SendNotification(int id, long delay, string title, string message, AndroidSmallIcon smallIcon, Texture2D bigIcon)
	{
		lastId++;
		int newId = lastId;
		scheduled.Add(newId);
		Debug.Log("[Notification] #" + newId + " in " + delay + " s: " + title + " - " + message);
		return newId;
	}

	public static void CancelNotification(int id)
	{
		if (scheduled.Remove(id))
		{
			Debug.Log("[Notification] #" + id + " cancelled");
		}
	}
}
