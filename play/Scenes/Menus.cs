/*
 * Registers four menu scenes by name with Engine; each builder runs when its scene is requested.
 * Register first creates the shared highlight sprite and tower item, so the builders can read
 * them. Each selector builds the same way: a canvas, a full-screen root holding the scene's
 * controller, and a full-screen panel of buttons wired to that controller's handlers. It then
 * builds the options, buy and training dialogs as hidden full-screen panels, and gives their
 * transforms back to the controller. Because every panel is 1280 x 720, every position in these
 * builders is in screen pixels.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;

namespace Play
{
    /// <summary>The menu scenes: selectcharacter, selectseason, selectdungeon, selecttowerset.</summary>
    public static partial class Menus
    {
        /// <summary>
        /// Built once in Register and kept for the scene builders.
        /// </summary>
        static Transform s_towerItem;
        /// <summary>
        /// A 1 x 1 sprite used as the Seasons button's highlighted state; it is null until Register
        /// runs.
        /// </summary>
        static Sprite s_highlight;

        public static void Register()
        {
            // The rect covers the whole 1 x 1 texture, and Vector2.zero puts the pivot at its
            // bottom-left.
            s_highlight = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            s_highlight.name = "highlight";
            s_towerItem = TowerItem();
            // These strings are the scene keys, so renaming one means renaming it wherever the
            // scene is requested.
            Engine.RegisterScene("selectcharacter", SelectCharacter);
            Engine.RegisterScene("selectseason", SelectSeason);
            Engine.RegisterScene("selectdungeon", SelectDungeon);
            Engine.RegisterScene("selecttowerset", SelectTowerSet);
        }

        static void SelectSeason()
        {
            Transform canvas = Build.Canvas();
            GameObject root = Build.Ui("SeasonSelector", canvas, 0, 0, 1280, 720);
            scene_seasonselector s = root.AddComponent<scene_seasonselector>();
            // Buttons pass null text; each one gets only its name and a handler on the controller.
            s.selectorui = Panel("SeasonMenu", root.transform).transform;
            Build.Button("Options", s.selectorui, s.OnShowOptionsDlg, null, 1200, 680);
            Build.Button("BuyCubes", s.selectorui, s.OnPressShowBuyGoldCubesDlg, null, 900, 680);
            Build.Button("BuyCoins", s.selectorui, s.OnPressShowBuySilverCoinsDlg, null, 700, 680);
            Build.Button("Back", s.selectorui, s.OnPressBack, null, 80, 40);
            Build.Button("Start", s.selectorui, s.OnPressStart, null, 1200, 40);
            Build.Button("Training", s.selectorui, s.btnTrainingClick, null, 80, 680);
            Build.Button("WBOShop", s.selectorui, s.btnOpenWBOShop, null, 500, 40);
            Build.Button("WBSShop", s.selectorui, s.btnOpenWBSShop, null, 700, 40);
            // The dialogs are added after the menu panel, so they draw above it when shown; each
            // builder returns them hidden.
            s.optionsDlg = Options(root.transform).transform;
            s.buymoneyDlg = BuyCoins(root.transform).transform;
            s.dlgTraining = Training(root.transform).transform;
        }

        static void SelectDungeon()
        {
            Transform canvas = Build.Canvas();
            GameObject root = Build.Ui("DungeonSelector", canvas, 0, 0, 1280, 720);
            wbodungeonlist.scene_dungeonselector s = root.AddComponent<wbodungeonlist.scene_dungeonselector>();
            s.selectorui = Panel("DungeonMenu", root.transform).transform;
            s.dungeonName = Build.Label("DungeonName", s.selectorui, "", 640, 600);
            s.btnStart = Build.Button("Start", s.selectorui, s.OnPressStart, null, 1200, 40);
            // Start, NotReady and Ready share one spot (1200, 40); only Start has a click handler
            // here.
            s.btnNotRedy = Build.Button("NotReady", s.selectorui, null, null, 1200, 40);
            s.btnRedy = Build.Button("Ready", s.selectorui, null, null, 1200, 40);
            s.btnBuy = Build.Button("BuyDungeon", s.selectorui, null, null, 1000, 40);
            s.btnSeasons = Build.Button<ButtonContentAnimator>("Seasons", s.selectorui, s.OnPressGOTOSeasons, null, 80, 600);
            // SpriteState is a struct, so it is copied, changed and assigned back; changing the
            // property's field in place would not compile.
            SpriteState highlight = s.btnSeasons.spriteState;
            highlight.highlightedSprite = s_highlight;
            s.btnSeasons.spriteState = highlight;
            Build.Button("Back", s.selectorui, s.OnPressBack, null, 80, 40);
            Build.Button("Options", s.selectorui, s.OnShowOptionsDlg, null, 1200, 680);
            Build.Button("BuyCubes", s.selectorui, s.OnPressShowBuyGoldCubesDlg, null, 900, 680);
            Build.Button("BuyCoins", s.selectorui, s.OnPressShowBuySilverCoinsDlg, null, 700, 680);
            Build.Button("Training", s.selectorui, s.btnTrainingClick, null, 80, 680);
            s.optionsDlg = Options(root.transform).transform;
            s.buymoneyDlg = BuyCoins(root.transform).transform;
            s.dlgTraining = Training(root.transform).transform;
        }

        /// <summary>A full-screen panel, so its children's positions are screen pixels.</summary>
        static GameObject Panel(string name, Transform parent)
        {
            // Origin (0, 0), size 1280 x 720.
            return Build.Ui(name, parent, 0, 0, 1280, 720);
        }

        /// <summary>A button whose click shows a dialog, wired as a scene wires GameObject.SetActive(true).</summary>
        static Button Opens(string name, Transform parent, GameObject dialog, float x, float y)
        {
            Button b = Build.Button(name, parent, null, null, x, y);
            // The listener is stored with the argument true, so a click calls
            // dialog.SetActive(true) and nothing hides the dialog again.
            b.onClick.AddPersistentListener(dialog.SetActive, true);
            return b;
        }

        /// <summary>The options dialog with its controls page; hidden until a menu opens it.</summary>
        static OptionsDlg Options(Transform parent)
        {
            // Both pages are full-screen panels that overlap. The options page stays visible and
            // the controls page starts hidden, so opening the dialog shows options first.
            GameObject go = Panel("OptionsDlg", parent);
            OptionsDlg dlg = go.AddComponent<OptionsDlg>();
            dlg.m_optionsDlg = Panel("OptionsPage", go.transform).transform;
            dlg.m_renderQualityList = Build.Choice("QualityList", dlg.m_optionsDlg, 640, 560, "High", "Medium", "Low");
            dlg.m_regionList = Build.Choice("RegionList", dlg.m_optionsDlg, 640, 500, "Auto");
            dlg.m_soundList = Build.Choice("SoundList", dlg.m_optionsDlg, 640, 440, "On", "Off");
            dlg.m_enviromentList = Build.Choice("SceneryList", dlg.m_optionsDlg, 640, 380, "On", "Off");
            dlg.m_showFps = Build.Ui("ShowFps", dlg.m_optionsDlg, 640, 320).AddComponent<Toggle>();
            Build.Button("OptionsApply", dlg.m_optionsDlg, dlg.OnPressApply, null, 540, 100);
            Build.Button("OptionsCancel", dlg.m_optionsDlg, dlg.OnPressCancel, null, 740, 100);
            Build.Button("OptionsControls", dlg.m_optionsDlg, dlg.OnOpenControlsDlg, null, 640, 200);
            dlg.m_controlsDlg = Panel("ControlsPage", go.transform).transform;
            Build.Button("ControlsBack", dlg.m_controlsDlg, dlg.OnCloseControlsDlg, null, 640, 100);
            dlg.m_controlsDlg.gameObject.SetActive(false);
            // The whole dialog is hidden last, after its children are set up.
            go.SetActive(false);
            return dlg;
        }

        /// <summary>
        /// The buy dialog: the money page, which the menus' BuyCubes opens, sells Utils.IAP's three cube
        /// packs; the gold page is BuyCoins'.
        /// </summary>
        static BuyCoinsDlg BuyCoins(Transform parent)
        {
            GameObject go = Panel("BuyCoinsDlg", parent);
            BuyCoinsDlg dlg = go.AddComponent<BuyCoinsDlg>();
            dlg.goldPage = Panel("GoldPage", go.transform).transform;
            dlg.moneyPage = Panel("MoneyPage", go.transform).transform;
            // Each pack button shows its amount as text and passes its own string key to
            // OnPressBuyPack.
            Build.Button("BuySmallPack", dlg.moneyPage, null, "500", 340, 360).onClick.AddPersistentListener(dlg.OnPressBuyPack, "cubs_pack_small");
            Build.Button("BuyMediumPack", dlg.moneyPage, null, "1200", 640, 360).onClick.AddPersistentListener(dlg.OnPressBuyPack, "cubs_pack_medium");
            Build.Button("BuyBigPack", dlg.moneyPage, null, "2500", 940, 360).onClick.AddPersistentListener(dlg.OnPressBuyPack, "cubs_pack_big");
            // The tabs and the close button are children of the dialog, not of a page, so they are
            // not hidden with either page.
            Build.Button("GoldTab", go.transform, dlg.OnPressBuyGold, null, 540, 600);
            Build.Button("MoneyTab", go.transform, dlg.OnPressBuyMoney, null, 740, 600);
            Build.Button("CloseBuyCoins", go.transform, dlg.OnPressClose, null, 1200, 680);
            go.SetActive(false);
            return dlg;
        }

        /// <summary>The training overlay: three lessons, next/close on the first ones, last on the final one.</summary>
        static training Training(Transform parent)
        {
            GameObject go = Panel("TrainingDlg", parent);
            training t = go.AddComponent<training>();
            t.content = Panel("Lessons", go.transform).transform;
            // Lessons 1 to 3 are stacked at the same spot (640, 400); the list keeps them in
            // creation order.
            for (int i = 1; i <= 3; i++)
                t.lessons.Add(Build.Label("Lesson" + i, t.content, "lesson " + i, 640, 400).transform);
            // Next and Last share the spot (1000, 100). Last calls the same handler as Close, so
            // finishing the final lesson closes the overlay.
            t.btnNext = Build.Button("TrainingNext", go.transform, t.btnNext_Click, null, 1000, 100).transform;
            t.btnClose = Build.Button("TrainingClose", go.transform, t.btnClose_Click, null, 1200, 680).transform;
            t.btnLast = Build.Button("TrainingLast", go.transform, t.btnClose_Click, null, 1000, 100).transform;
            go.SetActive(false);
            return t;
        }
    }
}
