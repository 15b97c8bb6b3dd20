namespace Game
{
    /// <summary>
    /// A service that SingletonMgr keeps and clears together with the others.
    /// </summary>
    public interface ISingleton
    {
        void ClearSingleton();
    }

    /// <summary>
    /// Holds the one instance of T; each singleton class sets it when it is created.
    /// </summary>
    public static class Singleton<T> where T : class
    {
        public static T singleton;
    }

    public static class Debuger
    {
        public static void LogError(object message)
        {
            UnityEngine.Debug.LogError(message);
        }
    }

    /// <summary>
    /// A row of Table/challenge: the quest text shown for a challenge id.
    /// </summary>
    public class Challenge_TableItem
    {
        public int m_id;
        public string m_description;
    }

    /// <summary>
    /// A row of Table/weapon: the weapon's name and description shown in the lobby.
    /// </summary>
    public class Weapon_TableItem
    {
        public int m_id;
        public string m_name_zh;
        public string m_description_zh;
    }
}
