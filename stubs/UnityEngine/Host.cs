// The Unity stand-in (not Unity): the open scene, its frames in Unity's order, coroutines, triggers,
// destroys and scene loads. The host (example/ or a test) lists the scenes and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// The scenes in build order: each a name and the code that builds it.
        /// </summary>
        public static List<(string name, Action build)> scenes = new List<(string name, Action build)>();
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<(GameObject obj, double time)> destroys = new List<(GameObject obj, double time)>();
        internal static double time;
        internal static int pendingScene = -1;
        static int frame;
        static List<Routine> routines = new List<Routine>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public int frame;
            public double wake;
            public bool done;
        }

        /// <summary>
        /// Destroys every object of the open scene, then builds scene index.
        /// </summary>
        public static void Load(int index)
        {
            objects.ForEach(obj => obj.destroyed = true);
            objects.Clear();
            destroys.Clear();
            StopCoroutines(routine => true);
            touching.Clear();
            scenes[index].build();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
            {
                Frame();
            }
        }

        /// <summary>
        /// One frame of Time.deltaTime: Start, FixedUpdate, triggers, Update, coroutines, LateUpdate,
        /// destroys, then a scene load.
        /// </summary>
        public static void Frame()
        {
            frame++;
            time = frame * 0.02;
            Input.NextFrame();
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (!behaviour.started && Live(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            Broadcast("FixedUpdate");
            Triggers();
            Broadcast("Update");
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.done && frame > routine.frame && time + 1e-6 >= routine.wake)
                {
                    Step(routine);
                }
            }
            Broadcast("LateUpdate");
            foreach (var destroy in destroys.ToArray())
            {
                if (time + 1e-6 >= destroy.time)
                {
                    destroys.Remove(destroy);
                    destroy.obj.transform.Attach(null);
                    Remove(destroy.obj);
                }
            }
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                Load(index);
            }
        }

        /// <summary>
        /// Prints an exception from a script, as Unity's console does; the frame goes on.
        /// </summary>
        public static void Report(Exception exception)
        {
            Console.WriteLine(exception.GetBaseException());
        }

        static void Remove(GameObject obj)
        {
            obj.destroyed = true;
            objects.Remove(obj);
            StopCoroutines(routine => routine.owner.gameObject == obj);
            obj.transform.children.ForEach(child => Remove(child.gameObject));
        }

        static MonoBehaviour[] Behaviours()
        {
            return objects.ToArray().SelectMany(obj => obj.components.OfType<MonoBehaviour>()).ToArray();
        }

        static bool Live(MonoBehaviour behaviour)
        {
            return behaviour.enabled && !behaviour.gameObject.destroyed && behaviour.gameObject.activeInHierarchy;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.started && Live(behaviour))
                {
                    Send(behaviour, message);
                }
            }
        }

        /// <summary>
        /// Sends a message by name, private or public, if the behaviour's class has that method.
        /// </summary>
        static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                method = messages[key] = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(behaviour, args);
            }
            catch (Exception exception)
            {
                Report(exception);
            }
        }

        /// <summary>
        /// Each pair of box colliders on active objects that overlaps now, and did not in the frame
        /// before, sends OnTriggerEnter to the behaviours on both objects.
        /// </summary>
        static void Triggers()
        {
            BoxCollider[] colliders = objects.Where(obj => obj.activeInHierarchy).SelectMany(obj => obj.components.OfType<BoxCollider>()).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    if (Overlap(colliders[i], colliders[j]))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach (var pair in now.Except(touching).ToArray())
            {
                Enter(pair.Item1, pair.Item2);
                Enter(pair.Item2, pair.Item1);
            }
            touching = now;
        }

        static void Enter(Collider self, Collider other)
        {
            foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (Live(behaviour))
                {
                    Send(behaviour, "OnTriggerEnter", other);
                }
            }
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 gap = a.transform.position - b.transform.position;
            Vector3 reach = (a.size + b.size) / 2;
            return Math.Abs(gap.x) < reach.x && Math.Abs(gap.y) < reach.y && Math.Abs(gap.z) < reach.z;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            var routine = new Routine { owner = owner, body = body, name = name };
            routines.Add(routine);
            Step(routine);
        }

        internal static void StopCoroutines(Predicate<Routine> match)
        {
            routines.FindAll(match).ForEach(routine => routine.done = true);
            routines.RemoveAll(match);
        }

        /// <summary>
        /// Runs a coroutine to its next yield: null waits for the next frame, WaitForSeconds for
        /// its time.
        /// </summary>
        static void Step(Routine routine)
        {
            bool more = false;
            try
            {
                more = routine.body.MoveNext();
            }
            catch (Exception exception)
            {
                Report(exception);
            }
            if (!more)
            {
                StopCoroutines(other => other == routine);
                return;
            }
            routine.frame = frame;
            routine.wake = routine.body.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.pendingScene = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            Host.pendingScene = Host.scenes.FindIndex(scene => scene.name == sceneName);
        }
    }
}
