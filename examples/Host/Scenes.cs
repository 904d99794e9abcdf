/*
 * Builds every scene in code, plus the objects that survive scene loads, for the game's scripts to
 * find by name. start must run first: it fills the shared quad, cube and material that every
 * helper below reads, registers one builder per scene name with EngineLoop, builds the persistent
 * objects and loads the main menu. Each scene builder calls sceneBase for the camera, GUI manager
 * and core pivot, then adds elements through gui, panel, button and text. Many string names given
 * to the scripts' fields must match the m_name of an element built here, so renaming one side
 * means renaming the other.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.Scripts.Tutorial;

namespace Host
{
	/// <summary>
	/// Plays the engine's part: builds the persistent objects and each scene's objects in code, with
	/// the names and field values the game's scripts look up. Art and sound are blank placeholders.
	/// </summary>
	public static class Scenes
	{
		public const string MainMenu = "main_menu";
		public const string Location = "location";
		public const string Finish = "finish";
		/// <summary>
		/// Season order is shared with FullLevelCount, FreeLevelCount, the physics entries and the
		/// bundle music, all indexed by the same season number, so these arrays must stay the same
		/// length and order.
		/// </summary>
		public static readonly string[] Seasons = { "village", "city", "forest" };
		public static readonly int[] FullLevelCount = { 4, 4, 4 };
		/// <summary>
		/// With free set, start registers 3 + 2 + 2 = 7 level scenes instead of 4 + 4 + 4 = 12.
		/// </summary>
		public static readonly int[] FreeLevelCount = { 3, 2, 2 };

		/// <summary>
		/// BombManager's mask is 1 &lt;&lt; 9 = 512, so its layer tests see only objects on this
		/// layer; bombs sit on layer 10 and stay out of it.
		/// </summary>
		const int BlockLayer = 9;
		const int BombLayer = 10;
		/// <summary>
		/// GUI depth. Windows go at GuiZ - 1 = -6 and the fade at GuiZ - 2 = -7, nearer the camera
		/// at z -10 than ordinary elements at -5.
		/// </summary>
		const float GuiZ = -5;

		/// <summary>
		/// Set only in start and shared by every object built afterwards, so no scene builder may
		/// run before start.
		/// </summary>
		static Mesh s_quad;
		static Mesh s_cube;
		static Material s_material;

		/// <summary>
		/// A fresh start: the engine is reset, PlayerPrefs are read from prefs, the persistent
		/// objects are built and the main menu is loaded.
		/// </summary>
		public static void start(string prefs, bool free, bool amazon)
		{
			EngineLoop.Reset();
			PlayerPrefs.FilePath = prefs;
			// The prefs path is set first so the achievement data is read from that file.
			AchievementData.getInstance().restoreData();

			s_quad = new Mesh();
			// A unit square centred on the origin in the xy plane; the two triangles 0-1-2 and
			// 0-2-3 cover it, and each UV is its corner's position plus 0.5.
			s_quad.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0) };
			s_quad.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
			s_quad.triangles = new[] { 0, 1, 2, 0, 2, 3 };
			s_cube = new Mesh();
			List<Vector3> corners = new List<Vector3>();
			for (int i = 0; i < 8; i++)
			{
				// The low three bits of i pick each axis: i = 5 (binary 101) gives (0.5, -0.5,
				// 0.5).
				corners.Add(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
			}
			s_cube.vertices = corners.ToArray();
			// Twelve triangles, two for each of the six faces, using the corner numbering above.
			s_cube.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
			s_material = new Material(Shader.Find("Unlit/Transparent"));
			s_material.name = "blank";
			s_material.mainTexture = new Texture2D(256, 96);

			EngineLoop.RegisterScene(MainMenu, mainMenu);
			EngineLoop.RegisterScene(Location, location);
			EngineLoop.RegisterScene(Finish, finish);
			// Level scenes are named season, "_level_" and a two-digit index: the free village
			// gets village_level_00 to village_level_02.
			for (int season = 0; season < Seasons.Length; season++)
			{
				int count = free ? FreeLevelCount[season] : FullLevelCount[season];
				for (int i = 0; i < count; i++)
				{
					string name = Seasons[season] + "_level_" + i.ToString("00");
					// Only village_level_01 builds the tutorial briefing. first is declared inside
					// the loop, so each lambda captures its own copy rather than the last value.
					bool first = season == 0 && i == 1;
					EngineLoop.RegisterScene(name, () => level(first));
				}
			}

			// The persistent objects are built before the menu loads, so the menu's scripts find
			// LevelSystem, FontManager and the fade already in place.
			EngineLoop.Build(() => persistent(free, amazon));
			SceneManager.LoadScene(MainMenu);
			// One frame is run so the loaded menu is in place before start returns to the command
			// loop.
			EngineLoop.Frame();
		}

		/// <summary>
		/// Puts the game-wide managers on one "core" object and builds the fade overlay; the free
		/// and amazon flags reach only LevelSystem.
		/// </summary>
		static void persistent(bool free, bool amazon)
		{
			GameObject core = new GameObject("core");
			core.AddComponent<RenderQueueGroups>();
			core.AddComponent<GameStart>();
			core.AddComponent<SaveSystem>();
			core.AddComponent<UnityGameCenter>();
			core.AddComponent<OrientationAmazonDeviceController>();
			core.AddComponent<ScreenCapture>().path = "screens/";

			// Two settings sets: these lighter defaults, and a stricter set with a higher sleep
			// threshold and more solver iterations that lives on a prefab.
			PhysicsSettings defaults = core.AddComponent<PhysicsSettings>();
			defaults.m_sleepThreshold = 0.005f;
			defaults.m_contactOffset = 0.01f;
			defaults.m_solverIterations = 6;
			defaults.m_solverVelocityIterations = 1;
			GameObject levelPhysics = EngineLoop.Prefab(new GameObject("physics_level"));
			PhysicsSettings settings = levelPhysics.AddComponent<PhysicsSettings>();
			settings.m_sleepThreshold = 0.05f;
			settings.m_contactOffset = 0.02f;
			settings.m_solverIterations = 12;
			settings.m_solverVelocityIterations = 4;
			PhysicsSettingsController physics = core.AddComponent<PhysicsSettingsController>();
			physics.m_defaultSettings = defaults;
			physics.m_settings = new PhysicsSettingsController.SceneSettingContainer[Seasons.Length];
			for (int i = 0; i < Seasons.Length; i++)
			{
				// Each entry names a season's level 01 scene, e.g. "city_level_01", and pairs it
				// with the stricter settings; every entry points at the same prefab.
				physics.m_settings[i].m_sceneName = Seasons[i] + "_level_01";
				physics.m_settings[i].m_settings = settings;
			}

			GameObject store = new GameObject("store");
			store.AddComponent<Velralix.StoreTypeHolder>();
			store.AddComponent<Velralix.PromotionSystem>().ProductUrl = "https://example.org/promoted-game";
			// Kept across scene loads like the objects EngineLoop.Build creates.
			Object.DontDestroyOnLoad(store);

			LevelSystem levelSystem = core.AddComponent<LevelSystem>();
			levelSystem.m_isFreeVersion = free;
			levelSystem.m_isAmazonVersion = amazon;
			// These names must match the fade overlay and the labels built at the end of this
			// method.
			levelSystem.m_guiElementName = "fade";
			levelSystem.m_textAreaLevelName = "text_level";
			levelSystem.m_textAreaLoadingName = "text_loading";
			levelSystem.m_textAreaHSLevelName = "text_hs";
			levelSystem.m_textAreaRHSLevelName = "text_rhs";
			levelSystem.m_menuLevelName = MainMenu;
			levelSystem.m_locationLevelName = Location;
			levelSystem.m_finishLevelName = Finish;
			// The free and full versions end on the same scene.
			levelSystem.m_finishLevelNameFree = Finish;
			levelSystem.m_bundleLevelNames = Seasons;
			levelSystem.m_firstBundleName = Seasons[0];
			levelSystem.fullLevelCount = FullLevelCount;
			levelSystem.freeLevelCount = FreeLevelCount;
			levelSystem.m_delayLoadLevel = 1.5f;
			levelSystem.m_delayLoadNoLevel = 0.5f;
			levelSystem.m_androidGetFullLink = "https://example.org/store/full";
			levelSystem.m_amazonGetFullLink = "https://example.org/amazon/full";
			GameObject ads = EngineLoop.Prefab(new GameObject("ads"));
			ads.AddComponent<AdController>();
			// One ads prefab serves both lists.
			levelSystem.createPrafabs = new[] { ads };
			levelSystem.createFreeVersionPrafabs = new[] { ads };

			SoundManager sound = core.AddComponent<SoundManager>();
			sound.m_levelNames = new[] { MainMenu, Location };
			// Menu and location each get their own music prefab, built from the same name; the
			// bundle list below follows Seasons order.
			sound.m_musicPrefabsForLevel = new[] { music("music_menu"), music("music_menu") };
			sound.m_bundleLevelNames = Seasons;
			sound.m_musicPrefabsForBundles = new[] { music("music_village"), music("music_city"), music("music_forest") };

			FontManager fonts = core.AddComponent<FontManager>();
			// Must equal the Font's m_name below, or getDefaultFont, which shownText reads from,
			// has nothing to return.
			fonts.m_defaulFontName = "eng";
			fonts.m_pivotLocalPosition = new Vector3(0, 0, 100);
			Font font = core.AddComponent<Font>();
			font.m_name = "eng";
			font.m_filePath = "xml/font_eng";
			font.m_material = s_material;
			font.m_frameWidth = 16;
			font.m_frameHeight = 16;
			// 95 frames, the same count as the character codes 32 to 126 that Player.shownText
			// scans.
			font.m_frameCount = 95;
			font.m_size = new Vector2(16, 16);
			font.m_quadSize = new Vector2(0.4f, 0.4f);

			// The fade overlay and the loading labels stay from scene to scene.
			GuiElement fade = kept(gui("fade", null, new Vector3(0.5f, 0.5f, GuiZ - 2), new Vector3(14, 11, 1)));
			fade.m_isCreateCollider = false;
			AlphaController alpha = fade.gameObject.AddComponent<AlphaController>();
			alpha.m_startState = AlphaController.State.INVISIBLE;
			alpha.m_isSetChild = true;
			// LevelSystem shows and hides the labels itself.
			alpha.m_isAutoRenderer = false;
			// Faster than the scene faders, which use 4.
			alpha.m_speed = 6;
			fade.m_startVisibled = false;
			// The labels are children of the 14 x 11 fade, so local y 0.1 lands 1.1 world units
			// above its centre.
			kept(text("text_level", fade.transform, new Vector3(0, 0.1f, -0.1f), "Level "));
			kept(text("text_loading", fade.transform, new Vector3(0, -0.1f, -0.1f), "Loading"));
			kept(text("text_hs", fade.transform, new Vector3(-0.1f, -0.2f, -0.1f), "High score"));
			kept(text("text_rhs", fade.transform, new Vector3(0.1f, -0.2f, -0.1f), "0"));
		}

		/// <summary>
		/// Clears auto-destroy so the element stays across scene loads; only an element without a
		/// parent, here the fade, is hung under the core pivot, while its labels follow the fade.
		/// </summary>
		static GuiElement kept(GuiElement element)
		{
			element.m_isAutoDestroy = false;
			element.m_autoParentCorePivot = element.transform.parent == null;
			return element;
		}

		/// <summary>
		/// A silent music prefab whose 120-second clip does not start by itself.
		/// </summary>
		static GameObject music(string name)
		{
			GameObject go = EngineLoop.Prefab(new GameObject(name));
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip(name, 120);
			source.playOnAwake = false;
			return go;
		}

		static AudioClip clip(string name, float seconds)
		{
			// One channel at 1000 samples a second, so the sample count sets the length: 0.3
			// seconds gives 300 samples.
			return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
		}

		// ------------------------------------------------------------------ common scene parts

		/// <summary>Camera, GUI manager and core pivot, and the listeners every scene has.</summary>
		static GameObject sceneBase(string name)
		{
			GameObject cam = new GameObject("Main Camera");
			// The tag is what Camera.main finds, both for Player's screen maths and for
			// CameraController in levels.
			cam.tag = "MainCamera";
			Camera camera = cam.AddComponent<Camera>();
			camera.orthographic = true;
			// Orthographic size 5 shows 10 world units from the bottom of the screen to the top.
			camera.orthographicSize = 5;
			cam.transform.position = new Vector3(0, 0, -10);

			GameObject root = new GameObject(name);
			GameObject pivot = new GameObject("gui_core_pivot");
			pivot.transform.position = new Vector3(0, 0, GuiZ);
			// The pivot is the parent that GUI elements marked with m_autoParentCorePivot are hung
			// under.
			root.AddComponent<GuiManager>().m_guiCorePivot = pivot;
			root.AddComponent<GuiListener>();
			return root;
		}

		static GameObject quad(string name, Transform parent, Vector3 position, Vector3 scale)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<MeshFilter>().sharedMesh = s_quad;
			go.AddComponent<MeshRenderer>().sharedMaterial = s_material;
			// A parent makes position local; without one it is a world position. Scale is local
			// either way.
			if (parent)
			{
				go.transform.parent = parent;
				go.transform.localPosition = position;
			}
			else
			{
				go.transform.position = position;
			}
			go.transform.localScale = scale;
			return go;
		}

		/// <summary>
		/// A GUI element: top-level ones (no parent) are placed by screen fraction under the core
		/// pivot, children by local position.
		/// </summary>
		static GuiElement gui(string name, Transform parent, Vector3 position, Vector3 scale, bool visual = true)
		{
			// Non-visual elements are bare objects with no mesh or renderer, so Player's
			// visibility test never lists them.
			GameObject go = visual ? quad(name, parent, position, scale) : new GameObject(name);
			if (!visual)
			{
				go.transform.parent = parent;
				go.transform.localPosition = position;
			}
			GuiElement element = go.AddComponent<GuiElement>();
			element.m_name = name;
			// For a top-level element m_position holds screen fractions, e.g. (0.5, 0.85, -5).
			element.m_position = position;
			element.m_isLocalPosition = parent != null;
			element.m_autoParentCorePivot = parent == null;
			if (parent == null)
			{
				// The transform starts at the world origin with only the depth kept: (0.5, 0.85,
				// -5) becomes (0, 0, -5).
				go.transform.position = new Vector3(0, 0, position.z);
			}
			return element;
		}

		static GuiElement panel(string name, Transform parent, Vector3 position)
		{
			return gui(name, parent, position, Vector3.one, false);
		}

		static BL_Button button(string name, ButtonType type, Transform parent, Vector3 position)
		{
			// Every button starts 1 x 0.6; callers overwrite the scale where the parent's scale
			// would distort it.
			GuiElement element = gui(name, parent, position, new Vector3(1, 0.6f, 1));
			BL_Button button = element.gameObject.AddComponent<BL_Button>();
			button.m_type = type;
			button.m_limitScale = 0.1f;
			button.m_speedScaleDown = 1;
			button.m_speedScaleBack = 1;
			return button;
		}

		static GuiElement text(string name, Transform parent, Vector3 position, string value)
		{
			GuiElement element = gui(name, parent, position, Vector3.one);
			element.m_isCreateCollider = false;
			// The text area starts with its label; Player reads what its mesh shows instead.
			element.gameObject.AddComponent<TextArea>().m_text = value;
			return element;
		}

		static MoveController mover(GuiElement element, Vector3 hideOffset)
		{
			MoveController move = element.gameObject.AddComponent<MoveController>();
			move.m_hideOffset = hideOffset;
			// hideOffset is where the element goes when hidden, e.g. 12 units down for the main
			// menu.
			move.m_speed = 40;
			return move;
		}

		static AlphaController fader(GuiElement element, AlphaController.State start)
		{
			AlphaController alpha = element.gameObject.AddComponent<AlphaController>();
			alpha.m_startState = start;
			alpha.m_isSetChild = true;
			alpha.m_isAutoRenderer = true;
			// Faders start with speed 4; callers may lower it, as the logo does to 2.
			alpha.m_speed = 4;
			return alpha;
		}

		static SoundSource sound(GameObject go, string name, float seconds)
		{
			SoundSource source = go.AddComponent<SoundSource>();
			source.m_name = name;
			// Each source plays one silent clip of the given length, found by m_name, e.g.
			// "impact".
			source.m_clips = new[] { clip(name, seconds) };
			source.m_volume = 1;
			return source;
		}

		static Animation animation(GameObject go, params string[] clips)
		{
			Animation anim = go.AddComponent<Animation>();
			foreach (string name in clips)
			{
				// Every clip is half a second long.
				AnimationClip c = new AnimationClip().SetLength(0.5f);
				c.name = name;
				anim.AddClip(c, name);
				// The last clip added becomes the default: ("show", "hide") leaves "hide" as clip.
				anim.clip = c;
			}
			return anim;
		}

		// ------------------------------------------------------------------ main menu

		static void mainMenu()
		{
			GameObject root = sceneBase("main_menu_root");
			root.AddComponent<ScoreSystem>();
			root.AddComponent<PromotionController>();
			MainMenuInputListener listener = root.AddComponent<MainMenuInputListener>();
			// These names must match the panels and button built below.
			listener.m_moveGuiElementNames = new[] { "menu_main" };
			listener.m_menuOptiosName = "menu_options";
			listener.m_backButtonName = "but_back";

			GuiElement title = gui("game_title", null, new Vector3(0.5f, 0.85f, GuiZ), new Vector3(6, 1.5f, 1));
			gui("pic_free", title.transform, new Vector3(0.3f, -0.3f, -0.1f), new Vector3(0.3f, 0.3f, 1));

			Transform main = panel("menu_main", null, new Vector3(0.5f, 0.45f, GuiZ)).transform;
			// The main menu slides 12 units down when hidden; the promotion and options panels
			// slide 14 to the right.
			mover(main.GetComponent<GuiElement>(), new Vector3(0, -12, 0));
			button("but_play", ButtonType.SELECT_SEASON, main, new Vector3(0, 2, 0));
			button("but_options", ButtonType.MENU_OPTION, main, new Vector3(0, 1, 0));
			button("but_credits", ButtonType.CREDITS_INFO, main, new Vector3(0, 0, 0));
			button("but_achievements", ButtonType.ACHIEVEMENTS, main, new Vector3(-2, -1, 0));
			button("but_leaderboards", ButtonType.LEADERBOARDS, main, new Vector3(2, -1, 0));
			// The promotion button is also tagged, so it can be found by tag as well as by name.
			button("but_promotion", ButtonType.PROMOTION, main, new Vector3(0, -1, 0)).gameObject.tag = "PromotionButton";
			button("but_share_facebook", ButtonType.SHARE_FACEBOOK, main, new Vector3(-2, -2, 0));
			button("but_share_twitter", ButtonType.SHARE_TWITTER, main, new Vector3(0, -2, 0));
			button("but_share_vk", ButtonType.SHARE_VK, main, new Vector3(2, -2, 0));
			button("but_get_full", ButtonType.GET_FULL, main, new Vector3(-4, 2, 0));
			button("but_appstore", ButtonType.AD, main, new Vector3(-4, 1, 0));
			button("but_jalnolia_menu", ButtonType.JALNOLIA_LINK, main, new Vector3(4, 2, 0));

			GuiElement promotion = panel("menu_promotion", null, new Vector3(0.5f, 0.5f, GuiZ));
			mover(promotion, new Vector3(14, 0, 0));
			quad("promo_picture", promotion.transform, new Vector3(0, 1, 0), new Vector3(4, 2, 1));
			button("but_promotion_interstitial", ButtonType.PROMOTION_INTERSTITIAL, promotion.transform, new Vector3(0, -1.5f, 0));

			GuiElement options = panel("menu_options", null, new Vector3(0.5f, 0.5f, GuiZ));
			mover(options, new Vector3(14, 0, 0));
			// The title, reset button and volume rows start visible; the yes/no buttons and the
			// reset question start invisible.
			fader(text("text_option", options.transform, new Vector3(0, 2.5f, 0), "Options"), AlphaController.State.VISIBLE);
			fader(button("but_reset_game", ButtonType.RESET_GAME, options.transform, new Vector3(0, -2, 0)).GetComponent<GuiElement>(), AlphaController.State.VISIBLE);
			slider("volume_music", "sbut_music", ButtonType.MUSIC_VOLUME, options.transform, 1.2f);
			slider("volume_sound", "sbut_sound", ButtonType.SOUND_VOLUME, options.transform, -0.2f);
			fader(button("but_yes", ButtonType.YES, options.transform, new Vector3(-1.5f, -1, 0)).GetComponent<GuiElement>(), AlphaController.State.INVISIBLE);
			fader(button("but_no", ButtonType.NO, options.transform, new Vector3(1.5f, -1, 0)).GetComponent<GuiElement>(), AlphaController.State.INVISIBLE);
			fader(text("text_reset1", options.transform, new Vector3(0, 1, 0), "Reset the game?"), AlphaController.State.INVISIBLE);
			fader(text("text_reset2", options.transform, new Vector3(0, 0.4f, 0), "All progress is lost"), AlphaController.State.INVISIBLE);

			GuiElement credits = text("credits_info", null, new Vector3(0.5f, 0.5f, GuiZ), "Credits");
			fader(credits, AlphaController.State.INVISIBLE);
			// Credits and logo start hidden and fade in; the logo at GuiZ - 1 covers the menu when
			// shown.
			credits.m_startVisibled = false;

			GuiElement logo = gui("screen_logo", null, new Vector3(0.5f, 0.5f, GuiZ - 1), new Vector3(14, 11, 1));
			logo.m_isCreateCollider = false;
			fader(logo, AlphaController.State.INVISIBLE).m_speed = 2;
			logo.m_startVisibled = false;

			// The back button slides 4 units left when hidden.
			mover(button("but_back", ButtonType.BACK, null, new Vector3(0.1f, 0.1f, GuiZ)).GetComponent<GuiElement>(), new Vector3(-4, 0, 0));
		}

		/// <summary>A volume row: its label fades with the options, the slider knob sits inside it.</summary>
		static void slider(string row, string knob, ButtonType type, Transform parent, float y)
		{
			// A thin 3 x 0.1 row that has no collider of its own.
			GuiElement element = gui(row, parent, new Vector3(0, y, 0), new Vector3(3, 0.1f, 1));
			element.m_isCreateCollider = false;
			fader(element, AlphaController.State.VISIBLE);
			BL_Button slider = button(knob, type, element.transform, Vector3.zero);
			// Under the row's 3 x 0.1 scale, the knob's 0.15 x 3 makes about 0.45 x 0.3 in world
			// units.
			slider.transform.localScale = new Vector3(0.15f, 3, 1);
			slider.m_isSlider = true;
			slider.m_sliderLenght = 0.5f;
			slider.m_isUpWhenMouseUp = true;
			slider.m_isSignManual = false;
			slider.m_indexChildCheckableSign = 0;
			// The mute sign is the knob's only child, so child index 0 above refers to it; it
			// starts inactive.
			gui("mute_" + row, slider.transform, new Vector3(0, 1, -0.1f), Vector3.one).gameObject.SetActive(false);
		}

		// ------------------------------------------------------------------ season and level select

		static void location()
		{
			GameObject root = sceneBase("location_root");
			root.AddComponent<LocationInputListener>();

			GuiElement seasons = panel("select_seasons", null, new Vector3(0.5f, 0.5f, GuiZ));
			mover(seasons, new Vector3(0, 12, 0));
			for (int i = 0; i < Seasons.Length; i++)
			{
				// Three season buttons at x -3, 0 and 3, each carrying a lock icon that shakes
				// twice between scales 0.5 and 0.7.
				BL_Button season = button(Seasons[i], ButtonType.SELECT_SEASON, seasons.transform, new Vector3(-3 + 3 * i, 0, 0));
				GameObject locked = quad("lock", season.transform, new Vector3(0, 0, -0.1f), new Vector3(0.5f, 0.5f, 1));
				ScaleController shake = locked.AddComponent<ScaleController>();
				shake.m_iterationCount = 2;
				shake.m_upSpeedScale = 2;
				shake.m_downSpeedScale = 2;
				shake.m_maxLocalScale = new Vector3(0.7f, 0.7f, 0);
				shake.m_minLocalScale = new Vector3(0.5f, 0.5f, 0);
				shake.m_upMargeLocalScale = new Vector3(0.1f, 0.1f, 0);
				shake.m_downMargeLocalScale = new Vector3(0.1f, 0.1f, 0);
			}

			foreach (string season in Seasons)
			{
				// Level panels wait off screen; "start" brings them in.
				GuiElement levels = panel(season + "_levels", null, new Vector3(1.7f, 0.5f, GuiZ));
				mover(levels, new Vector3(-16, 0, 0));
				// Four level buttons for every season, even where the free version registers fewer
				// scenes; they sit at x -3, -1, 1, 3.
				for (int i = 0; i < 4; i++)
				{
					BL_Button level = button("select_" + i, ButtonType.SELECT_LEVEL, levels.transform, new Vector3(-3 + 2 * i, 0, 0));
					text("text_but_numLevel", level.transform, new Vector3(0, 0, -0.1f), "");
					string[] stars = { "star01_active", "star02_active", "star03_active", "star01_inactive", "star02_inactive", "star03_inactive" };
					for (int s = 0; s < stars.Length; s++)
					{
						// s % 3 gives x -0.3, 0, 0.3, so active and inactive stars share the same
						// three slots.
						quad(stars[s], level.transform, new Vector3(-0.3f + 0.3f * (s % 3), -0.5f, -0.1f), new Vector3(0.2f, 0.2f, 1));
					}
					quad("picture", level.transform, new Vector3(0, 0, -0.05f), new Vector3(0.9f, 0.9f, 1));
				}
				gui("pic_free_" + season, levels.transform, new Vector3(0, -2, 0), new Vector3(4, 0.5f, 1)).m_isCreateCollider = false;
			}

			button("but_get_full", ButtonType.GET_FULL, null, new Vector3(0.9f, 0.1f, GuiZ));
			mover(button("but_back", ButtonType.BACK, null, new Vector3(0.1f, 0.1f, GuiZ)).GetComponent<GuiElement>(), new Vector3(-4, 0, 0));
		}

		// ------------------------------------------------------------------ the end of the game

		static void finish()
		{
			sceneBase("finish_root");
			text("text_the_end", null, new Vector3(0.5f, 0.5f, GuiZ), "The end");
		}

		// ------------------------------------------------------------------ a level

		static void level(bool first)
		{
			GameObject root = sceneBase("level_root");
			// The camera controller exists only in levels; Player.show reports the view's size
			// only when it finds one.
			Camera.main.gameObject.AddComponent<CameraController>();
			root.AddComponent<DestructionSystem>();
			root.AddComponent<ExplosionManager>();
			root.AddComponent<BlockListener>();
			root.AddComponent<BombListener>();
			root.AddComponent<BlockManager>();
			BombManager bombs = root.AddComponent<BombManager>();
			// Bombs test only against blocks, from the layer mask described at BlockLayer.
			bombs.m_layerMask = 1 << BlockLayer;
			root.AddComponent<InputListener>().m_mainMenuLevelName = MainMenu;
			StateListener state = root.AddComponent<StateListener>();
			state.m_guiElementMenu = "menu_pause";
			state.m_guiElementLevelFinish = "level_finish";
			// These names must match the panels and buttons built later in this method and in
			// bombMenu.
			state.m_guiElementMove = new[] { "menu_bombs", "but_boom", "but_pause", "but_restart", "but_skip" };
			root.GetComponent<GuiListener>().m_guiLevelFinishName = "level_finish";
			root.AddComponent<ShowAdFullScreen>();

			// A wide backdrop far behind the play area at z 20, tagged so BackgroundLayerManager
			// finds it.
			GameObject background = quad("background", null, new Vector3(0, 0, 20), new Vector3(40, 20, 1));
			background.tag = "Background";
			BackgroundLayerManager layers = root.AddComponent<BackgroundLayerManager>();
			// The four layer arrays are parallel, with one entry per background tag.
			layers.m_backgroundTags = new[] { "Background" };
			layers.m_backgroundDeltaSpeed = new[] { new Vector3(0.5f, 0.5f, 0) };
			layers.m_backgroundDeltaSize = new[] { new Vector3(0.2f, 0.2f, 0) };
			layers.m_backgroundMove = new[] { Vector3.zero };

			GuiElement scoreText = text("score", null, new Vector3(0.5f, 0.95f, GuiZ), "0");
			ScoreSystem score = root.AddComponent<ScoreSystem>();
			// Matches the "score" text element built just above.
			score.m_nameTextArea = "score";
			score.m_guiAchievementName = "achievement_board";
			score.m_textNumAchievementName = "text_num_achiev";
			score.m_comboColorMiddle = Color.yellow;
			score.m_comboColorHigh = Color.red;
			// Combo and added-score texts are spawned from separate prefabs.
			score.m_prefabComboText = floatingText("combo_text");
			root.AddComponent<AddScoreShow>().m_prefabText = floatingText("add_score_text");

			GuiElement board = gui("achievement_board", null, new Vector3(0.5f, 0.75f, GuiZ), new Vector3(4, 1, 1));
			board.m_isCreateCollider = false;
			// Gets "show" and "hide" clips, with "hide" as the default.
			animation(board.gameObject, "show", "hide");
			sound(board.gameObject, "achievement", 1);
			text("text_num_achiev", board.transform, new Vector3(0, 0, -0.1f), "");

			GuiElement gauge = gui("fracture_gauge", null, new Vector3(0.2f, 0.95f, GuiZ), new Vector3(2, 0.2f, 1));
			gauge.m_isCreateCollider = false;
			// The fill quad sits inside the gauge, slightly nearer the camera.
			quad("fracture_fill", gauge.transform, new Vector3(0, 0, -0.1f), Vector3.one).AddComponent<ScaleFracture>();

			bombMenu(bombs);
			BL_Button skip = button("but_skip", ButtonType.SKIP_LEVEL, null, new Vector3(0.68f, 0.92f, GuiZ));
			foreach (BL_Button hiding in new[] { button("but_boom", ButtonType.BOOM, null, new Vector3(0.92f, 0.1f, GuiZ)),
				button("but_pause", ButtonType.PAUSE, null, new Vector3(0.92f, 0.92f, GuiZ)),
				button("but_restart", ButtonType.RESTART, null, new Vector3(0.8f, 0.92f, GuiZ)), skip })
			{
				// The boom button hides 3 units down; pause, restart and skip hide 3 units up.
				mover(hiding.GetComponent<GuiElement>(), new Vector3(0, hiding.m_type == ButtonType.BOOM ? -3 : 3, 0));
			}
			ButtonSkipLevel skipLevel = skip.gameObject.AddComponent<ButtonSkipLevel>();
			skipLevel.m_button = skip;
			// The skip label is recoloured white or grey through this text area.
			skipLevel.m_textArea = text("text_skip", skip.transform, new Vector3(0, 0, -0.1f), "Skip").GetComponent<TextArea>();
			skipLevel.m_textNormalColor = Color.white;
			skipLevel.m_textDisableColor = Color.grey;
			skipLevel.m_backgroundDisableColor = Color.grey;

			GuiElement pause = gui("menu_pause", null, new Vector3(0.5f, 0.5f, GuiZ - 1), new Vector3(6, 5, 1));
			pause.m_isCreateCollider = false;
			pause.m_startVisibled = false;
			// Pause buttons stack at local y 0.3, 0.1, -0.1, -0.3, which are fractions of the
			// panel's height of 5.
			button("but_play", ButtonType.PLAY, pause.transform, new Vector3(0, 0.3f, -0.1f));
			button("restart_menu", ButtonType.RESTART, pause.transform, new Vector3(0, 0.1f, -0.1f));
			button("but_seasons", ButtonType.SELECT_SEASON, pause.transform, new Vector3(0, -0.1f, -0.1f));
			BL_Button option = button("but_pause_option", ButtonType.PAUSE_OPTION, pause.transform, new Vector3(0, -0.3f, -0.1f));
			// Child 0 of the option button is the sign quad added next.
			option.m_indexChildCheckableSign = 0;
			quad("sign", option.transform, new Vector3(0, 0, -0.1f), new Vector3(0.5f, 0.5f, 1));
			foreach (BL_Button item in pause.GetComponentsInChildren<BL_Button>())
			{
				// The panel's scale would blow each button up over its neighbours.
				item.transform.localScale = new Vector3(0.15f, 0.1f, 1);
			}

			levelFinish();

			// Every level has a Briefing component; only the first gets steps, the others an empty
			// list.
			if (first)
			{
				briefing(root);
			}
			else
			{
				Briefing none = root.AddComponent<Briefing>();
				none.m_briefingNames = new string[0];
			}

			blocks();
		}

		static GameObject floatingText(string name)
		{
			// A floating text prefab with an empty mesh filter for its text area to fill;
			// m_isSetPosition is off, so it keeps the position it is given.
			GameObject prefab = EngineLoop.Prefab(new GameObject(name));
			prefab.AddComponent<MeshFilter>();
			prefab.AddComponent<MeshRenderer>().sharedMaterial = s_material;
			prefab.transform.position = new Vector3(0, 0, GuiZ - 0.5f);
			GuiElement element = prefab.AddComponent<GuiElement>();
			element.m_name = name;
			element.m_isSetPosition = false;
			element.m_isCreateCollider = false;
			prefab.AddComponent<TextArea>();
			return prefab;
		}

		static void bombMenu(BombManager bombs)
		{
			// At x fraction 0.08 near the left edge; hiding slides it 3 units left.
			GuiElement menuElement = panel("menu_bombs", null, new Vector3(0.08f, 0.5f, GuiZ));
			mover(menuElement, new Vector3(-3, 0, 0));
			ButtonLMenu menu = menuElement.gameObject.AddComponent<ButtonLMenu>();
			menu.m_name = "bombs";
			menu.m_type = ButtonMenuType.BOMB_BUTTON;
			menu.m_buttonOffset = 1.2f;

			// The selection frame prefab starts invisible and has no collider.
			GameObject frame = EngineLoop.Prefab(quad("frame", null, Vector3.zero, new Vector3(1.2f, 1.2f, 1)));
			fader(frame.AddComponent<GuiElement>(), AlphaController.State.INVISIBLE);
			frame.GetComponent<GuiElement>().m_isCreateCollider = false;
			frame.AddComponent<FrameBombButton>().m_relPosition = new Vector3(0, 0, -0.1f);
			menuElement.gameObject.AddComponent<BombButtonController>().m_prefabFrameOfButton = frame;

			// types and stock are parallel: two dynamite, one bomb and one powder are placed in
			// the scene.
			BombType[] types = { BombType.DYNAMITE, BombType.BOMB, BombType.POWDER };
			int[] stock = { 2, 1, 1 };
			for (int t = 0; t < types.Length; t++)
			{
				// Button names come from the lower-cased type name, e.g. "but_dynamite";
				// BoomLandConvert picks the button type.
				BL_Button button = Scenes.button("but_" + types[t].ToString().ToLower(), BoomLandConvert.convert(types[t]), menuElement.transform, Vector3.zero);
				button.m_guiElement = button.GetComponent<GuiElement>();
				BombButton bombButton = button.gameObject.AddComponent<BombButton>();
				bombButton.m_bombType = types[t];
				bombButton.m_numPoint = 5;
				// Each bomb button carries its own 500-point AddScore and "add_score" sound.
				button.gameObject.AddComponent<AddScore>().m_score = 500;
				sound(button.gameObject, "add_score", 0.5f);
				for (int p = 0; p < 5; p++)
				{
					// Five pips, one for each of m_numPoint, at x -0.4, -0.2, 0, 0.2, 0.4.
					quad("pip_" + p, button.transform, new Vector3(-0.4f + 0.2f * p, -0.4f, -0.1f), new Vector3(0.1f, 0.1f, 1));
				}

				GameObject prefab = EngineLoop.Prefab(bomb(types[t], Vector3.zero));
				// One prefab per type, added in the order of types.
				bombs.m_bombPrefabs.Add(prefab);
				for (int i = 0; i < stock[t]; i++)
				{
					// Stock bombs wait at y -30, far below the 10-unit-tall view centred on the
					// origin.
					bomb(types[t], new Vector3(0, -30, 0));
				}
			}
		}

		static void levelFinish()
		{
			// Unscaled, so the children sit in world units: GuiListener shifts the restart and
			// season buttons by 2.6 along x when there is no next level to offer.
			GuiElement window = gui("level_finish", null, new Vector3(0.5f, 0.5f, GuiZ - 1), Vector3.one);
			window.m_isCreateCollider = false;
			window.m_startVisibled = false;
			// Marked as the level-finish window, the element GuiListener's m_guiLevelFinishName
			// also names.
			window.m_elementType = GuiElementType.LEVEL_FINISH;
			UpdateWindowComplete complete = window.gameObject.AddComponent<UpdateWindowComplete>();
			complete.m_guiAnimElmNewHeightScoreName = "new_high_score";
			// One second before the final completed or failed sound.
			complete.m_timeFinalSoundCompleted = 1;
			complete.m_timeFinalSoundFailed = 1;
			sound(window.gameObject, "star", 0.3f);
			sound(window.gameObject, "completed", 2);
			sound(window.gameObject, "failed", 2);

			Transform t = window.transform;
			// Next, restart and seasons sit at x 2.6, 0 and -2.6.
			button("but_next", ButtonType.NEXT_LEVEL, t, new Vector3(2.6f, -2.1f, -0.1f));
			// InputListener lets only "restart_menu" restart outside play.
			button("restart_menu", ButtonType.RESTART, t, new Vector3(0, -2.1f, -0.1f));
			button("but_seasons_finish", ButtonType.SELECT_SEASON, t, new Vector3(-2.6f, -2.1f, -0.1f));
			text("levelComplete", t, new Vector3(0, 2.4f, -0.1f), "Level complete");
			text("yourPercent", t, new Vector3(0, 0.6f, -0.1f), "");
			text("minPercent", t, new Vector3(0, 0, -0.1f), "Need 90%");
			text("realYourScore", t, new Vector3(0, -0.6f, -0.1f), "");
			text("realHighScore", t, new Vector3(0, -1.2f, -0.1f), "");
			gui("pic_star_active", t, new Vector3(0, 1.5f, -0.05f), new Vector3(4, 0.6f, 1)).m_isCreateCollider = false;
			gui("pic_star_inactive", t, new Vector3(0, 1.5f, -0.05f), new Vector3(4, 0.6f, 1)).m_isCreateCollider = false;
			for (int i = 1; i <= 3; i++)
			{
				// Stars 1 to 3 at x -1.2, 0 and 1.2, with the active and inactive forms
				// overlapping.
				GuiElement on = gui(i + "_star_active", t, new Vector3(-2.4f + 1.2f * i, 1.5f, -0.1f), new Vector3(0.8f, 0.6f, 1));
				on.m_isCreateCollider = false;
				on.m_disabledAutoEnable = true;
				// Active stars start hidden.
				on.m_startVisibled = false;
				gui(i + "_star_inactive", t, new Vector3(-2.4f + 1.2f * i, 1.5f, -0.1f), new Vector3(0.8f, 0.6f, 1)).m_isCreateCollider = false;
			}

			// The record banner at GuiZ - 2 is nearer the camera than the finish window at GuiZ -
			// 1.
			GuiElement record = gui("new_high_score", null, new Vector3(0.5f, 0.8f, GuiZ - 2), new Vector3(3, 1, 1));
			record.m_isCreateCollider = false;
			animation(record.gameObject, "Take 001");
			sound(record.gameObject, "high_score", 1);
		}

		static void briefing(GameObject root)
		{
			Briefing briefing = root.AddComponent<Briefing>();
			briefing.m_briefingNames = new[] { "brief_place", "brief_boom", "brief_powder", "brief_place_powder" };
			briefing.m_meetBombName = "meet_bomb";
			foreach (string name in briefing.m_briefingNames)
			{
				// Each step shows its own name with spaces, e.g. "brief place", and starts hidden.
				GuiElement step = text(name, null, new Vector3(0.5f, 0.3f, GuiZ), name.Replace('_', ' '));
				step.m_startVisibled = false;
			}
			GuiElement meet = gui("meet_bomb", null, new Vector3(0.5f, 0.5f, GuiZ - 1), new Vector3(6, 4, 1));
			meet.m_isCreateCollider = false;
			meet.m_startVisibled = false;
			// The button that closes the meet-bomb window.
			button("but_meet_out", ButtonType.MEET_OUT, meet.transform, new Vector3(0, -0.3f, -0.1f));
		}

		// ------------------------------------------------------------------ blocks, bombs, bonus box

		static ParticleSystemController particles(GameObject go, string name)
		{
			// Each call makes its own prefab, so every object has separate particle prefabs.
			GameObject prefab = EngineLoop.Prefab(new GameObject("particles_" + name));
			prefab.AddComponent<ParticleSystem>().SetDuration(0.5f);
			ParticleSystemController controller = go.AddComponent<ParticleSystemController>();
			controller.m_name = name;
			controller.m_particleSystemPrefab = new[] { prefab };
			return controller;
		}

		static GameObject cube(string name, Transform parent, Vector3 position, Vector3 scale)
		{
			GameObject go = quad(name, parent, position, scale);
			// Swaps only the mesh, keeping the quad's material and placement.
			go.GetComponent<MeshFilter>().sharedMesh = s_cube;
			return go;
		}

		static GameObject body(string name, Vector3 position, Vector3 scale, int layer, float mass, float fragility)
		{
			GameObject go = cube(name, null, position, scale);
			go.layer = layer;
			go.AddComponent<BoxCollider>();
			go.AddComponent<Rigidbody>().mass = mass;
			// fragility becomes the damage controller's level; mass goes to the rigidbody.
			go.AddComponent<DamageController>().m_levelDamage = fragility;
			return go;
		}

		static GameObject bomb(BombType type, Vector3 position)
		{
			GameObject go = body("bomb_" + type.ToString().ToLower(), position, new Vector3(0.5f, 0.5f, 0.5f), BombLayer, 5, 1);
			BombExplosionController explosion = go.AddComponent<BombExplosionController>();
			// Only BOMB waits on its burning fuse; dynamite and powder explode at once.
			explosion.m_immediatelyExplode = type != BombType.BOMB;
			if (type == BombType.BOMB)
			{
				GameObject fuse = quad("fuse", go.transform, Vector3.zero, Vector3.one);
				animation(fuse, "burn");
				explosion.m_animatedObject = fuse;
			}
			particles(go, "explosion");
			particles(go, "impact");
			sound(go, "explosion", 1);
			sound(go, "impact", 0.3f);
			sound(go, "fuze", 0.5f);
			Bomb bomb = go.AddComponent<Bomb>();
			bomb.m_type = type;
			bomb.m_meshRenderer = go;
			bomb.m_isDestroyAfterExplosion = true;
			bomb.m_soundExpName = "explosion";
			bomb.m_soundImpactName = "impact";
			bomb.m_commonLengthExplosion = 0.5f;
			// Powder pushes with 80 against 150 for the others, over the same radius of 4 with 16
			// rays.
			bomb.m_power = type == BombType.POWDER ? 80 : 150;
			bomb.m_radius = 4;
			bomb.m_rayCount = 16;
			// The placement probes reach the cube's half size, so a bomb nudged out of a block
			// ends clear of its face.
			bomb.m_availableCreateFactorXY = 0.48f;
			bomb.m_availableCreateFactorXY_2 = 0.48f;
			return go;
		}

		static Block block(string name, Block.BlockType type, Vector3 position, Vector3 scale, float fragility)
		{
			// Blocks weigh 50 against 5 for bombs and 10 for the bonus box.
			GameObject go = body(name, position, scale, BlockLayer, 50, fragility);
			go.AddComponent<DynamicMassController>();
			particles(go, "dust");
			sound(go, "fracture", 0.5f);
			sound(go, "impact", 0.3f);
			Block block = go.AddComponent<Block>();
			block.m_blockType = type;
			block.m_soundFractureName = "fracture";
			block.m_soundImpactName = "impact";
			return block;
		}

		static void blocks()
		{
			// Breaks into two pieces.
			Block wood = block("wood_block", Block.BlockType.WOOD, new Vector3(-2, -2, 0), new Vector3(1, 1, 1), 2);
			GameObject broken = EngineLoop.Prefab(new GameObject("wood_block_broken"));
			for (int i = 0; i < 2; i++)
			{
				// Two halves at x -0.25 and 0.25, each 0.5 wide, covering the unit block; 1.6
				// deep.
				cube("piece_" + i, broken.transform, new Vector3(-0.25f + 0.5f * i, 0, 0), new Vector3(0.5f, 1, 1.6f)).layer = BlockLayer;
			}
			wood.m_meshBrokenPrefab = broken;

			// A glass block at the centre with fragility 4, twice the wood's.
			block("glass_block", Block.BlockType.GLASS, new Vector3(0, -2, 0), new Vector3(1, 1, 1), 4);

			// Too large to split: it bursts into dust at zero strength. One dynamite beside it
			// throws it out of the play area whole; a second blast breaks it.
			Block rock = block("rock_block", Block.BlockType.ROCK, new Vector3(2.5f, -2, 0), new Vector3(1.8f, 1, 1), 1);
			rock.gameObject.AddComponent<DependingMassFromSize>();

			// Uncounted scenery, taller than the closest view: the wheel zooms between the limits
			// and the view pans up and down.
			block("stone_column", Block.BlockType.ROCK, new Vector3(-5, 3.25f, 0), new Vector3(1, 11.5f, 1), 1).m_isConsideredForDestruction = false;

			// The bonus box sits at the origin on the block layer, so bombs' layer tests see it
			// too.
			GameObject box = body("bonus_box", new Vector3(0, 0, 0), new Vector3(0.6f, 0.6f, 0.6f), BlockLayer, 10, 4);
			box.AddComponent<DynamicMassController>();
			particles(box, "dust");
			sound(box, "fracture", 0.3f);
			sound(box, "impact", 0.3f);
			BonusBox bonus = box.AddComponent<BonusBox>();
			bonus.m_bombType = BombType.DYNAMITE;
			// The icon that flies to the button grows from scale 0.2 to 0.6 at speed 8.
			bonus.m_prefabBomb = EngineLoop.Prefab(quad("bonus_icon", null, Vector3.zero, Vector3.one));
			bonus.m_beginScale = 0.2f;
			bonus.m_finishScale = 0.6f;
			bonus.m_moveSpeedToButton = 8;
			bonus.m_soundFractureName = "fracture";
			bonus.m_soundImpactName = "impact";
		}
	}
}
