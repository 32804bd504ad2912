/*
 * Builds the battle scene's whole UI tree in code on the given canvas and wires each button to a
 * handler on the component it drives. Hud is the entry point: it makes the BattleUi root and the
 * HUD widgets, then calls the helpers for the joysticks, minimap, tower pack, training overlay,
 * menu and dialogs. Every helper creates its node, adds the gameplay component and fills that
 * component's fields with the children it creates, so the components get their references here
 * rather than from a scene file. The order matters in two places. Later siblings draw over earlier
 * ones, so menus and dialogs come last. Menu must be stored on the BattleUi before Dialogs runs,
 * because the game-over exit button reads it.
 */
using UnityEngine;
using UnityEngine.UI;
using dorveno;
using dorveno.ui;
using UI;
using UI.Battle;
using UI.MiniMap;
using Utils.Joystick;

namespace Play
{
    /// <summary>The battle's canvas: the HUD, the sticks, the tower cards and the dialogs (screen 1280 x 720).</summary>
    public static partial class Battle
    {
        /// <summary>
        /// Builds the HUD for player p; p's alt and special attacks are wired straight to two
        /// buttons, so p must already exist.
        /// </summary>
        static void Hud(Transform canvas, player p)
        {
            // Root of the HUD; its BattleUi component is the target of the menu, base and
            // minimap-independent buttons below.
            GameObject hud = Build.Ui("battleUi", canvas, 640, 360, 1280, 720);
            BattleUi ui = hud.AddComponent<BattleUi>();
            // A separate full-screen layer for the health bars, created after the HUD root so the
            // bars draw above it; the bars themselves are made by BattleUi from the two patterns.
            ui.hpBarsTransform = Build.Ui("hpBars", canvas, 0, 0, 1280, 720).transform;
            ui.hpBarPattern = s_hpBar;
            ui.hpBarBossPattern = s_bossHpBar;
            Build.Button("btnMenu", canvas, ui.OnShowBattleMenu, "Menu", 1220, 690);

            // Player and base health bars, stacked at y 690 and 660; each component is handed the
            // fill picture it created as its child.
            playerHpBar php = Build.Ui("playerHp", canvas, 400, 690, 300, 20).AddComponent<playerHpBar>();
            php.progress = Build.Picture("playerHpFill", php.transform);
            basehp bhp = Build.Ui("baseHp", canvas, 400, 660, 300, 20).AddComponent<basehp>();
            bhp.baseHPBar = Build.Picture("baseHpFill", bhp.transform);
            // The enemy counter starts empty; the added enemyscount_update component is what fills
            // it.
            Build.Label("enemyCount", canvas, "", 640, 690).gameObject.AddComponent<enemyscount_update>();
            // Base button opens the home base dialog through BattleUi; homeBaseClose in Dialogs
            // calls the matching close handler.
            Build.Button("btnBase", canvas, ui.OnHomeBaseOpen, "Base", 1000, 150).gameObject.AddComponent<btnbase>();
            Build.Button("btnAltFire", canvas, p.TryAltAttack, "Alt fire", 880, 80);
            Build.Button("btnSpecFire", canvas, p.TrySpecAttack, "Special", 880, 150);
            Minimap(canvas);

            // Left half of the screen (centre 320, 360, width 640) is the move panel; its joystick
            // is a child, placed relative to the panel.
            GameObject movePanel = Build.Ui("movePanel", canvas, 320, 360, 640, 720);
            JoystickPanel panel = movePanel.AddComponent<JoystickPanel>();
            panel.m_strName = "move";
            panel.m_joystick = Stick("moveStick", "move", movePanel.transform, -170, -210);
            // The attack stick has no panel and sits directly on the canvas at the lower right.
            GameObject attackStick = Stick("attackStick", "attack", canvas, 1130, 150).gameObject;

            // The tower pack receives the move panel and the attack stick GameObjects, not their
            // Joystick components.
            TowerPack(canvas, movePanel, attackStick);
            // Menu is assigned before Dialogs because the game-over dialog's exit button reads
            // ui.m_battleMenu.
            ui.ingameTraining = Training(canvas);
            ui.m_battleMenu = Menu(canvas);
            Dialogs(canvas, ui);
        }

