/*
 * Builds the intro comic scene: a ComicPage whose background, three page sprites and fade sit in
 * its hierarchy, plus a canvas with the Continue button, its label and a loading indicator. The
 * first page also gets a SkeletonAnimation with a freshly created, empty data asset.
 */
using Spine.Unity;
using UnityEngine;

namespace GamePlayer
{
	/// <summary>The "Comic" scene: the intro comic's pages and its Continue button.</summary>
	public static class ComicSceneBuilder
	{
		public const int PageCount = 3;

		public static void Build()
		{
			var comic = Make.Add<ComicPage>("ComicPage");
			comic.ComicParent = Make.Obj("ComicParent", comic.transform).transform;
			comic.Background = Make.Sprite("Background", comic.ComicParent, Vector3.zero);
			comic.Pages = new GameObject[PageCount];
			for (int i = 0; i < PageCount; i++)
			{
				// The last flag is true only for Page0, the page that receives the
				// SkeletonAnimation just below.
				comic.Pages[i] = Make.Sprite("Page" + i, comic.ComicParent, Vector3.zero, false, i == 0).gameObject;
			}
			var falling = comic.Pages[0].AddComponent<SkeletonAnimation>();
			falling.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
			comic.Fade = Make.Sprite("Fade", comic.transform, new Vector3(0, 0, -1)).gameObject;
			var canvas = Make.Ui<Canvas>("ComicCanvas", comic.transform);
			comic.ContinueButton = Make.Button("ContinueButton", canvas.transform).GetComponent<UnityEngine.UI.Image>();
			comic.ButtonText = Make.Text("ButtonText", comic.ContinueButton.transform, "Continue");
			comic.LoadingIndicator = Make.Obj("LoadingIndicator", canvas.transform, false);
		}
	}
}
