/*
 * Assembles the Location scene under one root that holds LocationController, RewardController,
 * LocationScene and LocationTutorial. It wires their fields to the objects built here: a
 * world-space Scene with the play field, chairs and chest, a 1080x1920 overlay canvas carrying the
 * popups and buttons, and prefab builders passed to Engine.Asset. Build runs in a fixed order
 * because later steps read fields set earlier: the chairs read CatsContainer, the daily reward
 * controller reads DailyRewardPopup, and the final slide reads ChestObject. ChooseChest and
 * RewardItemPrefab are reused, so the chest popup is built three times and the reward item prefab
 * four times.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
	/// <summary>
	/// The "Location" scene: LocationController with RewardController, LocationScene and
	/// LocationTutorial on one object, and everything their fields reach. Only the objects and
	/// fields that the code reads; art is blank.
	/// </summary>
	public static class LocationSceneBuilder
	{
		public static void Build()
		{
			var root = Make.Obj("Location");
			var controller = root.AddComponent<LocationController>();
			var rewards = root.AddComponent<RewardController>();
			var composer = root.AddComponent<global::LocationScene>();
			var tutorial = root.AddComponent<LocationTutorial>();
			// LocationScene is not linked to the controller here. It is passed to Screens further
			// down instead.
			controller.RewardController = rewards;
			controller.LocationTutorial = tutorial;
			var t = root.transform;
			var canvas = Make.Ui<Canvas>("OverlayCanvas", t);
			canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
			var ui = canvas.transform;

			composer.Scene = Make.Obj("Scene", t);
			composer.PlayField = Make.Obj("PlayField", composer.Scene.transform);
			// The background at z 5 and the chest hole at z 1 lie behind the play field's z 0. The
			// hole's x of 0.16 matches the chest's local x set in ChestObject.
			composer.Background = Make.Sprite("Background", composer.Scene.transform, new Vector3(0, 0, 5));
			composer.ChestHole = Make.Sprite("ChestHole", composer.Scene.transform, new Vector3(0.16f, 0.3f, 1));
			controller.CatsContainer = Make.Obj("CatsContainer", composer.PlayField.transform).transform;
			// This must follow the CatsContainer line, because Chair reads CatsContainer.parent
			// and would throw NullReferenceException while CatsContainer is still null. The left
			// chair sits at x -1.5 and the right one at 1.5.
			controller.Chairs = new[] { Chair("Chair0", controller, -1.5f, true), Chair("Chair1", controller, 1.5f, false) };
			controller.ChestObject = ChestObject(composer.PlayField.transform);
			controller.RewardSlideContainer = Make.Obj("RewardSlideContainer", t).transform;
			// Poof and CoinsReward are prefab builders passed to Engine.Asset, not objects placed
			// under the root.
			controller.PoofObject = Engine.Asset(() => Make.Sprite("Poof", null, Vector3.zero).gameObject);
			controller.CoinsReward = Engine.Asset(() => RewardItemPrefab("CoinsReward", RewardItem.RewardType.Money));
			// The premium skeleton and the two sale chest skeletons are empty data assets told
			// apart only by name.
			controller.PremiumSkeleton = GameAssets.Skeleton("Premium chest");
			controller.PremiumSaleSkeleton = new[] { GameAssets.Skeleton("Sale chest 0"), GameAssets.Skeleton("Sale chest 1") };
			controller.CatProgressbar = CollectionBar(t);
			controller.BlockGameobject = Make.Image("BlockGameobject", ui, false).gameObject;

			BuildComposerUi(composer, ui);
			controller.ChooseChestPopup = ChooseChest("ChooseChestPopup", ui);
			controller.FinishMinigamePopup = MinigamePanel(ui);
			controller.PopupSkipChest = Make.Ui<PopupSkipChest>("PopupSkipChest", ui, false);
			// Each of these two small popups gets one button that no field keeps: SkipButton here
			// and GoButton below.
			controller.PopupSkipChest.TimeLeftText = Make.Text("TimeLeftText", controller.PopupSkipChest.transform);
			Make.Button("SkipButton", controller.PopupSkipChest.transform);
			controller.PopupNewLocation = Make.Ui<PopupNewLocation>("PopupNewLocation", ui, false);
			controller.PopupNewLocation.NextLocationName = Make.Local("NextLocationName", controller.PopupNewLocation.transform);
			Make.Button("GoButton", controller.PopupNewLocation.transform);
			controller.RateUsPopup = Make.Ui<PopupRateUs>("RateUsPopup", ui, false);
			controller.DailyRewardPopup = DailyReward(ui);
			// This reads DailyRewardPopup, so it must come after the line that builds it. The
			// controller and the daily reward controller then share the same popup instance.
			Make.Add<DailyRewardController>("DailyRewardController", t).Popup = controller.DailyRewardPopup;
			controller.MapScreen = LocationMap(ui);
			// Screens receives the same canvas, composer and tutorial used by the rest of the
			// scene.
			controller.Screens = Screens(t, tutorial, composer, canvas);

			BuildTutorial(tutorial, t, ui);
			// Built last because FinalSlide borrows ChestObject's transform and its
			// SkeletonAnimation.
			rewards.FinalSlide = FinalSlide(t, controller.ChestObject);
		}

		private static LocationChair Chair(string name, LocationController controller, float x, bool left)
		{
			// Chairs hang from the PlayField transform at y -1, beside CatsContainer rather than
			// inside it.
			var chair = Make.Sprite(name, controller.CatsContainer.parent, new Vector3(x, -1f, 0), true).gameObject.AddComponent<LocationChair>();
			chair.IsLeftChair = left;
			chair.Controller = controller;
			chair.Glow = Make.Sprite("Glow", chair.transform, Vector3.zero, false, false).gameObject;
			return chair;
		}

		private static GameObject ChestObject(Transform parent)
		{
			var chest = Make.Obj("ChestObject", parent, false);
			chest.transform.localPosition = new Vector3(0.16f, 0.5f, 0);
			chest.transform.localScale = Vector3.one * 0.45f;
			chest.AddComponent<MeshRenderer>();
			// This SkeletonAnimation is the one FinalSlide later hands to FinalRewards as
			// ChestGraphic.
			chest.AddComponent<SkeletonAnimation>();
			chest.AddComponent<Collider2D>();
			var fx = chest.AddComponent<ChestFX>();
			fx.SwipeTrails = Engine.Asset(() => Make.Sprite("SwipeTrails", null, Vector3.zero).gameObject);
			// ChipEmitter is a child of the chest, so it follows the chest's position and 0.45
			// scale.
			fx.ChipEmitter = Make.Add<ParticleSystem>("ChipEmitter", chest.transform);
			fx.ChipColors = new[] { Color.white, Color.gray, Color.yellow, Color.yellow, Color.yellow };
			fx.FallingSecondsObject = Engine.Asset(() =>
			{
				var falling = Make.Add<TextMesh>("FallingSeconds").gameObject.AddComponent<FallingAnimation>();
				falling.GetComponent<TextMesh>().text = "-1";
				falling.JumpForce = 0.02f;
				return falling;
			});
			return chest;
		}

		private static void BuildComposerUi(global::LocationScene composer, Transform ui)
		{
			composer.ButtonTakeResult = Make.Button("ButtonTakeResult", ui, false);
			composer.ButtonTakeResultHighlight = Make.Obj("ButtonTakeResultHighlight", composer.ButtonTakeResult.transform);
			composer.RegionTimer = Make.Button("RegionTimer", ui, false);
			composer.TextTime = Make.Text("TextTime", composer.RegionTimer.transform);
			composer.ButtonSkipHighlight = Make.Obj("ButtonSkipHighlight", composer.RegionTimer.transform);
			composer.TutorialRegionTimer = Make.Button("TutorialRegionTimer", ui, false);
			composer.TutorialRegionTimerText = Make.Text("TutorialRegionTimerText", composer.TutorialRegionTimer.transform);
			// The active pair starts as the regular timer and its text, not the tutorial pair
			// built just above. Both must exist before this assignment.
			composer.ActiveRegionTimer = composer.RegionTimer;
			composer.ActiveTimerText = composer.TextTime;
			composer.MinusTimeText = Make.Text("MinusTimeText", composer.RegionTimer.transform, "", false);
			composer.StartMinigamePanel = Make.Ui<StartMinigamePanel>("StartMinigamePanel", ui, false);
			var panel = composer.StartMinigamePanel.transform;
			composer.StartMinigamePanel.NameText = Make.Local("NameText", panel);
			composer.StartMinigamePanel.DescriptionText = Make.Local("DescriptionText", panel);
			composer.StartMinigamePanel.MinigameImage = Make.Image("MinigameImage", panel);
			// PlayButton is not kept in a field; only the panel's texts and image are stored.
			Make.Button("PlayButton", panel);
			composer.HelpMinigames = Make.Obj("HelpMinigames", ui, false);
			composer.MinigameTutorial = Make.Image("MinigameTutorial", composer.HelpMinigames.transform);
			composer.ButtonHelpMinigames = Make.Button("ButtonHelpMinigames", ui, false);
			composer.BackFromMinigames = Make.Button("BackFromMinigames", ui, false);
			composer.WhiteBurn = Make.Image("WhiteBurn", ui, false);
			composer.MilkBottle = Make.Obj("MilkBottle", ui, false);
			composer.NormalUI = new Material("NormalUI");
			composer.GrayScaleUI = new Material("GrayScaleUI");
			composer.Particles = Make.Obj("Particles", ui, false);
			composer.BackFromMap = Make.Button("BackFromMap", ui, false);
			composer.LocationProgress = Make.Button("LocationProgress", ui);
			composer.LocationProgressText = Make.Text("LocationProgressText", composer.LocationProgress.transform);
			composer.LocationProgressFill = Make.Image("LocationProgressFill", composer.LocationProgress.transform);
			composer.WorldButton = Make.Button("WorldButton", ui, false);
			composer.ShopButton = Make.Button("ShopButton", ui, false);
			composer.ShopSparks = Make.Objs("ShopSpark", composer.ShopButton.transform, 2);
			composer.DailyButton = Make.Button("DailyButton", ui, false);
			composer.SaleButton = Make.Button("SaleButton", ui, false);
			composer.SaleImageButton = Make.Image("SaleImageButton", composer.SaleButton.transform);
			composer.SaleLight = Make.Image("SaleLight", composer.SaleButton.transform);
			composer.SaleTimer = Make.Text("SaleTimer", composer.SaleButton.transform);
		}

		private static PopupChooseChest ChooseChest(string name, Transform ui)
		{
			// Called three times with different names, and each call builds an independent popup
			// with its own explosion, texts and buttons.
			var popup = Make.Ui<PopupChooseChest>(name, ui, false);
			var p = popup.transform;
			popup.ChestImage = Make.Image("ChestImage", p);
			popup.ChestName = Make.Local("ChestName", p);
			popup.NextChestButton = Make.Button("NextChestButton", p);
			popup.NextChestPrice = Make.Text("NextChestPrice", popup.NextChestButton.transform);
			popup.Explosion = Make.Ui<UIImageAnimator>("Explosion", p, false);
			// The UIImageAnimator gets an Image added to its own object, plus four blank frames.
			popup.Explosion.gameObject.AddComponent<Image>();
			popup.Explosion.Frames = Make.Blanks("Explosion", 4);
			popup.ChestCatReward = Make.Text("ChestCatReward", p);
			popup.ChestMoneyReward = Make.Text("ChestMoneyReward", p);
			popup.ChestProbabilityReward = Make.Text("ChestProbabilityReward", p);
			popup.UIGSMaterial = new Material("UIGrayScale");
			// TakeButton and CloseButton are built but not stored in any field; they exist only in
			// the hierarchy.
			Make.Button("TakeButton", p);
			Make.Button("CloseButton", p);
			return popup;
		}

		private static MinigamePanel MinigamePanel(Transform ui)
		{
			var panel = Make.Ui<MinigamePanel>("FinishMinigamePopup", ui, false);
			panel.MinigameIcon = Make.Image("MinigameIcon", panel.transform);
			panel.RewardAmount = Make.Text("RewardAmount", panel.transform);
			Make.Button("TakeButton", panel.transform);
			return panel;
		}

		private static PopupDailyReward DailyReward(Transform ui)
		{
			var popup = Make.Ui<PopupDailyReward>("DailyRewardPopup", ui, false);
			popup.PopupBody = Make.Image("PopupBody", popup.transform).gameObject;
			var body = popup.PopupBody.transform;
			// Four coin steps, each an Image with its own Check child. The four progress sprites
			// and four lock sprites below line up with these indices, and the chest is a separate
			// fifth step.
			popup.CoinsProgress = new Image[4];
			popup.CoinsProgressCheck = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				popup.CoinsProgress[i] = Make.Image("CoinsProgress" + i, body);
				popup.CoinsProgressCheck[i] = Make.Obj("Check", popup.CoinsProgress[i].transform, false);
			}
			popup.ChestProgress = Make.Image("ChestProgress", body);
			// CurrentReward hangs under CoinsRewardTitle, so it moves with that title object.
			popup.CoinsRewardTitle = Make.Obj("CoinsRewardTitle", body);
			popup.CurrentReward = Make.Text("CurrentReward", popup.CoinsRewardTitle.transform);
			popup.RewardTitleImage = Make.Image("RewardTitleImage", body);
			popup.ChestPrizeSprite = Make.Blank("ChestPrize");
			popup.ClaimButton = Make.Button("ClaimButton", body, false);
			popup.TimerText = Make.Text("TimerText", body);
			popup.CoinProgressSprites = Make.Blanks("CoinProgress", 4);
			popup.CoinProgressSpritesLock = Make.Blanks("CoinProgressLock", 4);
			popup.ChestRewardSprite = Make.Blank("ChestReward");
			popup.ChestRewardSpriteLock = Make.Blank("ChestRewardLock");
			Make.Button("CloseButton", body);
			return popup;
		}

		private static LocationMap LocationMap(Transform ui)
		{
			var map = Make.Ui<LocationMap>("MapScreen", ui, false);
			map.MapBackground = Make.Image("MapBackground", map.transform);
			// Nine pieces, one for each cat of a location and each entry in its MapSequence.
			map.MapPieces = new Image[9];
			for (int i = 0; i < 9; i++)
			{
				map.MapPieces[i] = Make.Image("MapPiece" + i, map.transform, false);
			}
			return map;
		}

		private static CollectionBar CollectionBar(Transform parent)
		{
			// Parented to the scene root rather than the overlay canvas, even though its parts are
			// UI Images.
			var bar = Make.Add<CollectionBar>("CatProgressbar", parent, false);
			bar.FillBar = Make.Image("FillBar", bar.transform);
			bar.Back = Make.Image("Back", bar.transform);
			bar.ButtonCollect = Make.Sprite("ButtonCollect", bar.transform, Vector3.zero, true, false).gameObject;
			bar.CoinPrefab = Engine.Asset(() => Make.Sprite("Coin", null, Vector3.zero).gameObject);
			return bar;
		}

		private static LocationScreen Screens(Transform parent, LocationTutorial tutorial, global::LocationScene composer, Canvas canvas)
		{
			var screens = Make.Add<LocationScreen>("Screens", parent);
			screens.Tutorial = tutorial;
			screens.Composer = composer;
			screens.OverlayCanvas = canvas;
			// FinalPlaceholder lives on the overlay canvas and carries its own background, a spine
			// anchor and a fixed "The end" text.
			screens.FinalPlaceholder = Make.Add<FinishScreen>("FinalPlaceholder", canvas.transform, false);
			screens.FinalPlaceholder.Background = Make.Sprite("Background", screens.FinalPlaceholder.transform, Vector3.zero);
			// SpineAnimation is stored only as a Transform anchor under the placeholder.
			screens.FinalPlaceholder.SpineAnimation = Make.Obj("SpineAnimation", screens.FinalPlaceholder.transform).transform;
			Make.Text("FinishText", screens.FinalPlaceholder.transform, "The end");
			return screens;
		}

		private static void BuildTutorial(LocationTutorial tutorial, Transform parent, Transform ui)
		{
			tutorial.TextUp = Make.Local("TextUp", ui);
			tutorial.TextDown = Make.Local("TextDown", ui);
			tutorial.GrayScale = new Material("GrayScale");
			tutorial.BlackFade = Make.Sprite("BlackFade", parent, new Vector3(0, 0, -2), false, false);
			// Empty arrays rather than null, so no tutorial cards are defined.
			tutorial.Cards = new GameObject[0];
			tutorial.CardsSubInfo = new GameObject[0];
			// Two more chest popups, separate from the controller's ChooseChestPopup.
			tutorial.PopupChest1 = ChooseChest("PopupChest1", ui);
			tutorial.PopupChest2 = ChooseChest("PopupChest2", ui);
			tutorial.TutorialChairsPopup = Make.Ui<PopupTutorialChairs>("TutorialChairsPopup", ui, false);
			tutorial.TutorialChestPopup = Make.Obj("TutorialChestPopup", ui, false);
			tutorial.SkipBreedingButton = Make.Button("SkipBreedingButton", ui, false);
			var comic = Make.Ui<PopupComicPage>("ComicExplainerPopup", ui, false);
			// The popup is 600x1200 while its Page is 600x2000, which is 800 taller than the popup
			// that holds it.
			comic.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 1200);
			comic.Page = Make.Ui<RectTransform>("Page", comic.transform);
			comic.Page.sizeDelta = new Vector2(600, 2000);
			comic.ContinueButton = Make.Button("ContinueButton", comic.transform).GetComponent<Image>();
			comic.ButtonText = Make.Text("ButtonText", comic.ContinueButton.transform, "Continue");
			tutorial.ComicExplainerPopup = comic;
			// Builder for the completed-map prefab: a sprite with CompletedMap, plus Frame and
			// Shine children.
			tutorial.ConnectedMap = Engine.Asset(() =>
			{
				var map = Make.Sprite("ConnectedMap", null, Vector3.zero, true).gameObject;
				map.AddComponent<CompletedMap>();
				Make.Sprite("Frame", map.transform, Vector3.zero);
				Make.Sprite("Shine", map.transform, Vector3.zero);
				return map;
			});
		}

		private static FinalRewards FinalSlide(Transform parent, GameObject chest)
		{
			var slide = Make.Add<FinalRewards>("FinalSlide", parent, false);
			var s = slide.transform;
			slide.gameObject.AddComponent<Collider2D>();
			slide.Container = Make.Obj("Container", s).transform;
			// One prefab per reward type, each built by RewardItemPrefab. The trailing .gameObject
			// takes the object from the returned RewardItem.
			slide.NewCatItem = Engine.Asset(() => RewardItemPrefab("NewCatItem", RewardItem.RewardType.NewCat)).gameObject;
			slide.OldCatItem = Engine.Asset(() => RewardItemPrefab("OldCatItem", RewardItem.RewardType.OldCat)).gameObject;
			slide.CoinsItem = Engine.Asset(() => RewardItemPrefab("CoinsItem", RewardItem.RewardType.Money)).gameObject;
			// Reuses the scene's chest instead of building a second one, so the slide and the play
			// field share one chest object.
			slide.Chest = chest.transform;
			slide.ChestGraphic = chest.GetComponent<SkeletonAnimation>();
			slide.TapTipText = Make.Text("TapTipText", s, "Tap!");
			slide.ChestsClosed = Make.Blanks("ChestClosed", 3);
			slide.ChestsOpened = Make.Blanks("ChestOpened", 3);
			slide.NextChest = Make.Image("NextChest", s);
			slide.ChestGlow = Make.Sprite("ChestGlow", s, Vector3.zero);
			slide.CloudObject = new[] { Make.Obj("Cloud0", s, false).transform, Make.Obj("Cloud1", s, false).transform };
			slide.BubbleParticles = Make.Obj("BubbleParticles", s, false);
			// DownBubbleParticles is a ParticleSystem child, while BubbleParticles is a plain
			// object.
			slide.DownBubbleParticles = Make.Add<ParticleSystem>("DownBubbleParticles", s).gameObject;
			return slide;
		}

		/// <summary>A reward of the slide: coins, a new cat (with its map piece) or a repeat cat.</summary>
		private static RewardItem RewardItemPrefab(string name, RewardItem.RewardType type)
		{
			var item = Make.Sprite(name, null, Vector3.zero, true).gameObject.AddComponent<RewardItem>();
			item.TypeOfReward = type;
			// IsNewCat is true only for NewCat and mirrors TypeOfReward.
			item.IsNewCat = type == RewardItem.RewardType.NewCat;
			item.Amount = Make.Add<TextMesh>("Amount", item.transform);
			item.CatSpine = Make.Add<SkeletonAnimation>("CatSpine", item.transform);
			item.CatSpine.gameObject.AddComponent<MeshRenderer>();
			var animator = Make.Add<ImageAnimator>("Sparkle", item.transform);
			animator.gameObject.AddComponent<SpriteRenderer>();
			animator.Frames = Make.Blanks("Sparkle", 3);
			// Only the new-cat item gets a map piece, one unit below its centre. Coin and
			// repeat-cat items leave MapPiece unset.
			if (type == RewardItem.RewardType.NewCat)
			{
				item.MapPiece = Make.Sprite("MapPiece", item.transform, new Vector3(0, -1, 0));
			}
			// The flying object is a SkeletonAnimation for repeat cats and a coin sprite for both
			// coins and new cats. Neither is parented to the item.
			item.CoinPrefab = type == RewardItem.RewardType.OldCat
				? Make.Add<SkeletonAnimation>("FlyingCat").gameObject
				: Make.Sprite("Coin", null, Vector3.zero).gameObject;
			return item;
		}
	}
}