        /// <summary>
        /// Makes a 200 x 200 stick with an 80 x 80 knob child; stickName is the name the Joystick
        /// component reports, separate from the GameObject name.
        /// </summary>
        static Joystick Stick(string name, string stickName, Transform parent, float x, float y)
        {
            GameObject go = Build.Ui(name, parent, x, y, 200, 200);
            // The Image gives the stick area a Graphic, which Unity UI needs before the area can
            // receive pointer events.
            go.AddComponent<Image>().sprite = Build.Blank;
            Joystick js = go.AddComponent<Joystick>();
            js.m_name = stickName;
            js.m_bReturn = true;
            // The knob is a child named after the stick plus "Knob", so two sticks never share a
            // knob name.
            js.m_stick = Build.Picture(name + "Knob", go.transform);
            ((RectTransform)js.m_stick.transform).sizeDelta = new Vector2(80, 80);
            // Returns the component, so callers that need the GameObject take .gameObject.
            return js;
        }

        /// <summary>The small map where and as View.ClickToBigMap puts it back: pinned top-left by its top-left pivot.</summary>
        static void Minimap(Transform canvas)
        {
            // Built with no click handler and no text; the click goes to the View below once it
            // exists.
            Button b = Build.Button("minimap", canvas, null, "", 0, 720);
            // With the top-left pivot, the position (0, 720) becomes the rectangle's top-left
            // corner, so the 200 x 200 map covers x 0..200 and y 520..720.
            RectTransform rt = (RectTransform)b.transform;
            rt.sizeDelta = new Vector2(200, 200);
            rt.pivot = new Vector2(0, 1);
            View view = b.gameObject.AddComponent<View>();
            view.m_iCellSize = 2;
            view.m_arPrefabs = s_markers;
            // One marker layer, sized like the map and parented to the button.
            view.m_layers = new[] { (RectTransform)Build.Ui("minimapMarks", b.transform, 0, 0, 200, 200).transform };
            b.onClick.AddPersistentListener(view.ClickToBigMap);
        }

        /// <summary>
        /// Builds the tower strip along the bottom edge (centre 640, 0, height 120) plus its hidden
        /// setup, upgrade and background-cancel pieces, each stored on towerpack_ingame.
        /// </summary>
        static void TowerPack(Transform canvas, GameObject movePanel, GameObject attackStick)
        {
            GameObject go = Build.Ui("towerPack", canvas, 640, 0, 1280, 120);
            towerpack_ingame pack = go.AddComponent<towerpack_ingame>();
            pack.towercards_content = Build.Ui("towerCards", go.transform, 0, 60, 800, 100).transform;
            pack.JoyStick1 = movePanel;
            pack.JoyStick2 = attackStick;
            pack.grayButton = Build.Blank;

            // The card the deck is copied from (towerpack_ingame hides it once the cards are made).
            ButtonContentAnimator cardButton = Build.Button<ButtonContentAnimator>("card", go.transform, null, "", 0, 200);
            // The card template: btntower gets the button, picture, price label, price icon and
            // help finger it needs for every card copied from it.
            btntower card = cardButton.gameObject.AddComponent<btntower>();
            card.button = cardButton;
            card.towerImage = Build.Picture("towerImage", card.transform);
            card.priceText = Build.Label("price", card.transform, "", 0, -20);
            card.priceImage = Build.Picture("priceIcon", card.transform, -30, -20).transform;
            card.help_finger = Build.Picture("helpFinger", card.transform, 20, 20).transform;
            // The help finger starts hidden.
            card.help_finger.gameObject.SetActive(false);
            pack.cardTemplate = card;

            // Setup panel: OK and Cancel 85 units either side of its centre; only OK is kept on
            // the pack, and the panel starts hidden.
            GameObject setup = Build.Ui("towerSetupPanel", go.transform, 0, 0, 340, 60);
            pack.btnOk = Build.Button("btnTowerOk", setup.transform, pack.btnOkClick, "OK", -85, 0);
            Build.Button("btnTowerCancel", setup.transform, pack.btnCancelClick, "Cancel", 85, 0);
            setup.SetActive(false);
            pack.towersetup_panel = setup.transform;

            // Upgrade panel: Upgrade, Repair and Destroy at x -170, 0 and 170, hidden until shown.
            GameObject upgrade = Build.Ui("towerUpgradePanel", go.transform, 0, 0, 520, 60);
            towersetupupgrade tsu = upgrade.AddComponent<towersetupupgrade>();
            ButtonContentAnimator up = Build.Button<ButtonContentAnimator>("btnTowerUpgrade", upgrade.transform, pack.btnUpgradeClick, "Upgrade", -170, 0);
            // The two bonus labels sit under the Upgrade button, left and right; its price label
            // sits 30 units above inside its own panel.
            tsu.upgradeBonusFirst = Build.Label("upgradeHp", up.transform, "", -40, -30);
            tsu.upgradeBonusSecond = Build.Label("upgradeDamage", up.transform, "", 40, -30);
            tsu.pnlUpgradePrice = Build.Ui("upgradePricePanel", up.transform, 0, 30);
            tsu.upgradePrice = Build.Label("upgradePrice", tsu.pnlUpgradePrice.transform);
            Button repair = Build.Button("btnTowerRepair", upgrade.transform, pack.btnRepairClick, "Repair", 0, 0);
            // Repair's price panel is stored as pnlRevivePrice, with its label as repairPrice.
            tsu.pnlRevivePrice = Build.Ui("repairPricePanel", repair.transform, 0, 30);
            tsu.repairPrice = Build.Label("repairPrice", tsu.pnlRevivePrice.transform);
            Build.Button("btnTowerDestroy", upgrade.transform, pack.btnDestroyClick, "Destroy", 170, 0);
            upgrade.SetActive(false);
            pack.towerupgrade_panel = upgrade.transform;

            // A full-screen 1280 x 720 button that calls BgClick, created hidden and after the
            // tower strip so it draws above it.
            Button bg = Build.Button("towerCancelBg", canvas, pack.BgClick, "", 640, 360);
            ((RectTransform)bg.transform).sizeDelta = new Vector2(1280, 720);
            bg.gameObject.SetActive(false);
            pack.cancelBg = bg.transform;

            // The help text is grouped under a CanvasGroup, which the pack holds as helpGroup.
            GameObject help = Build.Ui("towerHelp", canvas, 640, 500, 400, 40);
            pack.helpGroup = help.AddComponent<CanvasGroup>();
            Build.Label("towerHelpText", help.transform, "Drag the tower to its place and press OK");
        }

