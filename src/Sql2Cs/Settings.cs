/*
 * Holds the database connection and code-generation parameters as a Unity asset, reached through
 * one lazily created shared instance. On first access, Instance loads the "Sql2CsSettings" asset
 * from Resources; if none is found, it uses a fresh instance that carries the field defaults
 * below.
 */
using UnityEngine;

namespace Sql2Cs
{
    public class Settings : ScriptableObject
    {
        #region Singleton 
        private static Settings s_settings = null;
        public static Settings Instance
        {
            get
            {
                if (s_settings == null)
                {
                    // Resources.Load returns null when no asset by that name exists in a Resources
                    // folder, and the as-cast also gives null if the asset is another type.
                    s_settings = Resources.Load("Sql2CsSettings") as Settings;
                    if (s_settings == null)
                    {
                        s_settings = ScriptableObject.CreateInstance<Settings>();
                    }
                }
                return s_settings;
            }
        }
        #endregion

        // Database parameters
        public string   Server          = "localhost";
        public int      Port            = 3306;
        public string   Database        = "game";
        public string   User            = "root";
        public string   Password        = "<db-password>";
        public bool     Pooling         = true;
        public string   AdditionOptions = string.Empty;

        // Code generation parameters
        public string[] SkipTables;
        public string   ExportDir        = "Assets/Scripts/Db";
        public string   InterfaceName    = "Data";
        public string   Namespace        = "StaticDb";
        public string   DbVariantClassName = "Sql2Cs.Variant";
    }
}
