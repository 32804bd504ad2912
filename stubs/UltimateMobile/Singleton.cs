// Stand-in for the Ultimate Mobile plugin's SA.Common.Pattern.Singleton<T>. Not the vendor's code: a plain
// stand-in written from the scripts' calls. A plain class (not a MonoBehaviour), made on first use.
namespace SA.Common.Pattern
{
    public abstract class Singleton<T> where T : Singleton<T>, new()
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new T();
                return s_instance;
            }
        }
    }
}
