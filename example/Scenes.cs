// The scenes and prefabs Unity would read from the game's scene and prefab assets, built in code:
// object trees of the game's scripts with their serialized fields set, buttons and toggles wired to
// the methods a scene wires. Missing art is a blank placeholder (a resource path nobody registers).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CubedSnake;
using CubedSnake.Controllers;
using CubedSnake.Data;
using CubedSnake.Managers;
using CubedSnake.Managers.Input;
using CubedSnake.Objects;

namespace Example
{
    /// <summary>
    /// Builds every scene and prefab as object trees in code. RegisterPrefabs runs once and keeps
    /// the prefab roots in static fields; each scene builder then hands those roots to its scripts
    /// as asset fields. A builder makes its objects under inactive roots, sets their fields through
    /// Add, and activates the roots as its last step.
    /// </summary>
    public static class Scenes
    {
        /// <summary>True while the prefabs are built: new objects are then assets.</summary>
        private static bool buildingPrefabs;

        /// <summary>
        /// Prefab roots kept from RegisterPrefabs. Scene builders pass them as the "...Asset" and
        /// dialog fields, and snake also becomes the network player prefab.
        /// </summary>
        private static GameObject dialog, gamemodePanel, highscorePanel, inventoryItemPanel, noItemsText, shopItemPanel, musicPanel,
            achievementPanel, friendRequestPanel, friendStatusPanel, matchRequestPanel, foundUserPanel, dPad, joystick, snake, explosion;

        /// <summary>Registers the prefabs (the ones gamemodes name as resources too) and a builder for each scene.</summary>
        public static void RegisterAll()
        {
            // The prefabs are built once, here, before SceneManager can call any scene builder,
            // because the builders read the static prefab fields.
            RegisterPrefabs();
            SceneManager.RegisterScene("IntroScene", Intro);
            SceneManager.RegisterScene("LoadingScene", Loading);
            SceneManager.RegisterScene("MainMenuScene", MainMenu);
            // Three scenes share one builder and differ only in title, button and action. The
            // online highscore scene passes true to the same method the offline one calls with
            // false.
            SceneManager.RegisterScene("GamemodesScene", () => GamemodeList("Gamemodes", "StartButton", "Start", manager => manager.StartSelectedGamemode()));
            SceneManager.RegisterScene("HighscoresScene", () => GamemodeList("Highscores", "ShowButton", "Show", manager => manager.ShowHighscoreForSelectedGamemode(false)));
            SceneManager.RegisterScene("OnlineHighscoreScene", () => GamemodeList("Online highscores", "ShowButton", "Show", manager => manager.ShowHighscoreForSelectedGamemode(true)));
            SceneManager.RegisterScene("HighscoreScene", Highscore);
            SceneManager.RegisterScene("InventoryScene", Inventory);
            SceneManager.RegisterScene("ShopScene", Shop);
            SceneManager.RegisterScene("MusicScene", Music);
            SceneManager.RegisterScene("AchievementsScene", Achievements);
            SceneManager.RegisterScene("OptionsScene", Options);
            SceneManager.RegisterScene("MultiplayerLobbyScene", MultiplayerLobby);
            SceneManager.RegisterScene("GameScene", Game);
            // Both game scenes use the same builder, so they get identical object trees.
            SceneManager.RegisterScene("MultiplayerGameScene", Game);
        }

        // ---- helpers ----

        private static TranslationObjectScript T(string name) { return Resources.Load<TranslationObjectScript>("Translations/" + name); }
        /// <summary>
        /// The same three translations, in the same order, are given to every field that turns a
        /// difficulty into text: the highscore panel, match requests and the options selection.
        /// </summary>
        private static TranslationObjectScript[] Difficulties() { return new[] { T("Easy"), T("Medium"), T("Hard") }; }

        /// <summary>A scene root, inactive until filled so that Awake and OnEnable see the fields.</summary>
        private static GameObject Root(string name, bool ui = true)
        {
            // UI roots get their RectTransform when they are created. Non-UI roots, such as World
            // or NetworkManager, keep a plain Transform.
            GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            // Each builder ends with SetActive(true) on its roots. A root left inactive hides its
            // whole tree from scripts and also from Program's Find and Screen.
            go.SetActive(false);
            return go;
        }

