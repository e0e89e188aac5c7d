// Stand-in for the Unity engine (UnityEngine.SceneManagement): the loaded scenes, kept by the player loop.
// Written for this project.
namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Exposes Runtime's loaded SceneData list as Scene values and edits it in place.
    /// </summary>
    public struct Scene
    {
        internal SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name { get { return data?.name; } }
        public bool IsValid() { return data != null; }
        public override bool Equals(object o) { return o is Scene s && s.data == data; }
        public override int GetHashCode() { return data?.GetHashCode() ?? 0; }
    }

    public static class SceneManager
    {
        public static int sceneCount { get { return Runtime.loadedScenes.Count; } }
        public static Scene GetSceneAt(int index) { return new Scene(Runtime.loadedScenes[index]); }
        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in Runtime.loadedScenes) if (s.name == name) return new Scene(s);
            return new Scene(null);
        }
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.data == null || !scene.data.loaded) return false;
            Runtime.activeScene = scene.data;
            return true;
        }
        public static Scene CreateScene(string sceneName)
        {
            var s = new SceneData(sceneName, -1) { loaded = true };
            Runtime.loadedScenes.Add(s);
            return new Scene(s);
        }
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            // A non-root object is ignored silently here; Unity rejects it with an error.
            if (go.transform.parent == null && scene.data != null) Runtime.MoveToScene(go, scene.data);
        }
        public static bool UnloadScene(string sceneName) { return Runtime.Unload(GetSceneByName(sceneName).data); }
    }
}
