/*
 * Builds the main menu's UI in code and wires each part to its script. SelectCharacter makes a
 * 1280 by 720 root under a new canvas, builds each dialog first, then passes it to Opens, which
 * returns the button for that dialog at the given spot on the root. Every dialog builder follows
 * one pattern: a Panel and its script, then labels and buttons stored in that script's fields,
 * then the panel switched off and returned to the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;

namespace Play
{
    public static partial class Menus
    {
        /// <summary>
        /// The main menu. Its tank selector script is not part of these files, and no script here loads
        /// "selectseason": the season screen is started from the command line.
        /// </summary>
        static void SelectCharacter()
        {
            Transform canvas = Build.Canvas();
            GameObject root = Build.Ui("MainMenu", canvas, 0, 0, 1280, 720);
            root.AddComponent<wbotanklist.scene_tankselector>();

            GameObject kit = TankKit(root.transform);
            Button kitButton = Opens("StarterKit", root.transform, kit, 1200, 500);
            // The sale timer label is a child of the kit button, 30 units below its centre, and
            // starts with empty text.
            kitButton.gameObject.AddComponent<btnstarterkit>().timer = Build.Label("SaleTimer", kitButton.transform, "", 0, -30);

            GameObject rating = ExpRating(root.transform);
            GameObject ratingButton = Opens("ExpRating", root.transform, rating, 1200, 600).gameObject;
            // AddComponent runs Awake at once on an active object, so the CanvasGroup is already
            // present when expratingbutton wakes.
            ratingButton.AddComponent<CanvasGroup>();
            ratingButton.AddComponent<expratingbutton>();

            GameObject social = Social(root.transform);
            Opens("Social", root.transform, social, 1200, 400);

            Opens("Options", root.transform, Options(root.transform).gameObject, 1200, 680);

            GameObject share = Build.Button("Share", root.transform, null, "Share", 1200, 300).gameObject;
            share.AddComponent<SharedBtn>();
            // Share is built with a null action, so the two added components are the only scripts
            // on it, and AnimateBtn takes the shared s_highlight sprite.
            share.AddComponent<AnimateBtn>().m_animSprite = s_highlight;
        }

        /// <summary>The starter kit offer window (the tank sold on sale with its coins).</summary>
        static GameObject TankKit(Transform parent)
        {
            GameObject go = Panel("TankKitDlg", parent);
            tankkit kit = go.AddComponent<tankkit>();
            kit.salePack = "starter_pack_1";
            kit.salePackIOS = "starter_pack_1";
            // The tank Utils.IAP's starter pack grants.
            kit.tank_dbid = 106;
            kit.tankview = Build.Ui("KitTank", go.transform, 640, 400);
            kit.txtGold = Build.Label("KitGold", go.transform, "", 540, 250);
            kit.txtSilver = Build.Label("KitSilver", go.transform, "", 740, 250);
            kit.price = Build.Label("KitPrice", go.transform, "", 640, 200);
            kit.txtTimer = Build.Label("KitTimer", go.transform, "", 640, 600);
            Build.Button("BuyKit", go.transform, kit.buyKIT, null, 640, 100);
            Build.Button("CloseKit", go.transform, kit.closeWindow, null, 1200, 680);
            // The dialog is switched off only after every field is set, so it starts hidden with
            // its script already wired.
            go.SetActive(false);
            return go;
        }

        /// <summary>The experience rating dialog with one claimable row per exprating_reward row.</summary>
        static GameObject ExpRating(Transform parent)
        {
            GameObject go = Panel("ExpRatingDlg", parent);
            expratingdlg dlg = go.AddComponent<expratingdlg>();
            dlg.txtRating = Build.Label("Rating", go.transform, "", 640, 680);
            // order counts rows from 1 in the order the table's keys enumerate and sets each row's
            // height as y = 620 - order * 100; with the five exprating_reward rows Init adds, rows
            // sit at 520, 420, 320, 220 and 120.
            int order = 0;
            foreach (long id in StaticDb.Instance.exprating_reward.Keys)
            {
                order++;
                GameObject row = Build.Ui("ExpReward" + id, go.transform, 640, 620 - order * 100, 800, 80);
                expratingitem item = row.AddComponent<expratingitem>();
                // The key is enumerated as long and narrowed to int for the item; the row's object
                // name carries the id as well.
                item.ratinrewardID = (int)id;
                item.orderNumber = order;
                item.pnlNumber = Build.Ui("Number", row.transform);
                item.txtNumber = Build.Label("NumberText", item.pnlNumber.transform);
                item.pnlButton = Build.Ui("Claim", row.transform);
                // Each row's claim button calls its own item's GetRewardClick and shares pnlButton
                // with the NeedExp label.
                item.btnRewarRating = Build.Button("ClaimReward" + id, item.pnlButton.transform, item.GetRewardClick);
                item.needExpToReward = Build.Label("NeedExp", item.pnlButton.transform);
                item.pnlReward = Build.Ui("Reward", row.transform);
                item.goldReward = Build.Label("Gold", Build.Ui("GoldBlock", item.pnlReward.transform).transform);
                item.silverReward = Build.Label("Silver", Build.Ui("SilverBlock", item.pnlReward.transform).transform);
            }
            Build.Button("CloseRating", go.transform, dlg.CloseClick, null, 1200, 680);
            go.SetActive(false);
            return go;
        }

        static GameObject Social(Transform parent)
        {
            GameObject go = Panel("SocialDlg", parent);
            socialdlg dlg = go.AddComponent<socialdlg>();
            // The four link buttons sit in one row at y 360, 200 units apart from x 340 to 940,
            // each bound to its socialdlg method; close sits at 1200, 680 like the other dialogs'
            // close buttons.
            Build.Button("FacebookPage", go.transform, dlg.btnOpen_FacebookPage, null, 340, 360);
            Build.Button("VkontaktePage", go.transform, dlg.btnOpen_VkontaktePage, null, 540, 360);
            Build.Button("InstagramPage", go.transform, dlg.btnOpen_InstagramPage, null, 740, 360);
            Build.Button("YoutubePage", go.transform, dlg.btnOpen_YoutubePage, null, 940, 360);
            Build.Button("CloseSocial", go.transform, dlg.btnClose, null, 1200, 680);
            go.SetActive(false);
            return go;
        }
    }
}
