// Stand-in for the Unity engine, not Unity itself: loading the scenes that the host registers.
namespace UnityEngine.SceneManagement;

public record struct Scene(int buildIndex);

public static class SceneManager
{
    public static Scene GetActiveScene() => new(Engine.scene);
    // Carried out at the end of the frame.
    public static void LoadScene(int sceneBuildIndex) => Engine.load = sceneBuildIndex;
}
