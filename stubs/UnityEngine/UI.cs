// Stand-in for Unity's UI, events and scene management, not Unity: only the members that the game's
// scripts or the host call.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        UnityAction listeners;

        public void AddListener(UnityAction call) { listeners += call; }

        public void Invoke() { listeners?.Invoke(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    /// <summary>
    /// Loading a scene destroys what DontDestroyOnLoad did not keep, has the host build the scene's
    /// objects (scenes are not written), wakes them and raises sceneLoaded.
    /// </summary>
    public static class SceneManager
    {
        static Scene active;
        static string pending;

        /// <summary>Set by the host: builds the named scene's objects.</summary>
        public static Action<string> build;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string name)
        {
            foreach (var gameObject in GameObject.all.Where(g => !g.kept && g.transform.parent == null).ToList())
                Object.Destroy(gameObject);
            active = new Scene { name = name };
            GameObject.loading = true;
            build?.Invoke(name);
            GameObject.loading = false;
            foreach (var gameObject in GameObject.all.ToList())
                gameObject.Wake();
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        /// <summary>Loads at the start of the next frame.</summary>
        public static void LoadSceneAsync(string name) { pending = name; }

        internal static void LoadPending()
        {
            var name = pending;
            pending = null;
            if (name != null)
                LoadScene(name);
        }

        internal static void Reset()
        {
            active = default;
            pending = null;
            sceneLoaded = null;
        }
    }
}