        /// <summary>
        /// Builds the in-battle training overlay with two lessons, ids 1 and 2, each a label in the
        /// content node, and returns it for BattleUi.
        /// </summary>
        static training_ingame Training(Transform canvas)
        {
            GameObject go = Build.Ui("trainingHelp", canvas, 640, 360, 600, 400);
            training_ingame t = go.AddComponent<training_ingame>();
            t.content = Build.Ui("trainingContent", go.transform).transform;
            t.lessons.Add(new training_ingame.Lesson { id = 1, data = Build.Label("lessonMove", t.content, "Left stick drives, right stick aims and fires").transform });
            t.lessons.Add(new training_ingame.Lesson { id = 2, data = Build.Label("lessonTower", t.content, "Press a tower card to build a tower").transform });
            // The close button's transform, not the Button, is what training_ingame keeps.
            t.btnClose = Build.Button("trainingClose", go.transform, t.btnClose_Click, "Close", 0, -150).transform;
            return t;
        }

        /// <summary>
        /// Builds the pause menu with Continue, Options and Exit stacked at y 80, 0 and -80, and
        /// returns it hidden.
        /// </summary>
        static BattleMenuDlg Menu(Transform canvas)
        {
            GameObject go = Build.Ui("battleMenu", canvas, 640, 360, 400, 300);
            BattleMenuDlg menu = go.AddComponent<BattleMenuDlg>();
            // Takes the Canvas component from the transform passed in as canvas.
            menu.m_owner = canvas.GetComponent<Canvas>();
            Build.Button("menuContinue", go.transform, menu.OnPressOk, "Continue", 0, 80);
            Build.Button("menuOptions", go.transform, menu.OnShowOptionsDlg, "Options", 0, 0);
            Build.Button("menuExit", go.transform, menu.OnPressExitGame, "Exit", 0, -80);
            // The options dialog is built on the canvas after the menu, so it draws above it; the
            // menu keeps only its Transform.
            menu.m_optionsDlgPref = Options(canvas);
            go.SetActive(false);
            return menu;
        }

