using LevelObjects;

namespace Play
{
    /// <summary>The battle scenes, "dungeon" + the two-digit dungeon id, and the prefabs they use.</summary>
    public static partial class Battle
    {
        public static void Register()
        {
        }

        public static void AddAssets(Factory f)
        {
        }
    }
}
