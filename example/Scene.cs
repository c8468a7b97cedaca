// The scene the Unity engine would load, built in code (no engine scene files): the game's objects,
// their inspector values and references, a prefab for every dialog and pool type, and blank
// placeholder art. The scene is built inactive and then switched on, so every Awake sees its
// references set, as a scene load does.
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.Unity;
using Fillword.Models.Pool;
using Fillwords.Controllers;
using Fillwords.Controllers.Dialogs;
using Fillwords.Controllers.SelectedWord;
using Fillwords.Models;
using Fillwords.Models.Store;
using Fillwords.Utils.Localization;
using Fillwords.Views;
using Fillwords.Views.Game;
using Fillwords.Views.Game.Quest;
using Fillwords.Views.Hints;
using Fillwords.Views.Packs;
using Fillwords.Views.Social;
using Fillwords.Views.Store;
using BelreZa.CrossPromo.Views;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VK.Unity;

namespace Host
{
    /// <summary>
    /// Holds the three references the host needs after building: the router, whose view groups
    /// Screen reads, the game controller, and the dialogs manager.
    /// </summary>
    public class Scene
    {
        public RouterController Router;
        public GameController Game;
        public DialogsManager Dialogs;

        /// <summary>
        /// Set by BuildPurchases and read by BuildGame and StoreIcon to wire their store buttons,
        /// so Build must call BuildPurchases before it builds the main menu and the game view.
        /// </summary>
        private static PurchasesController _purchases;