        /// <summary>
        /// Builds the options dialog with two overlapping pages, options and controls, each as
        /// large as the dialog, and returns it hidden.
        /// </summary>
        static Transform Options(Transform canvas)
        {
            GameObject go = Build.Ui("optionsDlg", canvas, 640, 360, 500, 400);
            OptionsDlg o = go.AddComponent<OptionsDlg>();
            GameObject page = Build.Ui("optionsPage", go.transform, 0, 0, 500, 400);
            o.m_optionsDlg = page.transform;
            o.m_renderQualityList = Build.Choice("qualityList", page.transform, 0, 150, "High", "Medium", "Low");
            o.m_regionList = Build.Choice("regionList", page.transform, 0, 100, "Auto");
            // The region list offers only "Auto" and cannot be changed from here.
            o.m_regionList.interactable = false;
            o.m_soundList = Build.Choice("soundList", page.transform, 0, 50, "On", "Off");
            o.m_enviromentList = Build.Choice("environmentList", page.transform, 0, 0, "On", "Off");
            // The FPS toggle is a Toggle on a bare UI node, with no graphics of its own.
            o.m_showFps = Build.Ui("showFps", page.transform, 0, -50).AddComponent<Toggle>();
            Build.Button("optionsApply", page.transform, o.OnPressApply, "Apply", -170, -150);
            Build.Button("optionsCancel", page.transform, o.OnPressCancel, "Cancel", 0, -150);
            Build.Button("optionsControls", page.transform, o.OnOpenControlsDlg, "Controls", 170, -150);
            // The controls page is created without being hidden, and OptionsDlg keeps a reference
            // to it.
            GameObject controls = Build.Ui("controlsPage", go.transform, 0, 0, 500, 400);
            o.m_controlsDlg = controls.transform;
            Build.Label("controlsText", controls.transform, "Left stick: drive. Right stick: aim and fire.");
            Build.Button("controlsDevMove", controls.transform, o.OnEnableDevMove, "Region", -85, -150);
            Build.Button("controlsClose", controls.transform, o.OnCloseControlsDlg, "Back", 85, -150);
            go.SetActive(false);
            return go.transform;
        }

        /// <summary>The dialogs that hide themselves on their first enable start active, as in the scene file.</summary>
        static void Dialogs(Transform canvas, BattleUi ui)
        {
            // The wave-start dialog stays active; its counter text starts at "5".
            GameObject begin = Build.Ui("beginWaveDlg", canvas, 640, 360, 300, 200);
            Build.Label("beginWaveTitle", begin.transform, "Get ready", 0, 50);
            begin.AddComponent<beginwavedlg>().counter = Build.Label("beginWaveCounter", begin.transform, "5");

            // Built between the begin and end dialogs, which fixes its draw order between them.
            EndWave(canvas);

            // The end-game dialog is full screen with a blank Image, so it catches pointer events
            // over the whole HUD below; its visible part is the 400 x 300 body.
            GameObject end = Build.Ui("endGameDlg", canvas, 640, 360, 1280, 720);
            end.AddComponent<Image>().sprite = Build.Blank;
            GameObject body = Build.Ui("endGameBody", end.transform, 0, 0, 400, 300);
            Build.Label("endGameTitle", body.transform, "Your tank is destroyed", 0, 100);
            endgamedlg eg = end.AddComponent<endgamedlg>();
            eg.body = body;
            // The Continue button is stored as a GameObject; gold and silver prices sit 60 units
            // either side under it.
            eg.buttonConinue = Build.Button<ButtonContentAnimator>("btnContinue", body.transform, eg.btnContinueClick, "Continue", 0, 20).gameObject;
            eg.GC_continue_price = Price("continueGoldPrice", body.transform, -60, -30);
            eg.SC_continue_price = Price("continueSilverPrice", body.transform, 60, -30);
            Build.Button("endGameExit", body.transform, eg.btnExitClick, "Exit", 0, -100);

            GameObject home = Build.Ui("homeBaseDlg", canvas, 640, 360, 400, 300);
            Build.Label("homeBaseTitle", home.transform, "Home base", 0, 100);
            Build.Button("homeBaseClose", home.transform, ui.OnHomeBaseClose, "Close", 0, -100);
            home.AddComponent<homebasedlg>();

            GameObject over = Build.Ui("gameOverDlg", canvas, 640, 360, 400, 300);
            Build.Label("gameOverTitle", over.transform, "The base is lost", 0, 100);
            // Exits through the battle menu's handler, so Menu must already have run.
            Build.Button("gameOverExit", over.transform, ui.m_battleMenu.OnPressExitGame, "Exit", 0, -100);
            over.AddComponent<gameoverdlg>();
        }

        /// <summary>
        /// Makes an icon-and-label group; unlike Reward, it returns only the group, and the label
        /// is left as the child named "Text".
        /// </summary>
        static GameObject Price(string name, Transform parent, float x, float y)
        {
            GameObject go = Build.Ui(name, parent, x, y);
            Build.Picture("icon", go.transform, -30, 0);
            Build.Label("Text", go.transform);
            return go;
        }

