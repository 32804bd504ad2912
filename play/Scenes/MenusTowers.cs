/*
 * Builds the tower set screen in code: a root carrying scene_towerselector, with a header panel
 * and a selector panel whose transforms the scene script keeps. SelectTowerSet puts the tower
 * carousel, stats, card pack and action buttons under the selector panel, the shop and options
 * buttons under the header, and the hidden dialogs straight under the root, storing each dialog's
 * transform in a scene field. Most buttons call scene_towerselector methods, while Buy goes to
 * towerlist and the home button to a BUTTON component. TowerItem builds the carousel entry outside
 * the canvas with Engine.BuildingAssets raised.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;
using gartavio;
using WBOffline.dialogs;

namespace Play
{
    public static partial class Menus
    {
        /// <summary>
        /// The tower set screen. towerlist.TryBuySelected reaches the scene script two parents up, so
        /// the list sits in the selector panel right under the scene script's object.
        /// </summary>
        static void SelectTowerSet()
        {
            Transform canvas = Build.Canvas();
            GameObject root = Build.Ui("TowerSelector", canvas, 0, 0, 1280, 720);
            scene_towerselector s = root.AddComponent<scene_towerselector>();
            s.headerui = Panel("Header", root.transform).transform;
            s.selectorui = Panel("TowerMenu", root.transform).transform;

            // TowerList is a child of selectorui, itself a child of root, so giving it another
            // parent would break the two-parents-up lookup.
            GameObject listGo = Panel("TowerList", s.selectorui);
            listGo.AddComponent<AudioSource>().clip = Build.Sound("change");
            towerlist list = listGo.AddComponent<towerlist>();
            GameObject content = Build.Ui("TowerCarousel", listGo.transform, 0, 200, 300, 300);
            // The grid cell is 300 by 300, the same as the carousel area and the size TowerItem
            // gives each entry, so one entry fills a cell exactly.
            content.AddComponent<GridLayoutGroup>().cellSize = new Vector2(300, 300);
            list.go_content = content.transform;
            list.pb_toweritem = s_towerItem;
            list.go_towerpodium = Build.Ui("TowerPodium", listGo.transform, 640, 420).transform;

            TowerParams(s.selectorui);
            s.towerName = Build.Label("TowerName", s.selectorui, "", 640, 600);

            GameObject packGo = Build.Ui("TowerPack", s.selectorui, 640, 100, 600, 80);
            s.towerPack = packGo.AddComponent<towerpack>();
            // One card is built and handed to towerpack as cardTemplate; its click is added as a
            // persistent listener because Build.Button gets a null action here.
            Button cardButton = Build.Button("Card", packGo.transform, null, "");
            towercard card = cardButton.gameObject.AddComponent<towercard>();
            card.towerImage = Build.Picture("TowerImage", cardButton.transform);
            card.cardNumber = Build.Label("Number", cardButton.transform);
            cardButton.onClick.AddPersistentListener(card.OnClick);
            s.towerPack.cardTemplate = card;

            // Build.Button with a type argument returns that component; both the Add and Remove
            // labels are children of this one button.
            ButtonContentAnimator addRemove = Build.Button<ButtonContentAnimator>("AddRemove", s.selectorui, s.OnPressAddRemove, "", 1000, 200);
            s.btnAddText = Build.Label("AddText", addRemove.transform, "Add");
            s.btnRemoveText = Build.Label("RemoveText", addRemove.transform, "Remove");
            s.btnStart = Build.Button("Start", s.selectorui, s.OnPressStart, null, 1200, 40).transform;
            // Buy shares the 1200, 40 position with Start and calls the list, not the scene
            // script; the coin and cube icons sit at the same -60, 0 offset on it.
            Button buy = Build.Button("Buy", s.selectorui, list.TryBuySelected, null, 1200, 40);
            s.btnBuy = buy.transform;
            s.iconCoin = Build.Picture("CoinIcon", buy.transform, -60, 0).transform;
            s.iconCube = Build.Picture("CubeIcon", buy.transform, -60, 0).transform;
            Build.Button("Back", s.selectorui, s.OnPressBack, null, 80, 40);
            Build.Button("Training", s.selectorui, s.btnTrainingClick, null, 80, 600);
            Build.Button("Facebook", s.selectorui, s.OnPressOpenFb, null, 80, 500);
            Button home = Build.Button("MainMenu", s.selectorui, null, null, 80, 400);
            // The home button gets a BUTTON component whose Prev becomes its click listener, since
            // Build.Button was given no action.
            home.onClick.AddPersistentListener(home.gameObject.AddComponent<BUTTON>().Prev);

            Build.Button("Options", s.headerui, s.OnShowOptionsDlg, null, 1200, 680);
            Build.Button("BuyCubes", s.headerui, s.OnPressShowBuyGoldCubesDlg, null, 900, 680);
            Build.Button("BuyCoins", s.headerui, s.OnPressShowBuySilverCoinsDlg, null, 700, 680);
            Build.Button("FreeMoney", s.headerui, s.OnShowFreeMoneyDlg, null, 500, 680);
            Build.Button("StarterKit", s.headerui, s.OnShowBuyStsrterKITDlg, null, 300, 680);

            // Dialogs are built after every panel and parented to root, not selectorui; only each
            // one's transform is kept, the BuyCoinsDlg included.
            s.optionsDlg = Options(root.transform).transform;
            BuyCoinsDlg buyCoins = BuyCoins(root.transform);
            s.buymoneyDlg = buyCoins.transform;
            s.buystarterkitDlg = StarterKit(root.transform, s).transform;
            s.freemoneyDlg = FreeMoney(root.transform, s).transform;
            s.dlgTraining = Training(root.transform).transform;
        }

        /// <summary>The carousel entry prefab: towerlist_item with its spacers and the tower view holder.</summary>
        static Transform TowerItem()
        {
            // Engine.BuildingAssets is raised while the prefab is built with a null parent, and
            // lowered again before the transform is returned.
            Engine.BuildingAssets = true;
            GameObject go = Build.Ui("toweritem", null, 0, 0, 300, 300);
            go.AddComponent<towerlist_item>();
            Build.Ui("leftspacer", go.transform);
            Build.Ui("rightspacer", go.transform);
            Build.Ui("towerview", go.transform);
            Engine.BuildingAssets = false;
            return go.transform;
        }

        static void TowerParams(Transform parent)
        {
            // Stat rows step 40 down from y 80: hp 80, radius 40, speed 0, damage -40; fill and
            // upgrade pictures sit at x 0 and value labels at x 150, and only hp and damage get an
            // upgrade picture.
            tower_params p = Build.Ui("TowerParams", parent, 200, 300, 300, 200).AddComponent<tower_params>();
            p.rpHpFill = Build.Picture("HpFill", p.transform, 0, 80);
            p.rpHpUpgrade = Build.Picture("HpUpgrade", p.transform, 0, 80);
            p.rpHpValue = Build.Label("Hp", p.transform, "", 150, 80);
            p.rpAttackRadiusFill = Build.Picture("RadiusFill", p.transform, 0, 40);
            p.rpAttackRadiusValue = Build.Label("Radius", p.transform, "", 150, 40);
            p.rpAttackSpeedFill = Build.Picture("SpeedFill", p.transform, 0, 0);
            p.rpAttackSpeedValue = Build.Label("Speed", p.transform, "", 150, 0);
            p.rpDamageFill = Build.Picture("DamageFill", p.transform, 0, -40);
            p.rpDamageUpgrade = Build.Picture("DamageUpgrade", p.transform, 0, -40);
            p.rpDamageValue = Build.Label("Damage", p.transform, "", 150, -40);
        }

        static buystarterkit StarterKit(Transform parent, scene_towerselector s)
        {
            GameObject go = Panel("StarterKitDlg", parent);
            // premiumtank_dbid holds the same id as tank_dbid in the main menu's kit; this builder
            // returns the buystarterkit component, and closing goes through the scene script.
            buystarterkit kit = go.AddComponent<buystarterkit>();
            // The tank Utils.IAP's starter pack grants.
            kit.premiumtank_dbid = 106;
            kit.tankview = Build.Ui("StarterTank", go.transform, 640, 400);
            kit.goldcubes = Build.Label("StarterCubes", go.transform, "", 540, 250);
            kit.price = Build.Label("StarterPrice", go.transform, "", 740, 250);
            Build.Button("BuyStarterKit", go.transform, kit.buyStarterKIT, null, 640, 100);
            Build.Button("CloseStarterKit", go.transform, s.OnCloseBuyStsrterKITDlg, null, 1200, 680);
            go.SetActive(false);
            return kit;
        }

        /// <summary>The free-money dialog: a chain of rewarded-video steps, each unlocked by the one before.</summary>
        static GameObject FreeMoney(Transform parent, scene_towerselector s)
        {
            GameObject go = Panel("FreeMoneyDlg", parent);
            VideoAdsBtn previous = null;
            // Steps run for i = 1 to 3: x = 340 + (i - 1) * 300 gives 340, 640 and 940, and each
            // step grants i cubes and 50 * i silver, so step 3 offers 3 cubes and 150 silver.
            for (int i = 1; i <= 3; i++)
            {
                Button b = Build.Button("WatchVideo" + i, go.transform, null, null, 340 + (i - 1) * 300, 360);
                VideoAdsBtn step = b.gameObject.AddComponent<VideoAdsBtn>();
                step.m_stepId = i;
                step.m_button = b;
                step.m_addCubeForWatch = i;
                step.m_addSilverForWatch = 50 * i;
                step.m_timer = Build.Label("Timer", b.transform, "", 0, -30);
                step.m_rewardCobe = Build.Label("Cubes", b.transform, "", -40, 30);
                step.m_rewardSilver = Build.Label("Silver", b.transform, "", 40, 30);
                // Each step after the first becomes m_nextStep of the one before it, so 1 leads to
                // 2 and 2 to 3, while step 3 gets no next step.
                if (previous != null)
                    previous.m_nextStep = step;
                previous = step;
            }
            Build.Button("CloseFreeMoney", go.transform, s.OnCloseFreeMoneyDlg, null, 1200, 680);
            go.SetActive(false);
            return go;
        }
    }
}
