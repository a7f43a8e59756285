// Stand-in for the Unity engine's player loop, coroutines, Resources and scene loading. Engine is
// the host's side: the start registers assets here, loads scenes and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<Transform> roots = new List<Transform>();
        internal static List<Component> created = new List<Component>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static string pendingScene;
        internal static double time;
        static int frameCount;

        /// <summary>The name of the scene loaded last.</summary>
        public static string SceneName { get; private set; }

        /// <summary>Registers what Resources.Load gives for a path; a GameObject leaves the scene as an asset.</summary>
        public static void Asset(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                roots.Remove(go.transform);
            }
            assets[path] = asset;
        }

        /// <summary>Drops the scene's objects, builds the named scene, then wakes it in creation order.</summary>
        public static void Load(string name)
        {
            foreach (Transform root in roots.ToArray())
            {
                Remove(root.gameObject);
            }
            behaviours.Clear();
            coroutines.Clear();
            destroys.Clear();
            DOTween.Clear();
            created.Clear();
            pendingScene = null;
            SceneName = name;
            Action builder;
            // A name with no registered builder leaves an empty scene here once the old objects
            // are gone; Unity instead reports an error for a scene it cannot find and keeps the
            // current one.
            if (SceneManagement.SceneManager.builders.TryGetValue(name, out builder))
            {
                builder();
            }
            foreach (Transform root in roots.ToArray())
            {
                MakeLive(root.gameObject);
            }
            foreach (Component c in created.ToArray())
            {
                if (c.gameObject.live && c.gameObject.activeInHierarchy)
                {
                    c.Wake();
                }
            }
            created.Clear();
        }

        /// <summary>One frame: Start, Update, coroutines, tweens, end of frame, layout, destroys, scene load.</summary>
        public static void Frame(float seconds)
        {
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (Runs(b) && !b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (Runs(b) && b.started)
                {
                    b.Send("Update");
                }
            }
            Resume(false);
            DOTween.Step(Time.deltaTime);
            Resume(true);
            foreach (Transform root in roots.ToArray())
            {
                Layout(root);
            }
            foreach (KeyValuePair<Object, double> d in destroys.ToArray())
            {
                if (d.Value <= time)
                {
                    destroys.Remove(d);
                    Remove(d.Key);
                }
            }
            behaviours.RemoveAll(b => b.destroyed);
            if (pendingScene != null)
            {
                Load(pendingScene);
            }
        }

        static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == null)
                {
                    coroutines.Remove(c);
                }
                else if (endOfFrame ? c.wait is WaitForEndOfFrame : !(c.wait is WaitForEndOfFrame) && c.frame < frameCount && Due(c))
                {
                    Advance(c);
                }
            }
        }

        static bool Due(Coroutine c)
        {
            if (c.wait is WaitForSeconds w)
            {
                return time >= c.frameTime + w.seconds;
            }
            // Any other yielded value, whether null, a Coroutine or a nested IEnumerator, resumes
            // on the next frame here; Unity instead waits for a yielded Coroutine or IEnumerator
            // to run to its end.
            return !(c.wait is WaitUntil u) || u.predicate();
        }

        /// <summary>Runs the routine to its next yield, and notes what it waits for.</summary>
        internal static void Advance(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                coroutines.Remove(c);
                return;
            }
            c.wait = c.routine.Current;
            c.frame = frameCount;
            c.frameTime = time;
        }

        /// <summary>A GridLayoutGroup lays its active children out row by row from its top left.</summary>
        static void Layout(Transform t)
        {
            if (!t.gameObject.activeSelf)
            {
                return;
            }
            GridLayoutGroup grid = t.GetComponent<GridLayoutGroup>();
            if (grid && grid.enabled)
            {
                RectTransform rect = (RectTransform)t;
                Vector2 cell = grid.cellSize;
                // Unlike Unity's GridLayoutGroup, this grid has no padding, spacing, start corner
                // or child alignment: columns come from the width alone, and cells fill from the
                // top left, taking the rect's position as its centre.
                int columns = Math.Max(1, (int)(rect.sizeDelta.x / cell.x + 0.01f));
                Vector3 topLeft = rect.position + new Vector3(-rect.sizeDelta.x / 2, rect.sizeDelta.y / 2);
                int i = 0;
                foreach (RectTransform child in t.children)
                {
                    if (child.gameObject.activeSelf)
                    {
                        child.sizeDelta = cell;
                        child.position = topLeft + new Vector3(cell.x * (i % columns + 0.5f), -cell.y * (i / columns + 0.5f));
                        i++;
                    }
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                Layout(child);
            }
        }

        static void Remove(Object obj)
        {
            if (obj is GameObject go)
            {
                Transform parent = go.transform.parentTransform;
                ((object)parent == null ? roots : parent.children).Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        internal static void MakeLive(GameObject go)
        {
            go.live = true;
            foreach (Transform child in go.transform.children)
            {
                MakeLive(child.gameObject);
            }
        }

        /// <summary>An object becoming active: its new components wake, the others are enabled again.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!c.awoken)
                {
                    c.Wake();
                }
                else if (c is MonoBehaviour m && m.enabled)
                {
                    m.Send("OnEnable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Activate(child.gameObject);
                }
            }
        }

        /// <summary>The active objects of the scene, depth first; a later one is drawn on top.</summary>
        public static List<GameObject> SceneObjects()
        {
            List<GameObject> found = new List<GameObject>();
            foreach (Transform root in roots)
            {
                Collect(root, found);
            }
            return found;
        }

        static void Collect(Transform t, List<GameObject> found)
        {
            if (t.gameObject.activeSelf)
            {
                found.Add(t.gameObject);
                foreach (Transform child in t.children)
                {
                    Collect(child, found);
                }
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double frameTime;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class WaitUntil
    {
        internal Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object asset;
            return Engine.assets.TryGetValue(path, out asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>The host registers the code that builds a scene in place of the editor's scene file.</summary>
        public static void Register(string name, Action builder)
        {
            builders[name] = builder;
        }

        /// <summary>Loads the scene at the end of the frame, with the builder the host registered.</summary>
        public static void LoadScene(string name)
        {
            Engine.pendingScene = name;
        }
    }
}
