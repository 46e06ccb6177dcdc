/*
 * Builds the main scene's controllers: the currency Converter, a ServiceLocator with a child
 * camera, the tutorial, shop and top bar, ads, music, sales, notifications, the world map, the
 * popups and the tutorial finger. Build runs the helpers in a set order: the shop exists before
 * the top bar that stores it, and the sales and map steps read from GameAssets, whose Register
 * must already have run. Music clips are filled by reflection over MusicController's public
 * fields.
 */
using System.Reflection;
using CurrencyConversion;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
	/// <summary>
	/// The main scene: ServiceLocator with its camera, the services it finds, the shop, the sales,
	/// the world map, the popups, the converter and the tutorial finger. Only the objects and
	/// fields that the code reads; art is blank.
	/// </summary>
	public static class MainSceneBuilder
	{
		public static void Build()
		{
			// The converter wakes first, so it reads the cached rates before the profile's first-start wipe.
			Make.Add<Converter>("Converter");
			var locator = Make.Add<ServiceLocator>("ServiceLocator");
			var camera = Make.Add<Camera>("Main Camera", locator.transform);
			// The camera is a child of the locator, 10 units back on z.
			camera.transform.localPosition = new Vector3(0, 0, -10);

			var tutorial = Make.Add<TutorialController>("TutorialController");
			tutorial.TutorialMapPieces = Make.Blanks("TutorialMapPiece", 2);

			// BuildShop returns the shop so BuildTopbar can hand it to SceneController.ShopInApp.
			// Swapping these two lines would leave no shop to pass.
			var shop = BuildShop();
			BuildTopbar(shop);
			Make.Add<AdsController>("AdsController");
			BuildMusic();
			BuildSales();
			Make.Add<NotificationController>("NotificationController").BigIcon = new Texture2D(1, 1) { name = "BigIcon" };
			BuildMap();
			BuildPopups();
			// The finger sprite has no parent and sits two units down and one toward negative z.
			Make.Sprite("Finger", null, new Vector3(0, -2, -1)).gameObject.AddComponent<Finger>();
		}

		private static void BuildTopbar(InappScreen shop)
		{
			var scene = Make.Add<SceneController>("SceneController");
			var canvas = Make.Ui<Canvas>("Topbar", scene.transform);
			scene.MoneyText = Make.Text("MoneyText", canvas.transform);
			scene.Settings = Make.Ui<SettingsScreen>("Settings", canvas.transform);
			// SettingsButton is filled with the Button component found on the object Make.Button
			// returns.
			scene.SettingsButton = Make.Button("SettingsButton", canvas.transform).GetComponent<Button>();
			scene.OfflinePopup = Make.Obj("OfflinePopup", canvas.transform, false);
			Make.Text("OfflineText", scene.OfflinePopup.transform, "No connection");
			scene.ShopInApp = shop;
		}

		private static InappScreen BuildShop()
		{
			// The shop has no parent. Its chests, popups and close button all hang under it.
			var shop = Make.Ui<InappScreen>("ShopInApp", null, false);
			var t = shop.transform;
			shop.PriceText = new Text[3];
			shop.Chests = new RectTransform[3];
			shop.BaseImages = new Image[3];
			// Three chest slots, each a RectTransform with a base Image and a price Text at the
			// same index.
			for (int i = 0; i < 3; i++)
			{
				shop.Chests[i] = Make.Ui<RectTransform>("Chest" + i, t);
				shop.BaseImages[i] = Make.Image("Base" + i, shop.Chests[i]);
				shop.PriceText[i] = Make.Text("PriceText" + i, shop.Chests[i]);
			}
			shop.ImageTitle = Make.Ui<RectTransform>("ImageTitle", t);
			shop.BlurMaterial = new Material("Blur");
			shop.BlurEffect = Make.Add<StaticBlur>("BlurEffect", t);
			// Four base sprites and four tint colours: one more than the three chest slots.
			shop.BaseSprites = Make.Blanks("ShopBase", 4);
			shop.TintColors = new[] { Color.white, Color.green, Color.blue, Color.yellow };
			shop.StarSparks = Make.Transforms("StarSpark", t, 2);
			shop.PointSparks = Make.Transforms("PointSpark", t, 2);
			shop.LightEffects = Make.Transforms("LightEffect", t, 1);
			Make.Button("CloseShop", t);

			var warning = Make.Ui<PopupBuyPremium>("PopupWarning", t, false);
			warning.PopupBody = Make.Image("PopupBody", warning.transform).gameObject;
			shop.PopupWarning = warning;

			var premium = Make.Ui<PopupPremiumChest>("PopupPremiumChest", t, false);
			// The premium popup keeps a back-reference to the shop that contains it.
			premium.InappScreen = shop;
			premium.PopupBody = Make.Image("PopupBody", premium.transform);
			var body = premium.PopupBody.transform;
			premium.ChestImage = Make.Image("ChestImage", body);
			premium.PriceText = Make.Text("PriceText", body);
			premium.RewardCoinsText = Make.Text("RewardCoinsText", body);
			premium.ChestNameText = Make.Local("ChestNameText", body);
			premium.RewardCatsText = Make.Local("RewardCatsText", body);
			premium.ChestSprites = Make.Blanks("PremiumChest", 3);
			// Index i of the three sprites, the English strings and the Russian strings describes
			// the same chest: 1, 2 and 4 new cats.
			premium.EnglishChestStrings = new[] { "+1 new cat", "+2 new cats", "+4 new cats" };
			premium.RussianChestStrings = new[] { "+1 новый кот", "+2 новых кота", "+4 новых кота" };
			return shop;
		}

		private static void BuildMusic()
		{
			var music = Make.Add<MusicController>("MusicController");
			music.Theme = Make.Add<AudioSource>("Theme", music.transform);
			music.Effects = Make.Add<AudioSource>("Effects", music.transform);
			music.Roll = Make.Add<AudioSource>("Roll", music.transform);
			// Every public instance field typed exactly as AudioClip gets its own clip, named
			// after the field. Array fields such as StepSounds don't match this check and are set
			// separately below, and the three AudioSource fields are left alone.
			foreach (var field in typeof(MusicController).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (field.FieldType == typeof(AudioClip))
				{
					field.SetValue(music, new AudioClip(field.Name));
				}
			}
			music.StepSounds = new[] { new AudioClip("steps_grass") };
		}

		private static void BuildSales()
		{
			var sales = Make.Add<SalesController>("SalesController");
			// Ids 10 and 11 are the only two the GameAssets cache holds. The two icon sprites and
			// two glow sprites line up with them.
			sales.SpecialCats = new[] { GameAssets.SpecialCat(10), GameAssets.SpecialCat(11) };
			sales.ChestIconSprites = Make.Blanks("SaleChestIcon", 2);
			sales.ChestGlowSprites = Make.Blanks("SaleChestGlow", 2);
			var popup = Make.Ui<PopupSales>("PopupSales", sales.transform, false);
			popup.PriceText = Make.Text("PriceText", popup.transform);
			popup.TimerText = Make.Text("TimerText", popup.transform);
			Make.Button("BuyButton", popup.transform);
			sales.PopupSales = popup;
		}

		private static void BuildMap()
		{
			// One material serves as both the controller's WorldCurveShader and the builder's
			// WorldMaterial.
			var material = new Material("WorldCurve");
			var map = Make.Add<MapController>("MapController");
			map.WorldCurveShader = material;
			map.MapScene = Make.Obj("MapScene", map.transform);
			map.Space = Make.Sprite("Space", map.MapScene.transform, Vector3.zero).gameObject;
			// MapCenters builds a fresh array on this read, so the controller does not share its
			// array with GameAssets.
			map.CenterPositionOffsets = GameAssets.MapCenters;
			map.TutorialMessage = Make.Obj("TutorialMessage", map.MapScene.transform, false);
			map.TutorialMessageText = Make.Local("TutorialMessageText", map.TutorialMessage.transform);

			var builder = Make.Add<MapBuilder>("MapBuilder", map.transform);
			// The four world textures from GameAssets, which are null unless Register ran first.
			// Pieces and PiecePosition stay empty and of equal length.
			builder.Map = GameAssets.MapTextures;
			builder.Pieces = new Texture2D[0];
			builder.PiecePosition = new Vector2[0];
			builder.WorldMaterial = material;
			map.Builder = builder;

			var pin = Make.Ui<InfoPin>("InfoPin", map.MapScene.transform, false);
			// Four locked and four unlocked images, one per location.
			pin.LockedLocationImages = Make.Blanks("LockedLocation", 4);
			pin.UnlockedLocationImages = Make.Blanks("UnlockedLocation", 4);
			pin.LocationName = Make.Local("LocationName", pin.transform);
			pin.CollectedText = Make.Local("CollectedText", pin.transform);
			pin.LocationImage = Make.Image("LocationImage", pin.transform);
			pin.LockedLocationButton = Make.Button("LockedLocationButton", pin.transform);
			pin.UnLockedLocationButton = Make.Button("UnLockedLocationButton", pin.transform);
			map.InfoPin = pin;

			var locked = Make.Ui<LockedMapPopup>("LockedMapPopup", map.MapScene.transform, false);
			locked.NameText = Make.Local("NameText", locked.transform);
			locked.ProgressBar = Make.Image("ProgressBar", locked.transform);
			locked.ProgressText = Make.Text("ProgressText", locked.transform);
		}

		private static void BuildPopups()
		{
			var popups = Make.Add<PopupController>("PopupController");
			// Both panels share one layout: a localized text and a VideoButton that no field
			// keeps.
			popups.NotEnoughMoneyPanel = NotEnough("NotEnoughMoneyPanel", popups.transform);
			popups.NotEnoughFishPanel = NotEnough("NotEnoughFishPanel", popups.transform);
		}

		private static NotEnoughPanel NotEnough(string name, Transform parent)
		{
			var panel = Make.Ui<NotEnoughPanel>(name, parent, false);
			panel.PopupText = Make.Local("PopupText", panel.transform);
			Make.Button("VideoButton", panel.transform);
			return panel;
		}
	}
}