        /// <summary>A child of a scene object, or (while the prefabs are built) a prefab asset or its child.</summary>
        private static GameObject Node(string name, Transform parent, bool ui = true)
        {
            GameObject go;
            // While prefabs are built, Engine.Prefab makes the object, and a UI node gets its
            // RectTransform afterwards because that call takes only a name and a parent.
            if (buildingPrefabs)
            {
                go = Engine.Prefab(name, parent);
                if (ui) go.AddComponent<RectTransform>();
            }
            else
            {
                go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
                // With false as the second argument, local values are kept as set rather than
                // adjusted to keep world values. A null parent leaves the object as a root.
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        /// <summary>
        /// Returns the same object so that hiding can wrap a Node or Button call inline.
        /// </summary>
        private static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

        /// <summary>Adds (or takes the required) component and sets its serialized fields: name, value, name, value ...</summary>
        private static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            // Reusing an existing component lets one Add set fields on a component made earlier:
            // the controller that Panel adds, the second Add in UserPanel, or a component a script
            // requires.
            T component = go.GetComponent<T>() ?? go.AddComponent<T>();
            // fields must alternate a name string and a value. Each pair goes to Engine.Set, which
            // sets that serialized field by name, so a field name that is spelled wrong only shows
            // up at that call.
            for (int i = 0; i < fields.Length; i += 2) Engine.Set(component, (string)fields[i], fields[i + 1]);
            return component;
        }

        private static Text Label(string name, Transform parent, string text = "")
        {
            // Every button, and the toggle in Options, gets a Text child, which is what
            // Program.Find matches in its text passes and what Screen prints.
            Text label = Node(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        private static Button Button(string name, Transform parent, string label, UnityAction onClick)
        {
            // The label child is always named "Label", so buttons are told apart by their object
            // name or by their label text.
            Button button = Node(name, parent).AddComponent<Button>();
            Label("Label", button.transform, label);
            // Prefab buttons pass null here and are wired by Wire instead. Scene buttons bind a
            // method of a component that already exists, which is why builders add their managers
            // before the buttons that call them.
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        private static InputField InputBox(string name, Transform parent) { return Node(name, parent).AddComponent<InputField>(); }

        /// <summary>A prefab's wiring of an event to a method of its own tree (see PersistentCall).</summary>
        private static void Wire(Component source, string eventName, Object target, string method, string argument = null)
        {
            // The wiring is itself a component whose source, event, target, method and argument
            // are set through Add like any other field. The dialog passes "true" or "false" as
            // text to PressButton; the other calls pass no argument.
            Add<PersistentCall>(source.gameObject, "source", source, "eventName", eventName, "target", target, "method", method, "argument", argument);
        }

        /// <summary>A list panel: a toggle on the root whose value goes to the controller's ValueChanged.</summary>
        private static T Panel<T>(string name, out Toggle toggle) where T : MonoBehaviour
        {
            // Only RegisterPrefabs calls this, so with a null parent the node becomes a prefab
            // root.
            GameObject go = Node(name, null);
            toggle = go.AddComponent<Toggle>();
            T controller = go.AddComponent<T>();
            // Each panel's toggle change goes to its controller's ValueChanged. The callers'
            // following Add then reuses the same controller and also hands it this toggle.
            Wire(toggle, "onValueChanged", controller, "ValueChanged");
            return controller;
        }

        /// <summary>A mesh renderer with its (placeholder) material.</summary>
        private static Renderer Mesh(GameObject go, string material)
        {
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = Resources.Load<Material>("Materials/" + material);
            return renderer;
        }

        /// <summary>
        /// Builders that take input create one EventSystem each; the Loading scene has none.
        /// </summary>
        private static void Events() { new GameObject("EventSystem").AddComponent<EventSystem>(); }

        /// <summary>A MainMenuManagerScript without dialogs: the other menus' buttons use its Show methods to move on.</summary>
        private static MainMenuManagerScript Navigation(Transform parent) { return Node("Navigation", parent).AddComponent<MainMenuManagerScript>(); }

        private static AchievementPanelControllerScript AchievementPanel(string name, Transform parent)
        {
            // Serves both the AchievementPanel prefab, with a null parent while prefabs are built,
            // and the notice inside a scene's Achievements root.
            GameObject go = Node(name, parent);
            go.AddComponent<Image>();
            return Add<AchievementPanelControllerScript>(go,
                "titleText", Label("Title", go.transform), "descriptionText", Label("Description", go.transform),
                "pointsText", Label("Points", go.transform), "progressText", Label("Progress", go.transform),
                "iconImage", Node("Icon", go.transform).AddComponent<Image>(),
                "genericAchievementSprite", Resources.Load<Sprite>("Sprites/GenericAchievement"),
                "secretAchievementSprite", Resources.Load<Sprite>("Sprites/SecretAchievement"),
                "achievedTranslation", T("Achieved"), "achievedOfTranslation", T("AchievedOf"), "achievedSecondsTranslation", T("AchievedSeconds"));
        }

        // ---- prefabs ----

        private static void RegisterPrefabs()
        {
            // From here to the reset at the end of this method, every Node, Label and Button
            // without a scene parent is a prefab asset.
            buildingPrefabs = true;
            dialog = Node("DialogPanel", null);
            Image background = dialog.AddComponent<Image>();
            GameObject titlePanel = Node("TitlePanel", dialog.transform);
            // The title panel's Image is added inline, inside the argument list, so it exists
            // before Add hands it over as a field.
            DialogControllerScript dialogController = Add<DialogControllerScript>(dialog, "backgroundPanel", background,
                "titlePanel", titlePanel.AddComponent<Image>(), "titleText", Label("Title", titlePanel.transform),
                "descriptionText", Label("Description", dialog.transform));
            // Yes and No both call PressButton, told apart only by the argument "true" or "false".
            Wire(Button("YesButton", dialog.transform, "Yes", null), "onClick", dialogController, "PressButton", "true");
            Wire(Button("NoButton", dialog.transform, "No", null), "onClick", dialogController, "PressButton", "false");

            Toggle toggle;
            // Panel adds the toggle and the controller. The Add below finds that same controller
            // and fills in its texts, its icon and the toggle.
            gamemodePanel = Panel<GamemodePanelControllerScript>("GamemodePanel", out toggle).gameObject;
            Add<GamemodePanelControllerScript>(gamemodePanel, "toggle", toggle, "gamemodeNameText", Label("Name", gamemodePanel.transform),
                "descriptionText", Label("Description", gamemodePanel.transform), "iconImage", Node("Icon", gamemodePanel.transform).AddComponent<Image>());

            // The highscore rows have no toggle, so they are not built through Panel and cannot be
            // selected.
            highscorePanel = Node("HighscorePanel", null);
            Add<HighscoreTextControllerScript>(highscorePanel, "nameText", Label("Name", highscorePanel.transform),
                "sizeText", Label("Size", highscorePanel.transform), "scoreText", Label("Score", highscorePanel.transform),
                "difficultyText", Label("Difficulty", highscorePanel.transform), "difficultyTranslations", Difficulties());

            inventoryItemPanel = Panel<InventoryItemPanelController>("InventoryItemPanel", out toggle).gameObject;
            Add<InventoryItemPanelController>(inventoryItemPanel, "toggle", toggle, "titleText", Label("Title", inventoryItemPanel.transform),
                "descriptionText", Label("Description", inventoryItemPanel.transform), "quantityText", Label("Quantity", inventoryItemPanel.transform),
                "iconImage", Node("Icon", inventoryItemPanel.transform).AddComponent<Image>());
            // A Label with a null parent, so this text is a prefab asset of its own, for the
            // inventory to show when it has no items.
            noItemsText = Label("NoItemsAvailableText", null, "No items yet. Buy some in the shop.").gameObject;

            // Besides the usual panel fields, shop rows get two colors for bought and available
            // items and five type translations.
            shopItemPanel = Panel<ShopItemPanelControllerScript>("ShopItemPanel", out toggle).gameObject;
            shopItemPanel.AddComponent<Image>();
            Add<ShopItemPanelControllerScript>(shopItemPanel, "toggle", toggle,
                "titleText", Label("Title", shopItemPanel.transform), "descriptionText", Label("Description", shopItemPanel.transform),
                "priceText", Label("Price", shopItemPanel.transform), "iconImage", Node("Icon", shopItemPanel.transform).AddComponent<Image>(),
                "boughtColor", Color.green, "availableColor", Color.white,
                "typeTranslations", new[] { T("SnakeSkin"), T("StageSkin"), T("SnakeColorModifier"), T("StageColorModifier"), T("DeathAnimation") });

            musicPanel = Panel<MusicMenuItemPanelControllerScript>("MusicPanel", out toggle).gameObject;
            Add<MusicMenuItemPanelControllerScript>(musicPanel, "toggle", toggle, "titleText", Label("Title", musicPanel.transform),
                "descriptionText", Label("Description", musicPanel.transform), "authorText", Label("Author", musicPanel.transform));

            // The AchievementsMenu lists copies of this prefab. The notice in each scene is a
            // separate copy built by the same helper.
            achievementPanel = AchievementPanel("AchievementPanel", null).gameObject;

            // All four user panels share a toggle, an avatar and a name; the extra pairs passed in
            // go to the same controller.
            friendRequestPanel = UserPanel<FriendRequestPanelControllerScript>("FriendRequestPanel");
            friendStatusPanel = UserPanel<FriendStatusPanelControllerScript>("FriendStatusPanel", "onlineColor", Color.green, "offlineColor", new Color(0.5f, 0.5f, 0.5f, 1f));
            friendStatusPanel.AddComponent<Image>();
            matchRequestPanel = UserPanel<MatchRequestPanelControllerScript>("MatchRequestPanel", "difficultyTranslations", Difficulties());
            // A second Add on the same controller, because the difficulty label has to exist under
            // the panel before it can be passed as a field.
            Add<MatchRequestPanelControllerScript>(matchRequestPanel, "difficultyText", Label("Difficulty", matchRequestPanel.transform));
            foundUserPanel = UserPanel<FoundUserPanelControllerScript>("FoundUserPanel");

            // The D-pad buttons get no listeners here; DPadManagerScript receives them as fields.
            dPad = Node("DPad", null);
            Add<DPadManagerScript>(dPad, "upButton", Button("DPadUp", dPad.transform, "Up", null), "downButton", Button("DPadDown", dPad.transform, "Down", null),
                "leftButton", Button("DPadLeft", dPad.transform, "Left", null), "rightButton", Button("DPadRight", dPad.transform, "Right", null));
            joystick = Node("Joystick", null);
            joystick.AddComponent<Image>();

            // explosion stays in a field for the Game scene's ExplosionManagerScript.
            // DeathExplosion is reached only through its resource path.
            explosion = Node("Explosion", null, false);
            explosion.AddComponent<ParticleSystem>();
            GameObject deathExplosion = Node("DeathExplosion", null, false);
            deathExplosion.AddComponent<ParticleSystem>();
            Resources.Register("Prefabs/DeathExplosion", deathExplosion);

            // One BodyPart prefab is shared as bodyPartAsset by both the player snake and the AI
            // snake.
            GameObject bodyPart = Node("BodyPart", null, false);
            Mesh(bodyPart, "Snake");
            bodyPart.AddComponent<Animator>();
            bodyPart.AddComponent<BodyPartControllerScript>();
            // The player snake is kept for the NetworkManager's playerPrefab; the AI snake is
            // reached only by its resource path.
            snake = Snake("Snake", true, bodyPart);
            Resources.Register("Prefabs/AISnake", Snake("AISnake", false, bodyPart));

            // Arguments are name, kind, effect, cubes, score and multiColorIsGreen. For example,
            // InversePellet gives the Inverse effect for 5, adds 2 cubes and scores 20. RedPellet
            // is the only pellet built with multiColorIsGreen false.
            Pellet("Pellet", EPellet.Pellet, EEffect.None, 1, 10, true);
            Pellet("InversePellet", EPellet.Effect, EEffect.Inverse, 2, 20, true);
            Pellet("GhostPellet", EPellet.Effect, EEffect.Ghost, 2, 20, true);
            Pellet("GreenPellet", EPellet.Pellet, EEffect.None, 1, 10, true);
            Pellet("RedPellet", EPellet.Pellet, EEffect.None, 1, 10, false);

            GameObject meteorite = Node("Meteorite", null, false);
            Mesh(meteorite, "Meteorite");
            // The curve rises linearly from 0 to 1, and animationTime is 2.
            Add<MeteoriteControllerScript>(meteorite, "animationCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)), "animationTime", 2f);
            GameObject spawner = Node("MeteoriteSpawner", null, false);
            // The spawner object carries both the spawn manager and a clock; the meteorite prefab
            // is passed to it as meteoriteAsset.
            MeteoriteSpawnManagerScript spawnManager = Add<MeteoriteSpawnManagerScript>(spawner, "meteoriteAsset", meteorite, "height", 64f);
            // onTick gets a new UnityEvent here because Wire, on the next line, names that event
            // on the clock.
            ClockControllerScript clock = Add<ClockControllerScript>(spawner, "time", 3f, "onTick", new UnityEvent());
            Wire(clock, "onTick", spawnManager, "SpawnMeteorite");
            Resources.Register("Prefabs/MeteoriteSpawner", spawner);
            // Back to scene objects: from now on Node parents new objects into scenes instead of
            // making assets.
            buildingPrefabs = false;
        }

        /// <summary>
        /// The constraint lets the four panel controllers share this helper and its three common
        /// fields.
        /// </summary>
        private static GameObject UserPanel<T>(string name, params object[] fields) where T : AvatarImageControllerScript
        {
            Toggle toggle;
            GameObject go = Panel<T>(name, out toggle).gameObject;
            Add<T>(go, "toggle", toggle, "avatarImage", Node("Avatar", go.transform).AddComponent<Image>(), "nameText", Label("Name", go.transform));
            Add<T>(go, fields);
            return go;
        }

        private static GameObject Snake(string name, bool isPlayer, GameObject bodyPart)
        {
            GameObject go = Node(name, null, false);
            Mesh(go, "Snake");
            Add<SnakeControllerScript>(go, "isPlayer", isPlayer, "bodyPartAsset", bodyPart,
                "playerEatAudioClip", Resources.Load<AudioClip>("Audio/PlayerEat"), "enemyEatAudioClip", Resources.Load<AudioClip>("Audio/EnemyEat"),
                "playerPowerUpAudioClip", Resources.Load<AudioClip>("Audio/PlayerPowerUp"), "enemyPowerUpAudioClip", Resources.Load<AudioClip>("Audio/EnemyPowerUp"),
                "playerDieAudioClip", Resources.Load<AudioClip>("Audio/PlayerDie"), "enemyDieAudioClip", Resources.Load<AudioClip>("Audio/EnemyDie"));
            // Each name becomes a field name and a resource path. "PerfectPlay", for example, sets
            // the perfectPlayAchievement field from "Achievements/PerfectPlay".
            foreach (string achievement in new[] { "PerfectPlay", "RngGod", "TeleportationIsNotYourFriend", "FeedingFrenzy", "ThisIsSnake", "TimeToDieEarly", "WatchOutForYourTail" })
                Add<SnakeControllerScript>(go, char.ToLower(achievement[0]) + achievement.Substring(1) + "Achievement", Resources.Load<AchievementObjectScript>("Achievements/" + achievement));
            return go;
        }

        private static void Pellet(string name, EPellet pellet, EEffect effect, uint cubes, long score, bool multiColorIsGreen)
        {
            GameObject go = Node(name, null, false);
            Mesh(go, name);
            // Only pellets with an effect get an effectTime, 5; plain pellets get 0. The mesh's
            // material has the same name as the pellet.
            Add<PelletControllerScript>(go, "pellet", pellet, "effect", effect, "effectTime", effect != EEffect.None ? 5f : 0f,
                "cubes", cubes, "score", score, "multiColorIsGreen", multiColorIsGreen);
            // Registered under "Prefabs/" plus the name, so each pellet is reached by its resource
            // path.
            Resources.Register("Prefabs/" + name, go);
        }

        // ---- scenes ----

        private static void Intro()
        {
            // Intro and MainMenu both build the notice root; the summary on AchievementsNotice
            // tells what happens to a second copy.
            Events();
            AchievementsNotice();
            GameObject root = Root("Intro");
            Label("Title", root.transform, "Cubed Snake");
            Label("Hint", root.transform, "Press any key");
            root.AddComponent<IntroManagerScript>();
            // Both managers sit on the Intro root, which is activated only after they are added.
            root.AddComponent<DedicatedServerManagerScript>();
            root.SetActive(true);
        }

        /// <summary>The achievement notice, kept across scenes by its AchievementsManagerScript (a second copy destroys itself).</summary>
        private static void AchievementsNotice()
        {
            GameObject root = Root("Achievements");
            AchievementPanelControllerScript notice = AchievementPanel("AchievementNotice", root.transform);
            // The notice starts hidden, while its manager on the root stays active.
            Inactive(notice.gameObject);
            // Added while the root is still inactive, so the manager's setup sees noticePanel
            // already set.
            Add<AchievementsManagerScript>(root, "noticePanel", notice);
            root.SetActive(true);
        }

        private static void Loading()
        {
            // Loading has no EventSystem and no buttons, only its text and manager.
            GameObject root = Root("Loading");
            Label("Text", root.transform, "Loading...");
            root.AddComponent<LoadingScreenManagerScript>();
            root.SetActive(true);
        }

        private static void MainMenu()
        {
            Events();
            AchievementsNotice();
            GameObject root = Root("MainMenu");
            Label("Title", root.transform, "Cubed Snake");
            Node("Version", root.transform).AddComponent<VersionManagerScript>();
            // The menu component is added before the buttons so they can bind its methods. The
            // later Add reuses it to set dialogPanel and the other fields.
            MainMenuManagerScript menu = root.AddComponent<MainMenuManagerScript>();
            Button("PlayButton", root.transform, "Play", menu.ShowGamemodes);
            Button("MultiplayerButton", root.transform, "Multiplayer", menu.ShowMultiplayer);
            Button("InventoryButton", root.transform, "Inventory", menu.ShowInventory);
            Button("ShopButton", root.transform, "Shop", menu.ShowShop);
            Button("HighscoresButton", root.transform, "Highscores", menu.ShowHighscores);
            Button("OnlineHighscoreButton", root.transform, "Online highscores", menu.ShowOnlineHighscore);
            Button("AchievementsButton", root.transform, "Achievements", menu.ShowAchievements);
            Button("MusicButton", root.transform, "Music", menu.ShowMusic);
            Button("OptionsButton", root.transform, "Options", menu.ShowOptions);
            // Kept because the menu needs the tutorial button's object as a field.
            Button tutorial = Button("TutorialButton", root.transform, "Tutorial", menu.ShowTutorial);
            Button("FacebookButton", root.transform, "Facebook", menu.ShowFacebook);
            Button("TwitterButton", root.transform, "Twitter", menu.ShowTwitter);
            Button("PrivacyPolicyButton", root.transform, "Privacy policy", menu.ShowPrivacyPolicy);
            Button("ExitButton", root.transform, "Exit", menu.ExitGame);
            // dialogPanel receives the shared dialog prefab, not a copy placed in this scene.
            Add<MainMenuManagerScript>(root, "dialogPanel", dialog, "tutorialButton", tutorial.gameObject,
                "tutorialDialogTitleTranslation", T("TutorialDialogTitle"), "tutorialDialogDescriptionTranslation", T("TutorialDialogDescription"),
                "collectAnonymousDataTitleTranslation", T("CollectAnonymousDataTitle"), "collectAnonymousDataDescriptionTranslation", T("CollectAnonymousDataDescription"));
            root.SetActive(true);
        }

        /// <summary>GamemodesScene, HighscoresScene and OnlineHighscoreScene: the offline gamemodes, and a button for the selected one.</summary>
        private static void GamemodeList(string title, string buttonName, string buttonLabel, UnityAction<GamemodesMenuManagerScript> onClick)
        {
            Events();
            GameObject root = Root("Gamemodes");
            Label("Title", root.transform, title);
            GamemodesMenuManagerScript list = Node("GamemodeList", root.transform).AddComponent<GamemodesMenuManagerScript>();
            // The lambda captures list, so the button acts on this scene's gamemode list.
            Button select = Button(buttonName, root.transform, buttonLabel, () => onClick(list));
            // The select button starts hidden; the list receives it among its selectButtons.
            Inactive(select.gameObject);
            // isOnline is false in all three scenes that use this builder.
            Add<GamemodesMenuManagerScript>(list.gameObject, "isOnline", false, "gamemodePanelAsset", gamemodePanel, "selectButtons", new[] { select.gameObject });
            // Back uses a Navigation manager made for this scene; it has no dialogs of its own.
            Button("BackButton", root.transform, "Back", Navigation(root.transform).ShowMainMenu);
            root.SetActive(true);
        }

        private static void Highscore()
        {
            Events();
            GameObject root = Root("Highscore");
            Label("Title", root.transform, "Highscores");
            // The highscore list gets the highscore panel prefab. This scene has only a hint, no
            // Back button.
            Add<HighscoreManagerScript>(Node("HighscoreList", root.transform), "highscorePanelAsset", highscorePanel);
            Label("Hint", root.transform, "Press any key");
            root.SetActive(true);
        }

        private static void Inventory()
        {
            Events();
            // The inventory scene has a separate, non-UI stage root with the default stage
            // material, activated before the menu root.
            GameObject stage = Root("StageObject", false);
            Mesh(stage, "DefaultStage");
            stage.SetActive(true);
            GameObject root = Root("Inventory");
            Label("Title", root.transform, "Inventory");
            // noItemsAvailableTextAsset is the text prefab made during RegisterPrefabs.
            Add<InventoryMenuManagerScript>(Node("InventoryList", root.transform), "inventoryItemPanelAsset", inventoryItemPanel,
                "noItemsAvailableTextAsset", noItemsText, "defaultStageMaterial", Resources.Load<Material>("Materials/DefaultStage"));
            Button("BackButton", root.transform, "Back", Navigation(root.transform).ShowMainMenu);
            root.SetActive(true);
        }

        private static void Shop()
        {
            Events();
            GameObject root = Root("Shop");
            Label("Title", root.transform, "Shop");
            Text money = Label("Money", root.transform);
            ShopMenuManagerScript list = Node("ShopList", root.transform).AddComponent<ShopMenuManagerScript>();
            // Buy calls the list's BuySelected, so the list is created before the button.
            Button buy = Button("BuyButton", root.transform, "Buy", list.BuySelected);
            Inactive(buy.gameObject);
            // The money label is handed to the shop list, which fills in its text.
            Add<ShopMenuManagerScript>(list.gameObject, "shopItemPanelAsset", shopItemPanel, "selectButtons", new[] { buy.gameObject }, "moneyText", money);
            Button("BackButton", root.transform, "Back", Navigation(root.transform).ShowMainMenu);
            root.SetActive(true);
        }

        private static void Music()
        {
            Events();
            GameObject root = Root("Music");
            Label("Title", root.transform, "Music");
            MusicMenuManagerScript list = Node("MusicList", root.transform).AddComponent<MusicMenuManagerScript>();
            // Play starts hidden and is handed to the music list as playButton.
            Button play = Button("PlayButton", root.transform, "Play", list.PlaySelectedMusic);
            Inactive(play.gameObject);
            Add<MusicMenuManagerScript>(list.gameObject, "musicMenuItemPanelAsset", musicPanel, "playButton", play.gameObject);
            GameObject speaker = Node("Speaker", root.transform);
            // The Image goes on the same object as the speaker controller and is handed to it as
            // speakerImage.
            SpeakerControllerScript speakerController = Add<SpeakerControllerScript>(speaker, "speakerImage", speaker.AddComponent<Image>(),
                "unmutedSprite", Resources.Load<Sprite>("Sprites/Unmuted"), "mutedSprite", Resources.Load<Sprite>("Sprites/Muted"));
            Button("MuteButton", root.transform, "Mute / unmute", speakerController.ToggleMute);
            Button("BackButton", root.transform, "Back", Navigation(root.transform).ShowMainMenu);
            root.SetActive(true);
        }

        private static void Achievements()
        {
            Events();
            GameObject root = Root("AchievementsMenu");
            Label("Title", root.transform, "Achievements");
            // hideNonAchieved is true, and achievementPanelAsset is the achievement prefab.
            Add<AchievementsMenuManagerScript>(Node("AchievementList", root.transform), "achievementPanelAsset", achievementPanel, "hideNonAchieved", true);
            Button("BackButton", root.transform, "Back", Navigation(root.transform).ShowMainMenu);
            root.SetActive(true);
        }

        private static void Options()
        {
            Events();
            GameObject root = Root("Options");
            Label("Title", root.transform, "Options");
            Label("DifficultyLabel", root.transform, "Difficulty");
            GameObject difficulty = Node("DifficultySelection", root.transform);
            // The enum is named by a string. The two arrow buttons below step the selection down
            // and up.
            SelectionUIControllerScript selection = Add<SelectionUIControllerScript>(difficulty, "enumTypeName", "CubedSnake.EDifficulty",
                "selectionText", Label("Difficulty", difficulty.transform), "translations", Difficulties());
            Button("PreviousDifficultyButton", root.transform, "<", selection.DecrementSelection);
            Button("NextDifficultyButton", root.transform, ">", selection.IncrementSelection);
            // The Label child makes this toggle print as "[ ] Virtual D-pad" or "[x] Virtual
            // D-pad", and lets "toggle Virtual D-pad" find it by its text.
            Toggle dPadToggle = Node("VirtualDPadToggle", root.transform).AddComponent<Toggle>();
            Label("Label", dPadToggle.transform, "Virtual D-pad");
            Label("PlayerNameLabel", root.transform, "Player name");
            InputField playerName = InputBox("PlayerNameInputField", root.transform);
            // The options manager is added after its three controls exist, and Save is bound to it
            // afterwards.
            OptionsMenuManagerScript options = Add<OptionsMenuManagerScript>(root, "difficultySelection", selection,
                "virtualDPadToggle", dPadToggle, "playerNameInputField", playerName);
            Button("SaveButton", root.transform, "Save", options.SaveOptions);
            Button("BackButton", root.transform, "Back", Navigation(root.transform).ShowMainMenu);
            root.SetActive(true);
        }

        private static void MultiplayerLobby()
        {
            Events();
            GameObject root = Root("Lobby");
            // The lobby manager sits on its own non-UI root, created first so that every button
            // can bind its methods.
            GameObject lobbyObject = Root("MultiplayerLobby", false);
            MultiplayerLobbyManagerScript lobby = lobbyObject.AddComponent<MultiplayerLobbyManagerScript>();
            Label("Title", root.transform, "Multiplayer");
            // The searching image is hidden from the start, and its text child is hidden with it.
            Image searching = Inactive(Node("SearchingImage", root.transform)).AddComponent<Image>();
            Label("Text", searching.transform, "Searching for a match...");
            Button("FindMatchButton", root.transform, "Find match", lobby.FindCreateMatch);
            Button("CancelSearchButton", root.transform, "Cancel search", lobby.CancelAllFindMatchMatchRequests);
            Button("FriendsButton", root.transform, "Friends", lobby.ShowFriendsStatus);
            Button("FindUsersButton", root.transform, "Find users", lobby.ShowFindUsers);
            GameObject friendRequestsButton = Inactive(Button("FriendRequestsButton", root.transform, "Friend requests", lobby.ShowFriendRequests).gameObject);
            GameObject matchRequestsButton = Inactive(Button("MatchRequestsButton", root.transform, "Match requests", lobby.ShowMatchRequests).gameObject);
            // Friend requests, match requests and Close all start hidden; the lobby receives them
            // as fields.
            GameObject closeButton = Inactive(Button("CloseButton", root.transform, "Close", lobby.DisableMenus).gameObject);

            // Each of the four sub-panels starts inactive, with its list and select buttons inside
            // it.
            GameObject friendRequests = Inactive(Node("FriendRequestsPanel", root.transform));
            FriendRequestsManagerScript friendRequestList = Node("FriendRequestList", friendRequests.transform).AddComponent<FriendRequestsManagerScript>();
            // The list's select buttons are created hidden and bound to this same list's methods.
            Add<FriendRequestsManagerScript>(friendRequestList.gameObject, "friendRequestPanelAsset", friendRequestPanel, "selectButtons", new[] {
                Inactive(Button("AcceptFriendButton", friendRequests.transform, "Accept", friendRequestList.AddSelectedAsFriend).gameObject),
                Inactive(Button("DeclineFriendButton", friendRequests.transform, "Decline", friendRequestList.DeclineSelected).gameObject) });

            GameObject friendsStatus = Inactive(Node("FriendsStatusPanel", root.transform));
            FriendsStatusManagerScript friendList = Node("FriendList", friendsStatus.transform).AddComponent<FriendsStatusManagerScript>();
            Add<FriendsStatusManagerScript>(friendList.gameObject, "friendStatusPanelAsset", friendStatusPanel, "selectButtons", new[] {
                Inactive(Button("RequestMatchButton", friendsStatus.transform, "Request match", friendList.CreateMatchRequestForSelected).gameObject),
                Inactive(Button("UnfriendButton", friendsStatus.transform, "Unfriend", friendList.UnfriendSelected).gameObject) });

            GameObject matchRequests = Inactive(Node("MatchRequestsPanel", root.transform));
            MatchRequestsManagerScript matchRequestList = Node("MatchRequestList", matchRequests.transform).AddComponent<MatchRequestsManagerScript>();
            Add<MatchRequestsManagerScript>(matchRequestList.gameObject, "matchRequestPanelAsset", matchRequestPanel, "selectButtons", new[] {
                Inactive(Button("AcceptMatchButton", matchRequests.transform, "Accept", matchRequestList.AcceptMatchRequestForSelected).gameObject),
                Inactive(Button("DeclineMatchButton", matchRequests.transform, "Decline", matchRequestList.DeclineMatchRequestForSelected).gameObject) });

            GameObject findUsers = Inactive(Node("FindUsersPanel", root.transform));
            InputField userName = InputBox("UserNameInputField", findUsers.transform);
            FindUsersManagerScript userList = Node("FoundUserList", findUsers.transform).AddComponent<FindUsersManagerScript>();
            // Search is bound to the user list, and the list reads the name from nameInputField.
            Button("SearchButton", findUsers.transform, "Search", userList.FindUsers);
            Add<FindUsersManagerScript>(userList.gameObject, "foundUserPanelAsset", foundUserPanel, "nameInputField", userName, "selectButtons", new[] {
                Inactive(Button("SendFriendRequestButton", findUsers.transform, "Send friend request", userList.SendFriendRequestToSelected).gameObject) });

            Button("BackButton", root.transform, "Back", Navigation(root.transform).ShowMainMenu);
            // The lobby's fields are set only after every panel and button exists, and the lobby
            // root is activated after the UI root.
            Add<MultiplayerLobbyManagerScript>(lobbyObject, "difficultyColors", new[] { Color.green, Color.yellow, Color.red },
                "friendRequestsPanel", friendRequests, "friendsStatusPanel", friendsStatus, "matchRequestsPanel", matchRequests,
                "findUsersPanel", findUsers, "searchingRequestedMatchImage", searching, "friendRequestsButton", friendRequestsButton,
                "matchRequestsButton", matchRequestsButton, "closeButton", closeButton);
            root.SetActive(true);
            lobbyObject.SetActive(true);
        }

        /// <summary>GameScene and MultiplayerGameScene: the game's managers, the stage, the camera and the HUD.</summary>
        private static void Game()
        {
            Events();
            // World is a non-UI root holding the stage, the camera rig and the game manager.
            GameObject world = Root("World", false);
            GameObject stage = Node("Stage", world.transform, false);
            Renderer stageRenderer = Mesh(stage, "DefaultStage");
            GameObject rig = Node("CameraRig", world.transform, false);
            rig.AddComponent<CameraManagerScript>();
            GameObject cameraObject = Node("Camera", rig.transform, false);
            // The camera sits 64 units behind its rig along z.
            cameraObject.transform.localPosition = new Vector3(0f, 0f, -64f);
            Camera gameCamera = cameraObject.AddComponent<Camera>();
            Add<ExplosionManagerScript>(world, "explosionAsset", explosion);
            // The trigger is given the SnakeMarathon achievement asset.
            Add<AchievementTriggerControllerScript>(Node("AchievementTrigger", world.transform, false), "achievement", Resources.Load<AchievementObjectScript>("Achievements/SnakeMarathon"));

            GameObject root = Root("GameCanvas");
            Label("ScoreLabel", root.transform, "Score");
            Text score = Label("Score", root.transform);
            Label("SizeLabel", root.transform, "Size");
            Text size = Label("Size", root.transform);
            // The score manager sits on the canvas root, and its two texts are siblings of their
            // labels.
            Add<ScoreManagerScript>(root, "scoreText", score, "sizeText", size);
            GameObject effect = Node("Effect", root.transform), multiColor = Node("MultiColor", root.transform);
            Add<EffectTextManagerScript>(effect, "text", Label("Text", effect.transform));
            Add<MultiColorManagerScript>(multiColor, "text", Label("Text", multiColor.transform));
            GameObject countdown = Node("Countdown", root.transform);
            // The countdown has its text, an Animator on the same object, and the "Go"
            // translation.
            Add<GameCountdownManagerScript>(countdown, "text", Label("Text", countdown.transform), "textAnimator", countdown.AddComponent<Animator>(), "goTranslation", T("Go"));
            // Hidden here; GameManagerScript receives it as labelPanel.
            GameObject labelPanel = Inactive(Node("LabelPanel", root.transform));
            Label("Text", labelPanel.transform, "Turn to start: arrow keys, swipe or D-pad");
            Image follower = Inactive(Node("SnakeFollower", root.transform)).AddComponent<Image>();
            // The follower Image starts hidden; its RectTransform and the game camera go to
            // SnakeFollowerManagerScript.
            Add<SnakeFollowerManagerScript>(root, "imageRectTransform", follower.rectTransform, "gameCamera", gameCamera);
            GameObject touchPad = Node("TouchPad", root.transform);
            ((RectTransform)touchPad.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            // The touch pad receives the joystick and D-pad prefabs as assets.
            Add<TouchPadManagerScript>(touchPad, "joystickAsset", joystick, "dPadAsset", dPad);

            // The dark panel and the tutorial text start hidden; TutorialManagerScript receives
            // both.
            GameObject darkPanel = Inactive(Node("DarkPanel", root.transform));
            darkPanel.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.75f);
            Text tutorialText = Label("TutorialText", root.transform);
            Inactive(tutorialText.gameObject);

            GameObject gameMenu = Node("GameMenu", root.transform);
            GameMenuManagerScript menu = gameMenu.AddComponent<GameMenuManagerScript>();
            // The pause menu starts inactive, and its Canvas is what GameMenuManagerScript
            // receives.
            GameObject menuCanvas = Inactive(Node("MenuCanvas", gameMenu.transform));
            Label("Title", menuCanvas.transform, "Paused");
            Button("ResumeButton", menuCanvas.transform, "Resume", menu.ResumeGame);
            Button("RestartButton", menuCanvas.transform, "Restart", menu.RestartGame);
            Button("ExitButton", menuCanvas.transform, "Exit", menu.ExitGame);
            Add<GameMenuManagerScript>(gameMenu, "menuCanvas", menuCanvas.AddComponent<Canvas>());

            // The game-over manager is added first so that Enter and Cancel can bind its methods;
            // its panels start hidden.
            GameObject gameOver = Node("GameOver", root.transform);
            GameOverManagerScript gameOverManager = gameOver.AddComponent<GameOverManagerScript>();
            GameObject gameOverPanel = Inactive(Node("GameOverPanel", gameOver.transform));
            Text gameOverText = Label("Text", gameOverPanel.transform);
            Label("Hint", gameOverPanel.transform, "Press any key");
            GameObject inputPanel = Inactive(Node("InputPanel", gameOver.transform));
            Label("Text", inputPanel.transform, "Enter your name");
            InputField nameInput = InputBox("NameInputField", inputPanel.transform);
            Button("EnterButton", inputPanel.transform, "OK", gameOverManager.EnterHighscore);
            Button("CancelButton", inputPanel.transform, "Cancel", gameOverManager.CancelHighscore);
            // dialogPanel is the same dialog prefab the main menu gets.
            Add<GameOverManagerScript>(gameOver, "gameOverPanel", gameOverPanel, "gameOverText", gameOverText, "inputPanel", inputPanel,
                "nameInputField", nameInput, "dialogPanel", dialog, "gameOverTranslation", T("GameOver"), "perfectTranslation", T("Perfect"),
                "youWinTranslation", T("YouWin"), "adDialogTitleTranslation", T("AdDialogTitle"), "adDialogDescriptionTranslation", T("AdDialogDescription"));

            GameObject manager = Node("GameManager", world.transform, false);
            // GameManagerScript and TutorialManagerScript share the GameManager object.
            Add<GameManagerScript>(manager, "labelPanel", labelPanel, "stageRenderer", stageRenderer);
            TutorialManagerScript tutorial = Add<TutorialManagerScript>(manager, "darkPanel", darkPanel, "tutorialText", tutorialText,
                "tutorialCompletedAchievement", Resources.Load<AchievementObjectScript>("Achievements/TutorialCompleted"));
            // The third step's finish listener turns the D-pad on for the fourth, and the fourth's
            // listener turns it off. The lambdas capture tutorial, which exists by this line.
            Engine.Set(tutorial, "actions", new[] {
                Step(ETutorialAction.Tap, true, "Welcome to Cubed Snake! Tap or press any key."),
                Step(ETutorialAction.Up, false, "Press Up or swipe up to start moving."),
                Step(ETutorialAction.Left, false, "Press Left or swipe left to turn.", () => tutorial.EnableDPad(true)),
                Step(ETutorialAction.DPadDown, false, "Or use the D-pad: press its Down button.", () => tutorial.EnableDPad(false)),
                Step(ETutorialAction.Tap, true, "Eat pellets to grow, and never bite a tail. Tap to finish.") });

            GameObject network = Root("NetworkManager", false);
            // The network manager receives the player snake prefab from RegisterPrefabs.
            network.AddComponent<NetworkManagerScript>().playerPrefab = snake;
            // World comes first, then the HUD root, and the network root last.
            world.SetActive(true);
            root.SetActive(true);
            network.SetActive(true);
        }

        private static TutorialActionData Step(ETutorialAction action, bool pause, string text, UnityAction onFinish = null)
        {
            // pause sets both pauseGame and darkenView, so a pausing step always darkens the view.
            var step = new TutorialActionData();
            Engine.Set(step, "action", action);
            Engine.Set(step, "pauseGame", pause);
            Engine.Set(step, "darkenView", pause);
            Engine.Set(step, "text", text);
            if (onFinish != null) step.OnFinish.AddListener(onFinish);
            return step;
        }
    }
}
