namespace Play
{
    /// <summary>The menu scenes: selectcharacter, selectseason, selectdungeon, selecttowerset.</summary>
    public static partial class Menus
    {
        public static void Register()
        {
        }
    }
}
