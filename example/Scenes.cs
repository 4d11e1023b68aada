/*
 * Registers builders for three scenes with UnityHost, and each builder makes its scene from
 * objects and components in code. BuildGame makes the controllers, camera and audio, then puts the
 * menus under a UI root, the battle under an inactive Game root and copy sources under an inactive
 * Templates root. It wires references by field name, lists the player's screens in Menus, keeps
 * four of them in static fields for the Multiplayer prefab, and fills the roots with placeholders
 * last. BuildEditor lays out one level for the map editor, and both builders clear Menus first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The scenes "Preloader" and "Game" (and the map editor's view), built in code from the game's
    /// own components. Kit.Fill gives the rest of each serialized field a blank placeholder; what is
    /// set here is what the code needs beyond that: shared references, names read as data, sizes.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The names the builders are registered under; Session loads Preloader, or Editor when
        /// started with --editor.
        /// </summary>
        public const string Preloader = "Preloader";
        public const string Game = "Game";
        public const string Editor = "Editor";

        /// <summary>The screens a player sees; Session prints the active ones.</summary>
        public static readonly List<GameObject> Menus = new List<GameObject>();

        /// <summary>
        /// Set while BuildGame runs and read by the Multiplayer prefab; null until the Game scene
        /// has been built, and replaced on each rebuild.
        /// </summary>
        public static PlayersMultiplayerInfoController PlayersInfo;
        public static ResultMenuController ResultMenu;
        public static GameObject PlayersCommon;
        public static GameObject FoodPopup;

        public static void Register()
        {
            // The Preloader scene is one object with its controller, and the rest of its fields
            // are placeholders.
            UnityHost.RegisterScene(Preloader, () => Kit.Fill(Kit.Add<GameStartPreloaderController>(Kit.Obj("Preloader")).gameObject));
            UnityHost.RegisterScene(Game, BuildGame);
            UnityHost.RegisterScene(Editor, BuildEditor);
        }

        /// <summary>
        /// Screens start inactive unless asked otherwise, and each one is recorded in Menus so
        /// Session.Screen can report it while it is active.
        /// </summary>
        private static T Menu<T>(GameObject parent, string name, bool active = false) where T : Component
        {
            var menu = Kit.Child<T>(parent, name, active);
            Menus.Add(menu.gameObject);
            return menu;
        }

        /// <summary>A button: a tk2dUIItem named as the code reads it, optionally with a component.</summary>
        private static GameObject Button(GameObject parent, string name)
        {
            // The name matters, because Session.Tap finds the tk2dUIItem a handler takes by this
            // name.
            var button = Kit.Obj(name, parent);
            Kit.Add<tk2dUIItem>(button);
            return button;
        }

        /// <summary>
        /// Text defaults to empty, and Session.Screen skips empty labels, so a blank label appears
        /// in its output only after the code writes text to it.
        /// </summary>
        private static tk2dTextMesh Label(GameObject parent, string name, string text = "")
        {
            var label = Kit.Child<tk2dTextMesh>(parent, name);
            label.text = text;
            return label;
        }

        private static void BuildGame()
        {
            // Cleared so a rebuilt scene does not keep listing the previous scene's objects.
            Menus.Clear();
            // The controllers come first, so their Awake runs before the menus ask for them.
            var game = Kit.Add<GameController>(Kit.Obj("GameController"));
            var controllers = Kit.Add<ControllersManager>(Kit.Obj("Controllers"));
            var ui = Kit.Obj("UI");
            // The battle and template roots start inactive: templates are only sources for copies,
            // and the battle root waits for GameController.
            var battle = Kit.Obj("Game", null, false);
            var templates = Kit.Obj("Templates", null, false);

            var cameraObj = Kit.Obj("Camera");
            cameraObj.tag = "MainCamera";
            // At y 3 and z -10 with orthographic size 6, the camera shows 12 units of height, from
            // y -3 to 9.
            cameraObj.transform.position = new Vector3(0, 3, -10);
            Kit.Add<Camera>(cameraObj).orthographicSize = 6;
            var camera = Kit.Add<CameraController>(cameraObj);
            var music = Kit.Child<MusicController>(Kit.Obj("Audio"), "Music");
            // Sound sits beside Music under the same Audio root, and Fill later reaches that root
            // through Music's parent.
            var sound = Kit.Add<SoundController>(Kit.Obj("Sound", music.transform.parent.gameObject));

            // Menus
            var menus = Kit.Add<MenusManager>(Kit.Obj("Menus", ui));
            var login = Menu<LoginPopupController>(ui, "LoginPopup");
            // The choice text is a Label inside its own panel; the panel is found again by name,
            // and the panel, not the label, becomes _choiseLoginPopup.
            Label(Kit.Obj("_choiseLoginPopup", login.gameObject), "Choice", "Sign in with Facebook or play as a guest");
            Kit.Set(login, "_choiseLoginPopup", login.transform.Find("_choiseLoginPopup").gameObject);
            // The main menu and the HUD are the only entries of Menus that start active.
            var mainMenu = Menu<MainMenuController>(ui, "MainMenu", true);
            var settings = Menu<MenuGameSettingsController>(mainMenu.gameObject, "Settings");
            Kit.Set(settings, "_musicController", music);
            Kit.Set(settings, "_soundController", sound);
            Kit.Set(mainMenu, "_settings", settings);
            // Three content pages, Content0 to Content2, as children of the main menu.
            Kit.Set(mainMenu, "_contents", Enumerable.Range(0, 3).Select(i => Kit.Obj("Content" + i, mainMenu.gameObject)).ToList());
            var openInventary = Menu<OpenInventaryController>(mainMenu.gameObject, "NewItems");
            // Each list gets its own card under Templates: this one, and the shop inventory's card
            // below.
            Kit.Set(openInventary, "_item", Card(templates));
            Kit.Set(mainMenu, "_openInventaryController", openInventary);

            var hud = Menu<StatsMenuController>(ui, "HUD", true);
            // The HUD's Energy display is the one the energy popup drives, and the popup is kept
            // in FoodPopup for the Multiplayer prefab.
            var food = Kit.Child<FoodUiController>(hud.gameObject, "Energy");
            var foodPopup = Menu<FoodPopupUiController>(ui, "EnergyPopup");
            FoodPopup = foodPopup.gameObject;
            Kit.Set(foodPopup, "_uiController", food);
            Kit.Set(hud, "_energyPopup", FoodPopup);
            // Built under Templates with both its view and its controller, and added to Menus by
            // hand. Screen reports it only while it is active in the hierarchy, and as built its
            // parent is the inactive Templates root.
            var paramsPopup = Kit.Child<PlayerParamsViewController>(templates, "PlayerParams");
            Kit.Add<PlayerParamsController>(paramsPopup.gameObject);
            Menus.Add(paramsPopup.gameObject);
            Kit.Set(hud, "_playerParamsPopup", paramsPopup.gameObject);
            var stats = Kit.Child<PlayerStatsController>(hud.gameObject, "PlayerStats");
            Kit.Set(hud, "_playerStats", stats);
            Kit.Set(foodPopup, "_playerStatsController", stats);
            // Gold and Gems labels sit in the HUD, each told its currency, and the energy popup
            // receives both.
            Kit.Set(foodPopup, "_moneyUiControls", new List<PlayerMoneyUiControl>
            {
                MoneyLabel(hud.gameObject, "Gold", MoneyType.Gold), MoneyLabel(hud.gameObject, "Gems", MoneyType.Gems)
            });

            var multiplayerMenu = Menu<MultiplayerMenuController>(ui, "Categories");
            // One button per Category name, stored in the field named after it, so a name Xyz goes
            // to _xyzCategory. Kit.Set throws when no such field exists, so every Category name
            // needs a matching field.
            foreach (var category in Enum.GetNames(typeof(Category)))
            {
                var button = Button(multiplayerMenu.gameObject, category);
                Kit.Set(multiplayerMenu, "_" + category.ToLower() + "Category", Kit.Add<CategoryUiController>(button));
            }
            // The category screen has an Energy display of its own, separate from the HUD's.
            Kit.Set(multiplayerMenu, "_foodUiController", Kit.Child<FoodUiController>(multiplayerMenu.gameObject, "Energy"));

            var shop = Menu<EquipmentController>(ui, "Shop");
            var tabs = Kit.Child<tk2dUIToggleButtonGroup>(shop.gameObject, "Tabs");
            // One toggle button per ItemType name, in the order Enum.GetNames returns them.
            tabs.AddNewToggleButtons(Enum.GetNames(typeof(ItemType)).Select(tab =>
            {
                // The tutorial turns the tabs off and on through their colliders.
                var button = Button(tabs.gameObject, tab);
                Kit.Add<BoxCollider>(button);
                return Kit.Add<tk2dUIToggleButton>(button);
            }).ToArray());
            Kit.Set(shop, "_buttonsGroup", tabs);
            // The back button is a plain object with a sprite, stored as a GameObject.
            var back = Kit.Obj("_btnBack", shop.gameObject);
            Kit.Add<tk2dSprite>(back);
            Kit.Set(shop, "_btnBack", back);
            var inventory = Kit.Child<InventoryController>(shop.gameObject, "Inventory");
            Kit.Set(inventory, "_item", Card(templates));
            Kit.Set(shop, "_inventoryController", inventory);

            var statistic = Menu<StatisticMenu>(ui, "PreBattle");
            // PreBattle has its own Energy display like the other screens that show energy, but it
            // is not wired to a field here.
            Kit.Child<FoodUiController>(statistic.gameObject, "Energy");
            var aiResult = Menu<ResultAiBattleMenu>(ui, "AiResult");
            Kit.Set(statistic, "_resultAiBattleMenu", aiResult);
            // Both fighters' shots, accuracy, skill and the winner.
            Kit.Set(Kit.Child<PlayerBattleResultController>(aiResult.gameObject, "Player"), "_isPlayer", true);
            Kit.Child<PlayerBattleResultController>(aiResult.gameObject, "Opponent");
            var leaderboard = Menu<LeaderboardPopup>(ui, "Leaderboard");
            // Five rows, Row1 to Row5, make up the list of positions.
            Kit.Set(leaderboard, "_userPositions", Enumerable.Range(1, 5).Select(i => Kit.Child<LeaderboardPersonView>(leaderboard.gameObject, "Row" + i)).ToList());
            Kit.Child<ShowTitleMonthView>(leaderboard.gameObject, "Title");
            Kit.Child<TimerMonthLeaderboard>(leaderboard.gameObject, "Countdown");

            var tutor = Kit.Child<TutorTextController>(ui, "Tutor");
            // Each text gets an inactive holder named TextN with a Label child. The array keeps
            // the holders, so index i of _text shows TutorTexts[i].
            Kit.Set(tutor, "_text", TutorTexts.Select((text, i) => Label(Kit.Obj("Text" + i, tutor.gameObject, false), "Label", text).transform.parent.gameObject).ToArray());
            // The black background starts hidden and counts as a screen in Menus.
            var black = Kit.Obj("BlackBackground", ui, false);
            Kit.Add<tk2dTiledSprite>(black);
            Menus.Add(black);

            // The waiting screen lies under the online screens' common frame that DisableInfo hides.
            PlayersCommon = Kit.Obj("PlayersCommon", ui, false);
            // This waiting screen is the one the Multiplayer prefab wires into both of its
            // controllers.
            PlayersInfo = Menu<PlayersMultiplayerInfoController>(PlayersCommon, "Waiting");
            Kit.Set(PlayersInfo, "_commonMenu", PlayersCommon);
            // The opponent's labels and countdown lie in the panel that ResetOpponent hides.
            var waitingOpponent = Kit.Obj("_opponentInfo", PlayersInfo.gameObject);
            Kit.Set(PlayersInfo, "_opponentInfo", waitingOpponent);
            Kit.Set(PlayersInfo, "_opponentLvl", Label(waitingOpponent, "_opponentLvl"));
            Kit.Set(PlayersInfo, "_opponentName", Label(waitingOpponent, "_opponentName"));
            Kit.Set(PlayersInfo, "_timer", Kit.Child<TimerController>(waitingOpponent, "_timer"));
            Kit.Child<FoodUiController>(PlayersInfo.gameObject, "Energy");
            ResultMenu = Menu<ResultMenuController>(ui, "OnlineResult");

            // MenusManager gets its screens by field name, and Kit.Set throws on a wrong name, so
            // a renamed field stops the build here.
            Kit.Set(menus, "_mainMenu", mainMenu);
            Kit.Set(menus, "_staticMenu", hud);
            Kit.Set(menus, "_multiplayerMenu", multiplayerMenu);
            Kit.Set(menus, "_shop", shop);
            Kit.Set(menus, "_statisticMenu", statistic);
            Kit.Set(menus, "_menuLeaderboardPopup", leaderboard);
            Kit.Set(menus, "_tutorTextController", tutor);
            Kit.Set(menus, "_blackBackground", black);
            Kit.Set(menus, "_loginPopup", login);

            // The battle: its UI and the level live under the "Game" root that GameController shows.
            var attack = Kit.Child<ArrowsAttackController>(battle, "Attack");
            Kit.Set(attack, "_windLabel", Label(Kit.Obj("Wind", battle), "Wind"));
            var timer = Kit.Child<TimerController>(battle, "Turn");
            Kit.Set(timer, "_timerLabel", Label(timer.gameObject, "Timer"));
            Kit.Set(attack, "_timer", timer);
            var arrows = Kit.Child<ArrowsTypeController>(battle, "Arrows");
            // The arrow picker's Animator starts in the Down state.
            var picker = Kit.Add<Animator>(arrows.gameObject);
            picker.defaultState = "Down";
            Kit.Set(arrows, "_animator", picker);
            // Three slot transforms and three inactive blocks, one pair per index.
            Kit.Set(arrows, "_arrowsUiHolders", Enumerable.Range(0, 3).Select(i => Kit.Obj("Slot" + i, arrows.gameObject).transform).ToArray());
            Kit.Set(arrows, "_blocks", Enumerable.Range(0, 3).Select(i => Kit.Obj("Block" + i, arrows.gameObject, false)).ToArray());
            // One cooldown button per ArrowType value, named after it and told its type.
            Kit.Set(arrows, "_arrowsCooldownUi", Enum.GetValues(typeof(ArrowType)).Cast<ArrowType>().Select(type =>
            {
                var cooldown = Kit.Add<ArrowUiCooldownController>(Button(arrows.gameObject, type.ToString()));
                Kit.Set(cooldown, "_arrowType", type);
                return cooldown;
            }).ToList());
            Kit.Set(attack, "_arrowsTypeController", arrows);
            var items = Kit.Child<BattleItemsController>(battle, "Potion");
            Kit.Set(attack, "_battleItemsController", items);
            Kit.Child<AttackAreaController>(battle, "AttackArea");
            Kit.Child<ArrowUiAiming>(battle, "Aiming");
            var trail = Kit.Child<ArrowTrail>(battle, "Trail");
            // The trail copies a point kept under Templates.
            Kit.Set(trail, "_trailPoint", Kit.Obj("TrailPoint", templates));
            var playerInfo = Kit.Child<PlayerInfoUiController>(battle, "PlayerInfo");
            var opponentInfo = Kit.Child<PlayerInfoUiController>(battle, "OpponentInfo");
            Kit.Child<GameMenuController>(battle, "GameMenu");
            var chat = Kit.Child<ChatController>(battle, "Chat");
            var phrases = Kit.Obj("_chatPhrase", chat.gameObject, false);
            foreach (var phrase in Enum.GetNames(typeof(ChatPhrase))) Button(phrases, phrase);
            Kit.Set(chat, "_chatPhrase", phrases);
            var result = Kit.Child<ResultUIController>(battle, "Result");
            // The result screen and the level generator get the battle root as a GameObject, while
            // GameController below gets its Transform.
            Kit.Set(result, "_game", battle);
            var level = Kit.Child<LevelGeneratorController>(battle, "Level");
            Kit.Set(level, "_game", battle);
            Kit.Set(level, "_treesPrefabs", new List<GameObject> { Kit.Obj("Tree", templates) });

            Kit.Set(controllers, "_attackController", attack);
            Kit.Set(controllers, "_cameraController", camera);
            Kit.Set(controllers, "_chatController", chat);
            Kit.Set(controllers, "_levelGeneratorController", level);
            Kit.Set(controllers, "_musicController", music);
            Kit.Set(controllers, "_resultUIController", result);
            Kit.Set(controllers, "_soundController", sound);

            Kit.Set(game, "_game", battle.transform);
            Kit.Set(game, "_menuManager", menus);
            Kit.Set(game, "_playerInfoController", playerInfo);
            Kit.Set(game, "_opponentInfoController", opponentInfo);
            // The Ads root is not in the list passed to Fill below, so its empty fields get no
            // placeholders.
            Kit.Child<AppodealManager>(Kit.Obj("Ads"), "Appodeal");

            // Fill runs only after all wiring, so every field set above is kept.
            foreach (var root in new[] { ui, battle, templates, cameraObj, music.transform.parent.gameObject, controllers.gameObject, game.gameObject })
            {
                Kit.Fill(root);
            }
            // The battle root is listed last, so Screen names it after the UI screens whenever it
            // is active.
            Menus.Add(battle);
        }

        /// <summary>
        /// Order matters, because the tutor's _text array follows it: three menu texts, three
        /// battle texts, then the shop and gems hints.
        /// </summary>
        private static readonly string[] TutorTexts =
        {
            GameConstants.TutorTextMenu1, GameConstants.TutorTextMenu2, GameConstants.TutorTextMenu3,
            GameConstants.TutorTextBattle1, GameConstants.TutorTextBattle2, GameConstants.TutorTextBattle3,
            "Close the shop", "Get free gems here"
        };

        private static PlayerMoneyUiControl MoneyLabel(GameObject parent, string name, MoneyType type)
        {
            var money = Kit.Child<PlayerMoneyUiControl>(parent, name);
            Kit.Set(money, "_moneyType", type);
            return money;
        }

        /// <summary>The card a shop or level-up list copies for each item.</summary>
        private static tk2dUILayout Card(GameObject templates)
        {
            // The card fills itself at once, and the later Fill of Templates passes over the
            // fields already set.
            var card = Kit.Child<tk2dUILayout>(templates, "Card");
            var info = Kit.Add<ShopItemInfoController>(card.gameObject);
            Kit.Set(info, "_name", Kit.Child<ShadowTextController>(card.gameObject, "_name"));
            // Each price sits in a box of its own, which the card hides and shows.
            Kit.Set(info, "_priceGold", Kit.Child<ShadowTextController>(Kit.Obj("GoldPrice", card.gameObject), "_priceGold"));
            Kit.Set(info, "_priceGem", Kit.Child<ShadowTextController>(Kit.Obj("GemPrice", card.gameObject), "_priceGem"));
            Kit.Fill(card.gameObject);
            return card;
        }

        /// <summary>
        /// The map editor's view: its Camera and the objects of a level from levels.xml, each with a
        /// collider, the fighters tagged "Player" under a ParentHolder root.
        /// </summary>
        private static void BuildEditor()
        {
            Menus.Clear();
            var view = Kit.Obj("MapView");
            var cameraObj = Kit.Obj("MapCamera", view);
            cameraObj.transform.position = new Vector3(0, 3, -10);
            var camera = Kit.Add<Camera>(cameraObj);
            Kit.Set(Kit.Add<EditorMapController>(view), "_mapCamera", camera);
            // The objects come from the entry at index 1 of LevelsInfos.
            foreach (var info in LevelManager.Instance.LevelsInfos[1].LevelObjects)
            {
                // Each object is a root named after its type, placed at its level position, with a
                // Body child that carries the collider.
                var root = Kit.Obj(info.Type.ToString(), view);
                root.transform.position = info.Position;
                var body = Kit.Obj("Body", root);
                var fighter = info.Type == GameObjType.Character || info.Type == GameObjType.Opponent;
                // Fighters get a 1 by 2.6 box, the height of the stacked colliders in
                // Prefabs.Body; everything else gets the 4 by 2 of a ground tile.
                Kit.Add<BoxCollider>(body).size = fighter ? new Vector3(1, 2.6f, 1) : new Vector3(4, 2, 1);
                if (fighter)
                {
                    body.tag = "Player";
                    Kit.Set(Kit.Add<ParentHolder>(body), "_globalParent", root);
                }
            }
            // Only the view is listed in Menus, and no Fill runs for the editor scene.
            Menus.Add(view);
        }
    }
}
