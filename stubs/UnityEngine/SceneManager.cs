// Stand-in for Unity's SceneManager: there is one scene, built by the host.
// LoadScene only logs "LoadScene <name>" and keeps the current root objects.
namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    public static void LoadScene(string sceneName) => Debug.Log("LoadScene " + sceneName);
}
