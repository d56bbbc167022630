// Stand-in for the ad / analytics / online-config SDK: the SDK's singleton holder.
namespace MagicSDK
{
    /// <summary>
    /// One lazily created instance per T.
    /// </summary>
    public static class MagicSingleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }
}