        /// <summary>
        /// Builds the end-of-wave dialog: a timer, wave and kill counts, a grid of reward rows, an
        /// experience line, the chest with its effects, and a dungeon-success footer.
        /// </summary>
        static void EndWave(Transform canvas)
        {
            GameObject go = Build.Ui("endWaveDlg", canvas, 640, 360, 600, 500);
            endwavedlg d = go.AddComponent<endwavedlg>();
            Build.Label("endWaveTitle", go.transform, "Wave cleared", 0, 220);

            d.dlgTimerContainer = Build.Ui("nextWaveTimer", go.transform, 0, 170);
            d.counter = Build.Label("nextWaveCounter", d.dlgTimerContainer.transform, "10");
            d.wavestoEnd = Build.Label("wavesLeft", Build.Ui("wavesLeftPanel", go.transform, 0, 130).transform);
            d.enemyKills = Build.Label("enemyKills", Build.Ui("enemyKillsPanel", go.transform, 0, 130).transform);

            // Reward rows: wave rewards at y 80 and kill rewards at y 30, with gold, silver and
            // energy at x -150, 0 and 150; each call writes its label straight into the dialog's
            // field through out.
            d.dlgGCReward_Wave = Reward("waveGoldReward", go.transform, -150, 80, "waveGold", out d.rwrdText_GC_Wave);
            d.dlgSCReward_Wave = Reward("waveSilverReward", go.transform, 0, 80, "waveSilver", out d.rwrdText_SC_Wave);
            d.dlgEnergyReward_Wave = Reward("waveEnergyReward", go.transform, 150, 80, "waveEnergy", out d.rwrdText_Energy_Wave);
            d.dlgGCReward_Enemys = Reward("killGoldReward", go.transform, -150, 30, "killGold", out d.rwrdText_GC_Enemys);
            d.dlgSCReward_Enemys = Reward("killSilverReward", go.transform, 0, 30, "killSilver", out d.rwrdText_SC_Enemys);
            d.dlgEnergyReward_Enemys = Reward("killEnergyReward", go.transform, 150, 30, "killEnergy", out d.rwrdText_Energy_Enemys);

            d.rwrdExperienceContainer = Build.Ui("experienceReward", go.transform, 0, -20);
            d.experienceCount = Build.Label("experience", d.rwrdExperienceContainer.transform);

            d.chestContainer = Build.Ui("chestContainer", go.transform, 0, -100);
            d.chest = Build.Picture("chest", d.chestContainer.transform).transform;
            d.rays = Build.Picture("chestRays", d.chestContainer.transform);
            d.explosion = Build.Picture("chestExplosion", d.chestContainer.transform).transform;
            // The explosion picture and the chest sound node both start inactive.
            d.explosion.gameObject.SetActive(false);
            d.chestSfx = Build.Node("chestSfx", d.chestContainer.transform, Vector3.zero);
            d.chestSfx.AddComponent<AudioSource>();
            d.chestSfx.SetActive(false);
            // The chest reward row shares the chest's position (0, -100); its two labels go
            // through locals, and are assigned to the dialog after both calls.
            d.rwrdChestContainer = Build.Ui("chestReward", go.transform, 0, -100);
            Text chestGold, chestSilver;
            Reward("chestGoldReward", d.rwrdChestContainer.transform, -75, 0, "chestGold", out chestGold);
            Reward("chestSilverReward", d.rwrdChestContainer.transform, 75, 0, "chestSilver", out chestSilver);
            d.rwrdText_GC_Chest = chestGold;
            d.rwrdText_SC_Chest = chestSilver;

            d.dlgDungeonSuccess = Build.Ui("dungeonSuccess", go.transform, 0, -180);
            Build.Label("dungeonSuccessText", d.dlgDungeonSuccess.transform, "Dungeon cleared!", 0, 30);
            Build.Button("endWaveExit", d.dlgDungeonSuccess.transform, d.btnExitClick, "Exit", 0, -20);
            // The dungeon-success footer, with its Exit button, starts hidden.
            d.dlgDungeonSuccess.SetActive(false);
        }

        /// <summary>
        /// Returns the reward group and passes out its label, which shows "--" until it is set.
        /// </summary>
        static GameObject Reward(string name, Transform parent, float x, float y, string textName, out Text text)
        {
            GameObject go = Build.Ui(name, parent, x, y);
            Build.Picture("icon", go.transform, -30, 0);
            text = Build.Label(textName, go.transform, "--", 20, 0);
            return go;
        }
    }
}
