// Stand-in for UnityEngine.SceneManagement: loading a scene runs the builder that host registered for it.
namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string name) => Engine.LoadSceneAsync(name);
    }
}
