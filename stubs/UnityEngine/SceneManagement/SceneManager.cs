// Stand-in for the Unity engine: UnityEngine.SceneManagement - the one scene the player boots.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => true;
    }

    public static class SceneManager
    {
    }
}
