using UnityEngine;

namespace Play
{
    /// <summary>
    /// The project's settings and what the player build would hold: layer and tag names, the assets
    /// Resources serves, and a builder for every scene the scripts load.
    /// </summary>
    public static class Host
    {
        static bool s_ready;

        public static void Setup(string prefsFolder)
        {
            Engine.SetPersistentDataPath(prefsFolder);
            if (s_ready)
                return;
            s_ready = true;
            Engine.DefineLayer(8, "enemy");
            Engine.DefineLayer(9, "bullet");
            Engine.DefineTag("Enemy");
            Engine.DefineTag("FxTemporaire");
            Assets.Register();
            Menus.Register();
            Battle.Register();
        }
    }
}
