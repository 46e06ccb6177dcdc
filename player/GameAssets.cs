/*
 * Creates the game's data assets and registers them with Engine: four world map textures, a
 * metainfo byte grid marking each location's circle on them, the one map type, and four locations
 * with nine cats, map pieces and blank chest art each. Register builds all of these in order and
 * must run before SpecialCat, because it allocates that method's cache. Both minigame infos are
 * built once per Register call and shared by all four locations. Each cat's and minigame's prefab
 * is passed to Engine.Asset as a builder lambda.
 */
using System;
using Minigame.Scratch;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
	/// <summary>
	/// The assets the editor would hold: four locations of nine cats each with their minigames,
	/// the map type, the world map textures and the metainfo that maps each location's area on
	/// them. Art is blank.
	/// </summary>
	public static class GameAssets
	{
		/// <summary>
		/// Indexed by location id 0–3. The English name also forms each location's asset path: id 1
		/// registers as Locations/Beach.
		/// </summary>
		public static readonly string[] NamesEng = { "Garden", "Beach", "Forest", "Mountains" };
		public static readonly string[] NamesRu = { "Сад", "Пляж", "Лес", "Горы" };
		public const string MapTypeName = "Default";
		public const int MapSize = 240;

		/// <summary>Each location's area on the world map texture, as fractions of its size.</summary>
		public static readonly Vector2[] AreaCentres = { new Vector2(0.25f, 0.25f), new Vector2(0.75f, 0.25f), new Vector2(0.25f, 0.75f), new Vector2(0.75f, 0.75f) };
		/// <summary>
		/// The centres are 0.5 apart and the radius is 0.18, so no two circles overlap and each
		/// metainfo block belongs to at most one location.
		/// </summary>
		public const float AreaRadius = 0.18f;

		/// <summary>The map offset that brings each area under the pin (MapController centres 0.07 higher).</summary>
		public static Vector2[] MapCenters
		{
			// Builds a new array on every read. Garden's centre (0.25, 0.25) becomes (0, -0.07),
			// and Beach's (0.75, 0.25) becomes (0.5, -0.07).
			get { return Array.ConvertAll(AreaCentres, c => new Vector2(c.x - 0.25f, c.y - 0.25f - 0.07f)); }
		}

		public static Texture2D[] MapTextures { get; private set; }

		private static Cat[] _specialCats;

		public static void Register()
		{
			// Two slots, for CatIDs 10 and 11. Calling Register again drops any special cats
			// already built.
			_specialCats = new Cat[2];
			MapTextures = new Texture2D[4];
			for (int i = 0; i < 4; i++)
			{
				MapTextures[i] = new Texture2D(MapSize, MapSize) { name = "World " + i };
			}
			Engine.RegisterAsset("metainfo", new TextAsset(Metainfo()));
			var type = ScriptableObject.CreateInstance<MapType>();
			type.ID = 0;
			type.Name = MapTypeName;
			Engine.RegisterAsset("Map/Types/" + MapTypeName, type);
			var minigames = new[] { CardsInfo(), ScratchInfo() };
			for (int i = 0; i < 4; i++)
			{
				var location = BuildLocation(i, minigames);
				Engine.RegisterAsset("Locations/" + location.NameEng, location);
				// Per-location art path: for id 0 this is Locations/Garden/Default/Background.
				Engine.RegisterAsset($"Locations/{location.NameEng}/{MapTypeName}/Background", Make.Blank("Background"));
				Engine.RegisterAsset($"Locations/{location.NameEng}/{MapTypeName}/chest shadow", Make.Blank("chest shadow"));
			}
		}

		/// <summary>One byte per 3x3 block of the map texture: location + 1 inside its area, 0 elsewhere.</summary>
		private static byte[] Metainfo()
		{
			// 240 / 3 gives 80 blocks per side and 6400 bytes, stored row-major at x + y * 80.
			// Block (20, 20) samples (0.256, 0.256), about 0.009 from Garden's centre, so it gets
			// 1. Block (0, 0) samples (0.006, 0.006), about 0.35 away, so it stays 0.
			int size = MapSize / 3;
			var bytes = new byte[size * size];
			for (int y = 0; y < size; y++)
			{
				for (int x = 0; x < size; x++)
				{
					for (int i = 0; i < AreaCentres.Length; i++)
					{
						// The + 0.5 samples the centre of each block rather than its corner.
						if ((new Vector2((x + 0.5f) / size, (y + 0.5f) / size) - AreaCentres[i]).magnitude < AreaRadius)
						{
							bytes[x + y * size] = (byte)(i + 1);
						}
					}
				}
			}
			return bytes;
		}

		private static Location BuildLocation(int id, MinigameInfo[] minigames)
		{
			var location = ScriptableObject.CreateInstance<Location>();
			location.LocationID = id;
			location.NameEng = NamesEng[id];
			location.NameRu = NamesRu[id];
			location.name = location.NameEng;
			// Cat ids restart at 0 in every location, so ids 0–8 repeat across the four locations.
			// Only the English names carry the location to tell them apart.
			location.CatsList = new Cat[9];
			for (int c = 0; c < 9; c++)
			{
				location.CatsList[c] = BuildCat(c, $"{NamesEng[id]} cat {c + 1}", $"Кот {c + 1}");
			}
			// The bubbles offer up to four minigames: the cards and the scratch ticket take turns.
			location.Minigames = new[] { minigames[0], minigames[1], minigames[0], minigames[1] };
			location.MapBackground = Make.Blank("MapBackground");
			location.MapPieces = Make.Blanks("MapPiece", 9);
			// Each of 0–8 appears exactly once, one entry per map piece.
			location.MapSequence = new byte[] { 4, 0, 8, 2, 6, 1, 7, 3, 5 };
			location.ChestSkelton = Skeleton("Chest " + id);
			location.ChestImages = Make.Blanks("ChestImage", 3);
			return location;
		}

		/// <summary>The sale chests' cats (CatIDs 10 and 11).</summary>
		public static Cat SpecialCat(int catId)
		{
			// CatID 10 maps to slot 0 and 11 to slot 1. Any other id falls outside the two-slot
			// array and throws IndexOutOfRangeException. A cat is built on its first request, and
			// the same instance is returned after that.
			int index = catId - 10;
			if (_specialCats[index] == null)
			{
				_specialCats[index] = BuildCat(catId, "Special cat " + (index + 1), "Особый кот " + (index + 1));
			}
			return _specialCats[index];
		}

		public static SkeletonDataAsset Skeleton(string name)
		{
			var skeleton = ScriptableObject.CreateInstance<SkeletonDataAsset>();
			skeleton.name = name;
			return skeleton;
		}

		/// <summary>A cat: the asset, and its prefab with CatAnimator, LocationCat, a collider, the two bubbles and the selection glow.</summary>
		private static Cat BuildCat(int catId, string nameEng, string nameRu)
		{
			var cat = ScriptableObject.CreateInstance<Cat>();
			cat.CatID = catId;
			cat.NameEng = nameEng;
			cat.NameRu = nameRu;
			cat.name = nameEng;
			// Every cat starts locked, special ones included.
			cat.IsLocked = true;
			cat.CatSkeleton = Skeleton(nameEng);
			cat.CatPortrait = Make.Blank(nameEng);
			cat.CatPrefab = Engine.Asset(() =>
			{
				var go = Make.Obj("Cat" + catId);
				go.AddComponent<MeshRenderer>();
				go.AddComponent<SkeletonAnimation>();
				go.AddComponent<Collider2D>();
				go.AddComponent<CatAnimator>();
				var locationCat = go.AddComponent<LocationCat>();
				// Bubble adds a SkeletonAnimation to each bubble, which is why GetComponent finds
				// one here.
				var minigameBubble = Bubble<CatMinigameBubble>("MinigameBubble", go.transform);
				minigameBubble.BubblesAnimation = minigameBubble.GetComponent<SkeletonAnimation>();
				minigameBubble.Renderer = minigameBubble.GetComponent<SpriteRenderer>();
				var chestBubble = Bubble<CatChestBubble>("ChestBubble", go.transform);
				chestBubble.BubblesAnimation = chestBubble.GetComponent<SkeletonAnimation>();
				chestBubble.Renderer = chestBubble.GetComponent<SpriteRenderer>();
				locationCat.MinigameBubbles = minigameBubble;
				locationCat.ChestBubbles = chestBubble;
				locationCat.SelectionGlow = Make.Sprite("SelectionGlow", go.transform, Vector3.zero, false, false).gameObject;
				return go;
			});
			return cat;
		}

		private static T Bubble<T>(string name, Transform cat) where T : Component
		{
			// Both bubbles sit at the same offset, up and to the right of the cat.
			var bubble = Make.Sprite(name, cat, new Vector3(0.6f, 1.2f, 0), true, false);
			bubble.gameObject.AddComponent<SkeletonAnimation>();
			return bubble.gameObject.AddComponent<T>();
		}

		private static MinigameInfo Info(string eng, string ru, string descriptionEng, string descriptionRu)
		{
			var info = ScriptableObject.CreateInstance<MinigameInfo>();
			info.name = eng;
			info.NameEnglish = eng;
			info.NameRussian = ru;
			info.DescriptionEnglish = descriptionEng;
			info.DescriptionRussian = descriptionRu;
			info.MinigameTutorial = Make.Blank(eng + " tutorial");
			info.MinigameBigImage = Make.Blank(eng + " big");
			info.MinigameImage = Make.Blank(eng);
			return info;
		}

		/// <summary>The cards game: two layouts of face-down cards.</summary>
		private static MinigameInfo CardsInfo()
		{
			var info = Info("Cards", "Карточки", "Find the pairs", "Найди пары");
			info.Reward = "50";
			info.MinigameObject = Engine.Asset(() =>
			{
				var game = Make.Add<CardController>("CardsGame");
				game.CardFaces = Make.Blanks("CardFace", 4);
				Make.Ui<Canvas>("CardsCanvas", game.transform);
				// Two layouts, of 6 and 8 cards. Cards fill three columns at x -1.5, 0 and 1.5,
				// with rows starting at y 2.5 and stepping down by 2. Card 7 of the 8-card layout
				// lands at (0, -1.5).
				int[] counts = { 6, 8 };
				game.Games = new Transform[counts.Length];
				for (int l = 0; l < counts.Length; l++)
				{
					var layout = Make.Obj("Layout" + l, game.transform, false).transform;
					for (int c = 0; c < counts[l]; c++)
					{
						var card = Make.Sprite("Card" + c, layout, new Vector3(-1.5f + 1.5f * (c % 3), 2.5f - 2f * (c / 3), 0), true);
						card.gameObject.AddComponent<Card>();
					}
					game.Games[l] = layout;
				}
				return game.gameObject;
			});
			return info;
		}

		/// <summary>The scratch ticket: nine cells over their values.</summary>
		private static MinigameInfo ScratchInfo()
		{
			var info = Info("Scratch", "Лотерея", "Scratch three cells", "Сотри три клетки");
			info.Reward = "25-3000";
			info.MinigameObject = Engine.Asset(() =>
			{
				var game = Make.Obj("ScratchTicket");
				var controller = game.AddComponent<ScratchController>();
				controller.ScratchMaterial = new Material("Scratch");
				var ticket = game.AddComponent<ScratchMiniGame>();
				ticket.LotteryTicket = Make.Sprite("LotteryTicket", game.transform, Vector3.zero);
				ticket.TicketLocale = Make.Blanks("Ticket", 2);
				ticket.ValueSprites = Make.Blanks("Value", 2);
				ticket.Cells = new ScratchCell[9];
				ticket.Values = new SpriteRenderer[9];
				for (int i = 0; i < 9; i++)
				{
					// A 3x3 grid with 1.5 spacing, and cell 4 at the centre (0, 0). Each cover
					// cell sits a further 0.1 toward negative z than the value it hides.
					var place = new Vector3(-1.5f + 1.5f * (i % 3), 1.5f - 1.5f * (i / 3), -0.1f);
					ticket.Values[i] = Make.Sprite("Value" + i, game.transform, place);
					var cell = Make.Sprite("Cell" + i, game.transform, place + new Vector3(0, 0, -0.1f), true).gameObject.AddComponent<ScratchCell>();
					// All nine cells share the one ScratchController and its material.
					cell.Controller = controller;
					ticket.Cells[i] = cell;
				}
				return game;
			});
			return info;
		}
	}
}