        /// <summary>
        /// One 4x4 sprite serves as all placeholder art. Host.Screen skips it, so a picture is
        /// listed only after code gives it another sprite.
        /// </summary>
        internal static readonly Sprite Blank = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));

        /// <summary>Every user's picture: a file:// URL of the host's blank placeholder PNG.</summary>
        public static readonly string PictureUrl = new Uri(Path.Combine(AppContext.BaseDirectory, "Picture.png")).AbsoluteUri;

        /// <summary>The local users and the friends the Facebook and VK stand-ins answer with (--friends N).</summary>
        public static void FillFriends(int count)
        {
            // Both lists are cleared first, so starting again in the same process does not add to
            // the friends from an earlier start.
            FB.LocalUser.PictureUrl = PictureUrl;
            VKSDK.LocalUser.PictureUrl = PictureUrl;
            FB.LocalFriends.Clear();
            VKSDK.LocalFriends.Clear();
            // With count 2 this adds "fb-friend-1" and "fb-friend-2" (and the same ids with "vk-")
            // named "Friend 1" and "Friend 2", all sharing PictureUrl. A count of zero or less
            // adds none.
            for (var i = 1; i <= count; i++)
            {
                FB.LocalFriends.Add(("fb-friend-" + i, "Friend " + i, PictureUrl));
                VKSDK.LocalFriends.Add(("vk-friend-" + i, "Friend " + i, PictureUrl));
            }
        }

        public static Scene Build()
        {
            var scene = new Scene();
            var root = new GameObject("Scene");
            root.SetActive(false);

            // The managers hang directly under the root, outside the canvas, so they are never
            // part of a view.
            Node("Main Camera", root).AddComponent<Camera>();
            Node("AppInitializer", root).AddComponent<AppInitializer>();
            Node("Analytics", root).AddComponent<Analytics>();
            Node("ServerRequestManager", root).AddComponent<Fillwords.Models.Server.ServerRequestManager>();
            Node("SaleController", root).AddComponent<SaleController>();
            BuildPacksInfo(root);
            BuildColorTheme(root);
            BuildSound(root);
            BuildPurchases(root);
            BuildPool(root);

            // The router sits on the canvas node. NoAdsView is under the canvas, but its
            // AdsController is under the root and gets the view through its field.
            var canvas = Node("Canvas", root);
            scene.Router = canvas.AddComponent<RouterController>();
            var noAdsView = Node("NoAdsView", canvas);
            var ads = Node("AdsController", root).AddComponent<AdsController>();
            ads.noAdsView = noAdsView;

            var menu = BuildMainMenu(canvas);
            // The router is given each view's CanvasGroup. Host.Screen reads those same groups'
            // alpha to decide which view is open.
            scene.Router.mainMenuView = menu.GetComponent<CanvasGroup>();
            scene.Router.selectPacksView = BuildSelectPacks(canvas);
            scene.Game = BuildGame(canvas);
            scene.Router.gameView = scene.Game.GetComponent<CanvasGroup>();
            // Dialogs go under the root, not the canvas.
            scene.Dialogs = BuildDialogs(root);

            root.SetActive(true);
            return scene;
        }

        // ---- building blocks ----

        private static GameObject Node(string name, GameObject parent, float width = 100, float height = 100)
        {
            // Parents with worldPositionStays false, so the node takes its place from the parent.
            // Each node is 100 by 100 unless the caller gives a size.
            var node = new GameObject(name);
            node.transform.SetParent(parent.transform, false);
            ((RectTransform)node.transform).sizeDelta = new Vector2(width, height);
            return node;
        }

        private static Text Label(GameObject parent, string name, string key = null)
        {
            // With a key, a LocalizableText holding that key is added next to the Text. Without
            // one, nothing else is added to the label.
            var text = Node(name, parent).AddComponent<Text>();
            if (key != null)
            {
                text.gameObject.AddComponent<LocalizableText>().resourceKey = key;
            }

            return text;
        }

        private static Image Picture(GameObject parent, string name)
        {
            // Starts on Blank, so Host.Screen leaves the picture out until something changes its
            // sprite.
            var image = Node(name, parent).AddComponent<Image>();
            image.sprite = Blank;
            return image;
        }

        private static Button ButtonTo(GameObject parent, string name, UnityAction handler, string key = null)
        {
            var button = NewButton(parent, name, key);
            // Host.Tap finds a button by the target and method of its onClick calls. A handler
            // such as menu.OnSettingsClick makes the controller the target, so "tap
            // MainMenuController.OnSettingsClick" finds this button.
            button.onClick.AddPersistentListener(handler);
            return button;
        }

        private static Button ButtonTo<T>(GameObject parent, string name, UnityAction<T> handler, T argument, string key = null)
        {
            var button = NewButton(parent, name, key);
            // The bound argument lets Tap tell apart buttons that share one handler. For example,
            // "tap SelectLanguageDialogController.OnLanguageSelect ru" matches only the button
            // whose call has the argument "ru".
            button.onClick.AddPersistentListener(handler, argument);
            return button;
        }

        private static Button NewButton(GameObject parent, string name, string key)
        {
            var button = Node(name, parent).AddComponent<Button>();
            // The button's own Image uses Blank, so buttons never show up as pictures in Screen.
            // Only a keyed title label gets printed.
            button.gameObject.AddComponent<Image>().sprite = Blank;
            if (key != null)
            {
                Label(button.gameObject, "Title", key);
            }

            return button;
        }

        private static GameObject Prefab(string name)
        {
            return GameObject.CreatePrefab(name);
        }

        /// <summary>A dialog prefab: a background Image on the root and a content node with a CanvasGroup.</summary>
        private static T Dialog<T>(string name, out GameObject content, string titleKey = null) where T : BaseDialogController
        {
            // Each dialog is its own prefab, handed to DialogsManager through a prefab field, not
            // placed in the scene.
            var prefab = Prefab(name);
            // A half-transparent background with no sprite. Screen never lists it, and its alpha
            // does not hide the dialog's labels, because Visible checks only CanvasGroups and each
            // label's own color.
            prefab.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
            content = Node("Content", prefab, 900, 1000);
            // This CanvasGroup gates every label in the dialog. When its alpha is at or below
            // 0.01, Screen treats them all as hidden.
            content.AddComponent<CanvasGroup>();
            if (titleKey != null)
            {
                Label(content, "Title", titleKey);
            }

            var dialog = prefab.AddComponent<T>();
            // The controller gets the content node through _content, so building it needs no
            // lookup at run time.
            dialog._content = content;
            return dialog;
        }

        private static Color Hue(int i)
        {
            // Spreads each channel with a multiply and a remainder of 100. i=3 gives 111%100,
            // 177%100 and 249%100, which is (0.11, 0.77, 0.49). i=0 gives opaque black.
            return new Color((i * 37 % 100) / 100f, (i * 59 % 100) / 100f, (i * 83 % 100) / 100f, 1);
        }

        // ---- the managers ----

        private static void BuildPacksInfo(GameObject root)
        {
            var packs = Node("PacksInfo", root).AddComponent<PacksInfo>();
            // 13 packs: the first has two levels and each of the others has one. The sprite and
            // color arrays are sized 13 to match.
            packs.packLevelsCount = new[] { 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
            packs.packIconSprites = new Sprite[13];
            packs.packColors = new Color[13];
            for (var i = 0; i < 13; i++)
            {
                packs.packIconSprites[i] = Blank;
                packs.packColors[i] = Hue(i);
            }

            // The daily levels have their own count, apart from the packs.
            packs.dailyLevelsCount = 2;
        }

        private static void BuildColorTheme(GameObject root)
        {
            var theme = Node("ColorTheme", root).AddComponent<ColorTheme>();
            theme.mainGameColor = new Color(0.2f, 0.4f, 0.8f, 1);
            theme.secondGameColor = new Color(0.9f, 0.6f, 0.1f, 1);
            theme.foundColor = new Color(0.2f, 0.8f, 0.3f, 1);
            theme.alreadyFoundColor = new Color(0.9f, 0.8f, 0.2f, 1);
            theme.notFoundColor = new Color(0.9f, 0.2f, 0.2f, 1);
            theme.extraWordColor = new Color(0.6f, 0.3f, 0.9f, 1);
            theme.mainTextColor = Color.white;
            theme.secondTextColor = Color.black;
        }

        private static void BuildSound(GameObject root)
        {
            // Each clip has one sample and one channel at 44100 Hz, and is not streamed.
            Func<string, AudioClip> clip = name => AudioClip.Create(name, 1, 1, 44100, false);
            var sound = Node("SoundController", root).AddComponent<SoundController>();
            sound.clickSound = clip("click");
            sound.startLevelSound = clip("start_level");
            sound.levelCompleteSound = clip("level_complete");
            sound.levelProgressNextPackFinishSound = clip("next_pack");
            sound.questCompleteSound = clip("quest_complete");
            sound.shuffleSound = clip("shuffle");
            sound.selectWordSuccessSound = clip("word_success");
            sound.selectWordFailedSound = clip("word_failed");
            sound.selectWordAlreadyFoundSound = clip("word_already_found");
            // Six letter clips for selecting characters.
            sound.selectCharacterSounds = new[] { clip("letter_1"), clip("letter_2"), clip("letter_3"), clip("letter_4"), clip("letter_5"), clip("letter_6") };
        }

        private static void BuildPurchases(GameObject root)
        {
            // The same controller goes to the field and to _purchases, which later builders use
            // for their store buttons.
            var purchases = _purchases = Node("PurchasesController", root).AddComponent<PurchasesController>();
            // Three regular items. StoreDialog builds exactly three StoreItemViews and binds their
            // buy buttons to indexes 0 to 2.
            purchases.storeItems = new List<StoreItem>
            {
                new StoreItem("hints_10", 10, 0, 0, "$0.99"),
                new StoreItem("hints_30", 30, 5, 0, "$1.99", true),
                new StoreItem("hints_100", 100, 30, 0, "$4.99", false, true),
            };
            // Two sale items. StoreDialog builds a single sale item view with its own buy button.
            purchases.saleStoreItems = new List<StoreItem>
            {
                new StoreItem("sale_hints_50", 50, 10, 20, "$1.99", false, false, true),
                new StoreItem("sale_hints_150", 150, 30, 50, "$4.99", false, false, true),
            };
        }

        private static void BuildPool(GameObject root)
        {
            var pool = Node("GameObjectPool", root).AddComponent<GameObjectPool>();
            // Each entry pairs a pool type with its prefab and an initial count. SocialUserInfo
            // starts at zero.
            pool.GameObjectPoolInfos = new[]
            {
                PoolEntry(GameObjectPoolType.BoardCharacter, BoardCharacterPrefab(), 8),
                PoolEntry(GameObjectPoolType.SelectedWordCharacter, SelectedCharacterPrefab(), 8),
                PoolEntry(GameObjectPoolType.Energy, CanvasPoolable("Energy", GameObjectPoolType.Energy), 2),
                PoolEntry(GameObjectPoolType.Hint, CanvasPoolable("Hint", GameObjectPoolType.Hint), 1),
                PoolEntry(GameObjectPoolType.LargeSparksEffect, CanvasPoolable("LargeSparks", GameObjectPoolType.LargeSparksEffect), 1),
                PoolEntry(GameObjectPoolType.SmallSparksEffect, CanvasPoolable("SmallSparks", GameObjectPoolType.SmallSparksEffect), 2),
                PoolEntry(GameObjectPoolType.SocialUserInfo, SocialUserInfoPrefab(), 0),
            };
        }

        private static GameObjectPool.GameObjectPoolInfo PoolEntry(GameObjectPoolType type, GameObject prefab, int size)
        {
            return new GameObjectPool.GameObjectPoolInfo { gameObjectPoolType = type, gameObjectPrefab = prefab, initSize = size };
        }

        private static GameObject CanvasPoolable(string name, GameObjectPoolType type)
        {
            var prefab = Prefab(name);
            prefab.AddComponent<Image>().sprite = Blank;
            // The poolable part is tagged with the same type as its pool entry.
            prefab.AddComponent<BaseCanvasPoolableObject>().gameObjectPoolType = type;
            return prefab;
        }

        private static GameObject BoardCharacterPrefab()
        {
            var prefab = Prefab("BoardCharacter");
            // Host.Swipe finds these cells by their BoardCharacterController and their Character.
            // It moves the pointer to each cell's transform position.
            var cell = prefab.AddComponent<BoardCharacterController>();
            cell.backgroundImage = prefab.AddComponent<Image>();
            cell.characterText = Label(prefab, "Character");
            cell.defaultColor = Color.white;
            return prefab;
        }

        private static GameObject SelectedCharacterPrefab()
        {
            var prefab = Prefab("SelectedCharacter");
            var character = prefab.AddComponent<SelectedWordCharacterController>();
            character.gameObjectPoolType = GameObjectPoolType.SelectedWordCharacter;
            character.backgroundImage = prefab.AddComponent<Image>();
            character.characterText = Label(prefab, "Character");
            character.defaultColor = Color.white;
            return prefab;
        }

        private static GameObject SocialUserInfoPrefab()
        {
            var prefab = Prefab("SocialUserInfo");
            // Rows are 800 by 150, unlike the 100 by 100 default.
            prefab.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 150);
            var view = prefab.AddComponent<SocialUserInfoView>();
            view.gameObjectPoolType = GameObjectPoolType.SocialUserInfo;
            view.userPicture = Node("Picture", prefab).AddComponent<WebImage>();
            view.nameText = Label(prefab, "Name");
            // The invite button calls the row's own view. That handler has no parameters, so "tap
            // SocialUserInfoView.OnInviteClick 1" presses the invite on the second row found.
            view.inviteButton = ButtonTo(prefab, "Invite", view.OnInviteClick, "Invite.Button");
            view.defaultUserPicture = Blank;
            return prefab;
        }

        // ---- the three views ----

        private static GameObject BuildMainMenu(GameObject canvas)
        {
            // The main menu's CanvasGroup goes to the router through Build. The menu has a pack
            // ring, a progress arc, a daily tutorial cursor and three keyed buttons.
            var view = Node("MainMenuView", canvas);
            view.AddComponent<CanvasGroup>();
            var menu = view.AddComponent<MainMenuController>();
            menu.packProgressView = PackRing(view, "PackRing", PackProgressView.PackProgressViewType.MainMenu);
            menu.gameProgressArcView = ProgressArc(view);
            menu.dailyLevelTutorialCursorView = Cursor(view, "DailyCursor");
            ButtonTo(view, "PacksButton", menu.OnSelectPackClick, "Menu.Packs");
            ButtonTo(view, "DailyButton", menu.OnDailyLevelClick, "Menu.Daily");
            ButtonTo(view, "SettingsButton", menu.OnSettingsClick, "Menu.Settings");
            // The SocialController has a node of its own under the view. Its button is built
            // beside it, not under it.
            var social = Node("SocialController", view).AddComponent<SocialController>();
            social.socialButtonView = SocialButton(view, social);
            StoreIcon(view);
            return view;
        }

        private static CanvasGroup BuildSelectPacks(GameObject canvas)
        {
            var view = Node("SelectPacksView", canvas);
            // Unlike the other two views, this one returns its CanvasGroup directly for the
            // router.
            var group = view.AddComponent<CanvasGroup>();
            var select = view.AddComponent<SelectPackController>();
            Label(view, "Title", "Packs.Title");
            select.packProgressView = PackRing(view, "PackRing", PackProgressView.PackProgressViewType.FinalDialog);
            select.packItemViewPrefab = PackItemPrefab();
            // Matches the 200 unit height of PackItemPrefab.
            select.packItemHeight = 200;
            // A 1000 by 1200 scroll view. Its Content node lays pack items out top to bottom, 20
            // apart, with 30 units of padding above and below.
            select.scrollView = (RectTransform)Node("ScrollView", view, 1000, 1200).transform;
            var content = Node("Content", select.scrollView.gameObject, 1000, 100);
            select.packsScrollContentView = content.AddComponent<VerticalLayoutGroup>();
            select.packsScrollContentView.spacing = 20;
            select.packsScrollContentView.padding = new RectOffset(0, 0, 30, 30);
            var list = select.scrollView.gameObject.AddComponent<ScrollList>();
            list.content = (RectTransform)content.transform;
            // Tap reaches this list through its onValueChanged call. "tap
            // SelectPackController.OnScroll 0,-500" calls ScrollTo with (0, -500).
            list.onValueChanged.AddPersistentListener(select.OnScroll);
            ButtonTo(view, "BackButton", select.OnMainMenuClick, "Button.Close");
            return group;
        }

        private static GameController BuildGame(GameObject canvas)
        {
            var view = Node("GameView", canvas);
            view.AddComponent<CanvasGroup>();
            var game = view.AddComponent<GameController>();
            var header = Node("Header", view);
            game.headerView = header.AddComponent<CanvasGroup>();
            var board = Node("Board", view);
            game.boardView = board.AddComponent<CanvasGroup>();
            // Four colors for words.
            game.wordColors = new[] { new Color(0.2f, 0.6f, 1, 1), new Color(1, 0.5f, 0.2f, 1), new Color(0.4f, 0.8f, 0.3f, 1), new Color(0.8f, 0.3f, 0.7f, 1) };
            game.statisticText = Label(header, "Statistic");

            ButtonTo(header, "MainMenuButton", game.OnMainMenuClick, "Button.Close");
            // This store button has no key and so no title label. It shares OpenStore with the
            // main menu's store icon.
            ButtonTo(header, "StoreButton", _purchases.OpenStore);

            game.wordsListController = WordsList(board);
            game.charactersBoardController = CharactersBoard(board);

            // The hint button's title label is found again with GetComponentInChildren and used as
            // the hint view's title. The count label sits in a separate Badge node.
            var hint = ButtonTo(board, "HintButton", game.OnHintClick, "Game.Hint");
            game.hintButtonView = hint.gameObject.AddComponent<HintButtonView>();
            game.hintButtonView.titleText = hint.GetComponentInChildren<Text>();
            game.hintButtonView.hintsCountBadgeView = (RectTransform)Node("Badge", hint.gameObject).transform;
            game.hintButtonView.hintsCountText = Label(game.hintButtonView.hintsCountBadgeView.gameObject, "Count");
            game.hintTutorialCursorView = Cursor(board, "HintCursor");
            // The skip button is kept in a field. The shuffle and ask-friends buttons are only
            // wired.
            game.skipLevelButton = ButtonTo(board, "SkipLevelButton", game.OnSkipLevelClick, "Game.SkipLevel");
            ButtonTo(board, "ShuffleButton", game.OnShuffleCharactersClick, "Game.Shuffle");
            ButtonTo(board, "AskFriendsButton", game.OnAskFriendsClick, "Game.AskFriends");

            // No title key here. The view's two labels carry the text.
            var bonus = ButtonTo(board, "BonusHintsButton", game.OnBonusHintsInfoClick);
            game.bonusHintsButtonView = bonus.gameObject.AddComponent<BonusHintsButtonView>();
            game.bonusHintsButtonView.bonusInfoText = Label(bonus.gameObject, "BonusInfo");
            game.bonusHintsButtonView.bonusHintsAmountText = Label(bonus.gameObject, "BonusHints");

            var quest = Node("Quest", header).AddComponent<QuestProgressView>();
            // Both icons are plain pictures. The hint target is the hint button's own rect, so the
            // quest view points at that button.
            quest.energyIcon = (RectTransform)Picture(quest.gameObject, "EnergyIcon").transform;
            quest.hintIcon = (RectTransform)Picture(quest.gameObject, "HintIcon").transform;
            quest.energyProgressImage = Picture(quest.gameObject, "EnergyProgress");
            quest.progressValueText = Label(quest.gameObject, "ProgressValue");
            quest.hintButton = (RectTransform)hint.transform;
            game.questProgressView = quest;

            var progress = Node("LevelProgress", view);
            // The level progress node is built inactive, with its own CanvasGroup and pack ring.
            progress.SetActive(false);
            game.gameProgressController = progress.AddComponent<GameProgressController>();
            game.gameProgressController.progressView = progress.AddComponent<CanvasGroup>();
            game.gameProgressController.packProgressView = PackRing(progress, "PackRing", PackProgressView.PackProgressViewType.FinalDialog);
            return game;
        }

        private static WordsListController WordsList(GameObject board)
        {
            // The HintCharacter prefab is one letter cell. Its text sits under a Content node that
            // the view holds.
            var cell = Prefab("HintCharacter");
            var cellView = cell.AddComponent<HintCharacterView>();
            cellView.contentView = (RectTransform)Node("Content", cell).transform;
            cellView.characterText = Label(cellView.contentView.gameObject, "Character");

            // The Word prefab is one row: an 800 by 100 grid with a CanvasGroup, a HintWordView
            // that spawns the cell prefab, and a WordController.
            var row = Prefab("Word");
            ((RectTransform)row.transform).sizeDelta = new Vector2(800, 100);
            row.AddComponent<GridLayoutGroup>();
            row.AddComponent<CanvasGroup>();
            row.AddComponent<HintWordView>().characterHintViewPrefab = cell;
            row.AddComponent<WordController>();

            var list = Node("WordsList", board, 800, 600).AddComponent<WordsListController>();
            list.gameObject.AddComponent<VerticalLayoutGroup>().spacing = 20;
            list.wordPrefab = row;
            // The container is the list's own transform, so word rows go straight under WordsList
            // and its vertical layout.
            list.wordsContainer = list.transform;
            return list;
        }

        private static CharactersBoardController CharactersBoard(GameObject board)
        {
            var circle = Node("Characters", board, 600, 600).AddComponent<CharactersBoardController>();
            // The starting vector for the characters is (0, 250), which points up.
            circle.initCharacterVector = new Vector2(0, 250);
            var selected = Node("SelectedWord", board, 800, 100);
            circle.selectedWordController = selected.AddComponent<SelectedWordController>();
            circle.pathDrawer = Node("Path", board).AddComponent<PathDrawer>();
            circle.tutorialCursor = (RectTransform)Picture(circle.gameObject, "TutorialCursor").transform;
            // The tutorial cursor is built hidden.
            circle.tutorialCursor.gameObject.SetActive(false);
            return circle;
        }

        // ---- views shared by several screens ----

        private static PackProgressView PackRing(GameObject parent, string name, PackProgressView.PackProgressViewType type)
        {
            var node = Node(name, parent, 500, 500);
            var ring = node.AddComponent<PackProgressView>();
            ring.viewType = type;
            // The Radial child carries its own CanvasGroup under the 500 by 500 ring.
            var radial = Node("Radial", node, 500, 500);
            radial.AddComponent<CanvasGroup>();
            ring.radialProgressView = radial.AddComponent<RadialProgressView>();
            ring.radialProgressView.radialProgressImage = Picture(radial, "Progress");
            ring.radialProgressView.progressValueText = Label(radial, "Value");
            ring.radialProgressView.progressPin = (RectTransform)Picture(radial, "Pin").transform;
            // This field and the radial view's value field point at one shared Text, so writing
            // through either changes the same label.
            ring.progessValueText = ring.radialProgressView.progressValueText;
            ring.packTitleText = Label(node, "PackTitle");
            ring.packIconBackgroundImage = Picture(node, "IconBackground");
            ring.packIconImage = Picture(node, "Icon");
            return ring;
        }

        private static GameProgressArcView ProgressArc(GameObject parent)
        {
            var logo = Prefab("PackLogo");
            logo.AddComponent<Image>();
            logo.AddComponent<GameProgressArcPackLogoView>().packLogoImage = Picture(logo, "Logo");

            var pin = Prefab("PlayerPin");
            var pinView = pin.AddComponent<PlayerProfilePinView>();
            pinView.pinImage = Picture(pin, "Pin");
            pinView.avatarImage = Picture(pin, "Avatar");
            pinView.starImage = Picture(pin, "Star");
            pinView.defaultAvatarSprite = Blank;
            // All 20 avatar sprites are Blank, so a pin never lists as a picture in Screen,
            // whatever avatar it shows.
            pinView.avatarSprites = new Sprite[20];
            for (var i = 0; i < 20; i++)
            {
                pinView.avatarSprites[i] = Blank;
            }

            var node = Node("ProgressArc", parent, 1000, 500);
            // An Image with no sprite, so Screen never lists it.
            node.AddComponent<Image>();
            var arc = node.AddComponent<GameProgressArcView>();
            arc.packLogoPrefab = logo;
            arc.playerProfilePinViewPrefab = pin;
            arc.templatePackColor = new Color(0.5f, 0.5f, 0.5f, 1);
            arc.templatePackSprite = Blank;
            return arc;
        }

        private static TutorialCursorView Cursor(GameObject parent, string name)
        {
            // The cursor is a Blank picture with a TutorialCursorView, set to run from y 0 to y
            // -50.
            var cursor = Picture(parent, name).gameObject.AddComponent<TutorialCursorView>();
            cursor.yStartPosition = 0;
            cursor.yFinishPosition = -50;
            return cursor;
        }

        private static SocialButtonView SocialButton(GameObject parent, SocialController social)
        {
            var button = ButtonTo(parent, "SocialButton", social.OnSocialButtonClick);
            var view = button.gameObject.AddComponent<SocialButtonView>();
            // The background is the button's own Image, which NewButton adds. Both network icons
            // are Blank pictures.
            view.backgroundImage = button.GetComponent<Image>();
            view.loginButtonTitleText = Label(button.gameObject, "Title");
            view.loginBonusText = Label(button.gameObject, "Bonus");
            view.facebookIconView = Picture(button.gameObject, "FacebookIcon").gameObject;
            view.vkIconView = Picture(button.gameObject, "VkIcon").gameObject;
            view.facebookColor = new Color(0.23f, 0.35f, 0.6f, 1);
            view.vkColor = new Color(0.3f, 0.46f, 0.65f, 1);
            return view;
        }

        private static void StoreIcon(GameObject parent)
        {
            // This button and the game header's StoreButton call the same method on the same
            // target, so "tap PurchasesController.OpenStore" presses whichever of the two Tap
            // finds first.
            var button = ButtonTo(parent, "StoreButton", _purchases.OpenStore);
            button.gameObject.AddComponent<StoreIconView>().badgeImage = Picture(button.gameObject, "SaleBadge");
        }

        private static GameObject PackItemPrefab()
        {
            var prefab = Prefab("PackItem");
            ((RectTransform)prefab.transform).sizeDelta = new Vector2(1000, 200);
            var item = prefab.AddComponent<PackItemView>();
            var content = Node("Content", prefab, 1000, 200);
            content.AddComponent<CanvasGroup>();
            content.AddComponent<Image>();
            item.contentView = (RectTransform)content.transform;
            item.progressImageMask = Picture(content, "ProgressMask");
            item.progressImage = Picture(item.progressImageMask.gameObject, "Progress");
            item.packIconImage = Picture(content, "Icon");
            item.packTitleText = Label(content, "Title");
            item.levelsProgressText = Label(content, "Levels");
            item.lockPackColor = new Color(0.5f, 0.5f, 0.5f, 1);
            item.lockImageMaterial = new Material(Shader.Find("UI/Grayscale"));
            var button = prefab.AddComponent<Button>();
            // OnSelectPack has no parameters, so "tap PackItemView.OnSelectPack 0" selects the
            // first pack item found.
            button.onClick.AddPersistentListener(item.OnSelectPack);
            return prefab;
        }

        // ---- dialogs ----

        private static DialogsManager BuildDialogs(GameObject root)
        {
            // The manager sits under the root, beside the canvas. Its loading screen is built
            // inactive.
            var node = Node("DialogsManager", root);
            var dialogs = node.AddComponent<DialogsManager>();

            var loading = Node("LoadingScreen", node);
            dialogs.LoadingScreenController = loading.AddComponent<LoadingScreenController>();
            dialogs.LoadingScreenController.loadingView = Label(loading, "Loading", "Loading.Title").gameObject;
            loading.SetActive(false);

            GameObject content;
            // Each dialog follows one pattern: build the prefab, set the label fields, wire the
            // buttons, then give the prefab's GameObject to the manager.
            var info = Dialog<InfoDialogController>("InfoDialog", out content);
            info.titleText = Label(content, "Title");
            info.messageText = Label(content, "Message");
            ButtonTo(content, "OkButton", info.OnCloseButtonClick, "Button.Ok");
            dialogs.InfoDialogPrefab = info.gameObject;

            var request = Dialog<RequestDialogController>("RequestDialog", out content);
            request.titleText = Label(content, "Title");
            request.messageText = Label(content, "Message");
            // The accept button has no key. Its caption is a Text added on the button node itself,
            // not a child label.
            request.acceptButtonText = ButtonTo(content, "AcceptButton", request.OnAcceptButtonClick).gameObject.AddComponent<Text>();
            ButtonTo(content, "CancelButton", request.OnCloseButtonClick, "Button.Cancel");
            dialogs.RequestDialogPrefab = request.gameObject;

            var bonus = Dialog<BonusHintsInfoDialogController>("BonusHintsInfoDialog", out content);
            bonus.titleText = Label(content, "Title");
            bonus.bonusDoneMessageText = Label(content, "DoneMessage");
            bonus.bonusHintsAmountText = Label(content, "HintsAmount");
            bonus.newBonusMessageText = Label(content, "NewBonusMessage");
            // Closes through CloseDialog, not through a close-click handler as the info dialog
            // does.
            ButtonTo(content, "OkButton", bonus.CloseDialog, "Button.Ok");
            dialogs.BonusHintsInfoDialogPrefab = bonus.gameObject;

            dialogs.StoreDialogPrefab = StoreDialog();

            var sale = Dialog<SaleDialogController>("SaleDialog", out content, "Sale.Title");
            sale.saleMessageText = Label(content, "Message");
            sale.saleAdditionalMessageText = Label(content, "AdditionalMessage");
            sale.saleTimerText = Label(content, "Timer");
            ButtonTo(content, "BuyButton", sale.BuySaleItem, "Sale.Buy");
            ButtonTo(content, "CloseButton", sale.CloseDialog, "Button.Close");
            dialogs.SaleDialogPrefab = sale.gameObject;

            var rate = Dialog<RateAppDialogController>("RateAppDialog", out content, "Rate.Title");
            Label(content, "Message", "Rate.Message");
            ButtonTo(content, "RateButton", rate.OnRateClick, "Rate.Rate");
            ButtonTo(content, "LaterButton", rate.OnLaterClick, "Rate.Later");
            ButtonTo(content, "CancelButton", rate.OnCancelClick, "Rate.Cancel");
            dialogs.RateAppDialogPrefab = rate.gameObject;

            var receive = Dialog<ReceiveHintsDialogController>("ReceiveHintsDialog", out content, "ReceiveHints.Title");
            receive.messageText = Label(content, "Message");
            ButtonTo(content, "OkButton", receive.OnCloseButtonClick, "Button.Ok");
            dialogs.ReceiveHintsDialogPrefab = receive.gameObject;

            var tutorial = Dialog<TutorialInfoDialogController>("TutorialInfoDialog", out content);
            tutorial.messageText = Label(content, "Message");
            var tutorialButton = ButtonTo(content, "Button", tutorial.OnCloseButtonClick);
            tutorial.buttonTitleText = Label(tutorialButton.gameObject, "Title");
            dialogs.TutorialInfoDialogPrefab = tutorial.gameObject;

            // The daily tutorial has no controller type of its own and uses BaseDialogController
            // directly.
            var daily = Dialog<BaseDialogController>("DailyLevelTutorialDialog", out content, "Daily.Title");
            Label(content, "Message", "Daily.Message");
            ButtonTo(content, "OkButton", daily.CloseDialog, "Button.Ok");
            dialogs.DailyLevelTutorialDialogPrefab = daily.gameObject;

            dialogs.SettingsDialogPrefab = SettingsDialog();

            var language = Dialog<SelectLanguageDialogController>("SelectLanguageDialog", out content, "SelectLanguage.Title");
            // Six languages. Each button is named "Language " plus the code, uses the key
            // "Language." plus the code, and is bound to pass its code to OnLanguageSelect.
            foreach (var locale in new[] { "en", "ru", "de", "fr", "es", "pt" })
            {
                ButtonTo<string>(content, "Language " + locale, language.OnLanguageSelect, locale, "Language." + locale);
            }

            dialogs.SelectLanguageDialogPrefab = language.gameObject;

            var invite = Dialog<AppInviteDialogController>("AppInviteDialog", out content, "Invite.Title");
            var scroll = Node("ScrollView", content, 800, 900);
            // The invite rows go under this Content node. The ScrollList below scrolls it through
            // OnScroll.
            invite.contentView = (RectTransform)Node("Content", scroll, 800, 100).transform;
            // A keyed loading label inside the dialog, kept by the controller as a rect.
            invite.loadingView = (RectTransform)Label(content, "Loading", "Loading.Title").transform;
            invite.spacing = 10;
            var inviteList = scroll.AddComponent<ScrollList>();
            inviteList.content = invite.contentView;
            inviteList.onValueChanged.AddPersistentListener(invite.OnScroll);
            ButtonTo(content, "CloseButton", invite.CloseDialog, "Button.Close");
            dialogs.AppInviteDialogPrefab = invite.gameObject;

            var post = Dialog<VkPostHintBonusDialogController>("VkPostHintBonusDialog", out content, "VkPost.Title");
            post.messageText = Label(content, "Message");
            post.postButton = ButtonTo(content, "PostButton", post.OnPost, "VkPost.Post");
            ButtonTo(content, "CloseButton", post.CloseDialog, "Button.Close");
            dialogs.VkPostHintBonusDialogPrefab = post.gameObject;

            return dialogs;
        }

        private static GameObject StoreDialog()
        {
            GameObject content;
            var store = Dialog<StoreDialogController>("StoreDialog", out content, "Store.Title");
            store.currentHintsAmountText = Label(content, "HintsAmount");
            // The current hints label also gets a HintsAmountText with its own key.
            store.currentHintsAmountText.gameObject.AddComponent<HintsAmountText>().localizedStringKey = "Dialog.Store.CurrentHintsAmount";
            store.saleItemView = StoreItem(content, "SaleItem");
            // The sale item's buy button passes no argument.
            ButtonTo(store.saleItemView.gameObject, "BuyButton", store.BuySaleItem);
            store.storeItemViews = new StoreItemView[3];
            for (var i = 0; i < store.storeItemViews.Length; i++)
            {
                store.storeItemViews[i] = StoreItem(content, "Item " + i);
                // Each buy button is bound to its own index. BuyItem takes a parameter, so "tap
                // StoreDialogController.BuyItem 2" keeps the 2 as an argument to match and does
                // not use it to pick a holder.
                ButtonTo<int>(store.storeItemViews[i].gameObject, "BuyButton", store.BuyItem, i);
            }

            // The video item is a plain node with a keyed title, a play button and a timer label.
            store.videoItemView = Node("VideoItem", content);
            Label(store.videoItemView, "Title", "Store.WatchVideo");
            store.playRewardedVideoButton = ButtonTo(store.videoItemView, "PlayButton", store.ShowRewardedVideo);
            store.rewardedVideoTimer = Label(store.videoItemView, "Timer");
            ButtonTo(content, "CloseButton", store.CloseDialog, "Button.Close");
            return store.gameObject;
        }

        private static StoreItemView StoreItem(GameObject parent, string name)
        {
            var node = Node(name, parent, 800, 150);
            // Each store item node gets an Animator.
            node.AddComponent<Animator>();
            var item = node.AddComponent<StoreItemView>();
            item.backgroundImage = Picture(node, "Background");
            item.hintsAmountText = Label(node, "HintsAmount");
            item.itemDescriptionText = Label(node, "Description");
            item.priceText = Label(node, "Price");
            return item;
        }

        private static GameObject SettingsDialog()
        {
            GameObject content;
            var settings = Dialog<SettingsDialogController>("SettingsDialog", out content);
            // The dialog is given a default height of 900.
            settings.defaultDialogHeight = 900;
            settings.titleText = Label(content, "Title");
            settings.languageTitleText = Label(content, "LanguageTitle");
            settings.soundTitleText = Label(content, "SoundTitle");
            settings.versionText = Label(content, "Version");
            settings.languageButton = ButtonTo(content, "LanguageButton", settings.OnSelectLanguageClick);
            // Tap reaches this toggle through its wired call. "tap
            // SettingsDialogController.OnSoundToggleStateChanges" flips it, and an added "false"
            // turns it off.
            settings.soundToogle = Node("SoundToggle", content).AddComponent<Toggle>();
            settings.soundToogle.onValueChanged.AddPersistentListener(settings.OnSoundToggleStateChanges);
            settings.joinVkGroupButton = (RectTransform)ButtonTo(content, "JoinVkGroupButton", settings.OnJoinVkGroup, "Dialog.Settings.JoinVkGroup").transform;
            settings.joinVkGamesGroupButton = (RectTransform)ButtonTo(content, "JoinVkGamesGroupButton", settings.OnJoinVkGamesGroup, "Dialog.Settings.JoinVkGamesGroup").transform;
            var logout = ButtonTo(content, "LogoutButton", settings.OnLogout);
            settings.logoutButton = (RectTransform)logout.transform;
            // The controller keeps the LocalizableText of the logout title, not the Text.
            settings.logoutLocalizableText = Label(logout.gameObject, "Title", "Dialog.Settings.Logout").GetComponent<LocalizableText>();
            ButtonTo(content, "CloseButton", settings.CloseDialog, "Button.Close");
            return settings.gameObject;
        }
    }
}
