// A plain stand-in of the Unity engine, its events and its scene manager, for running the game's
// scripts here: only the members that they, the host in example/ and the tests call, and the
// engine's player loop (Motor). It is not Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies the object with its children and components; references inside the original
        /// point at the same part of the copy, the others stay.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var mapa = new Dictionary<Object, Object>();
            GameObject copia = Motor.Copiar(original, mapa);
            foreach (Object o in mapa.Values)
            {
                for (Type t = o.GetType(); t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Motor.Miembros | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(o, Motor.Mapear(f.GetValue(o), mapa));
                    }
                }
            }
            copia.transform.parent = parent;
            // The copy always ends up active here, even when made from an inactive prefab; in
            // Unity, a copy keeps the original's active state.
            copia.activo = false;
            copia.SetActive(true);
            return copia;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Motor.objetos.Where(g => g.activeInHierarchy).SelectMany(g => g.componentes.OfType<T>()).ToArray();

        internal Object Clonar() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal bool activo = true;
        internal List<Component> componentes = new List<Component>();

        /// <summary>For the host: a new object of the scene it is building.</summary>
        public GameObject(string name)
        {
            this.name = name;
            Motor.objetos.Add(this);
            AddComponent<Transform>();
        }

        public bool activeInHierarchy => activo && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Deactivating never calls OnDisable here, while Unity calls it for each enabled script.
        /// </summary>
        public void SetActive(bool value)
        {
            bool antes = activeInHierarchy;
            activo = value;
            if (!antes && activeInHierarchy)
            {
                Motor.Activar(this);
            }
        }

        public T GetComponent<T>() => componentes.OfType<T>().FirstOrDefault();

        /// <summary>For the host; a RectTransform takes the place of the Transform.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            if (c is Transform t)
            {
                t.parent = transform?.parent;
                componentes.Remove(transform);
                transform = t;
            }
            componentes.Add(c);
            return c;
        }

        public static GameObject FindGameObjectWithTag(string tag) =>
            Motor.objetos.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        public Transform parent;
    }

    public class RectTransform : Transform { }

    public class MonoBehaviour : Component
    {
        internal bool despierto, iniciado;

        public void Invoke(string methodName, float time) => Motor.invocaciones.Add((Motor.tiempo + time, this, methodName));

        internal void Llamar(string metodo) => GetType().GetMethod(metodo, Motor.Miembros)?.Invoke(this, null);
    }

    public class ScriptableObject : Object { }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    /// <summary>There is no sound device here: the clips' names go to the console.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play() => PlayOneShot(clip);

        public void PlayOneShot(AudioClip clip) => Console.WriteLine("Sound: " + clip?.name);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color blue => new Color(0, 0, 1, 1);
        public static Color green => new Color(0, 1, 0, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
        public static Color red => new Color(1, 0, 0, 1);
        public static Color cyan => new Color(0, 1, 1, 1);

        /// <summary>
        /// Prints the floats in their default format; Unity's Color.ToString gives three decimals,
        /// as in RGBA(1.000, 1.000, 1.000, 1.000).
        /// </summary>
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }

    public static class Random
    {
        static readonly System.Random azar = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => azar.Next(minInclusive, maxExclusive);
    }

    public static class Input
    {
        static readonly HashSet<string> bajados = new HashSet<string>(), subidos = new HashSet<string>();

        /// <summary>
        /// Any button name reads false when not pressed; Unity throws for a button that is not set
        /// up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => bajados.Contains(buttonName);

        public static bool GetButtonUp(string buttonName) => subidos.Contains(buttonName);

        /// <summary>For the host: the button is down, or up, in the next frame only.</summary>
        public static void Presionar(string boton) => bajados.Add(boton);

        public static void Soltar(string boton) => subidos.Add(boton);

        internal static void Limpiar()
        {
            bajados.Clear();
            subidos.Clear();
        }
    }

    public static class Application
    {
        public static bool isPlaying { get; private set; } = true;

        /// <summary>
        /// Quit here only clears isPlaying, which the host's loop reads; Unity's Quit closes the
        /// player.
        /// </summary>
        public static void Quit() => isPlaying = false;

        /// <summary>There is no browser here: the address goes to the console.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute { }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    /// <summary>
    /// The engine's player loop: the loaded scene's objects, pending Invokes and engine time.
    /// </summary>
    public static class Motor
    {
        public const float Paso = 0.02f;
        internal const BindingFlags Miembros = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static List<GameObject> objetos = new List<GameObject>();
        internal static List<(double, MonoBehaviour, string)> invocaciones = new List<(double, MonoBehaviour, string)>();
        internal static double tiempo;
        static bool cargada;

        /// <summary>For the host: builds the scene of that name, as SceneManager.LoadScene asks.</summary>
        public static Action<string> escenas;

        /// <summary>For the host: runs the frames for that much engine time.</summary>
        public static void Correr(float segundos)
        {
            for (int n = (int)Math.Round(segundos / Paso); n > 0; n--)
            {
                Cuadro();
            }
        }

        static void Cuadro()
        {
            if (!cargada)
            {
                cargada = true;
                foreach (GameObject g in objetos.Where(g => g.transform.parent == null && g.activo).ToList())
                {
                    Activar(g);
                }
            }
            tiempo += Paso;
            var activos = objetos.Where(g => g.activeInHierarchy).SelectMany(g => g.componentes.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour m in activos.Where(m => !m.iniciado && m.gameObject.activeInHierarchy))
            {
                m.iniciado = true;
                m.Llamar("Start");
            }
            foreach (MonoBehaviour m in activos.Where(m => m.iniciado && m.gameObject.activeInHierarchy))
            {
                m.Llamar("Update");
            }
            for (int i; (i = invocaciones.FindIndex(x => x.Item1 <= tiempo)) >= 0;)
            {
                var (_, m, metodo) = invocaciones[i];
                invocaciones.RemoveAt(i);
                m.Llamar(metodo);
            }
            Input.Limpiar();
        }

        /// <summary>Awake once, then OnEnable, for an object that became active and its active children.</summary>
        internal static void Activar(GameObject g)
        {
            if (!cargada)
            {
                return;
            }
            foreach (MonoBehaviour m in g.componentes.OfType<MonoBehaviour>().ToList())
            {
                if (!m.despierto)
                {
                    m.despierto = true;
                    m.Llamar("Awake");
                }
                m.Llamar("OnEnable");
            }
            foreach (GameObject h in Hijos(g).Where(h => h.activo))
            {
                Activar(h);
            }
        }

        static List<GameObject> Hijos(GameObject g) => objetos.Where(h => h.transform.parent == g.transform).ToList();

        internal static GameObject Copiar(GameObject g, Dictionary<Object, Object> mapa)
        {
            List<GameObject> hijos = Hijos(g);
            var copia = (GameObject)g.Clonar();
            mapa[g] = copia;
            objetos.Add(copia);
            copia.componentes = g.componentes.Select(c => (Component)(mapa[c] = c.Clonar())).ToList();
            foreach (GameObject h in hijos)
            {
                Copiar(h, mapa);
            }
            return copia;
        }

        internal static object Mapear(object valor, Dictionary<Object, Object> mapa)
        {
            switch (valor)
            {
                case Object o:
                    return mapa.TryGetValue(o, out Object nuevo) ? nuevo : o;
                case Object[] lista:
                    var copia = (Object[])lista.Clone();
                    for (int i = 0; i < copia.Length; i++)
                    {
                        copia[i] = (Object)Mapear(copia[i], mapa);
                    }
                    return copia;
                case UnityEvent evento:
                    return evento.Copia(v => Mapear(v, mapa));
            }
            return valor;
        }

        /// <summary>Destroys the loaded scene's objects with their pending Invokes.</summary>
        internal static void Descargar()
        {
            objetos.ForEach(g => g.activo = false);
            objetos.Clear();
            invocaciones.Clear();
            cargada = false;
        }
    }
}

namespace UnityEngine.Events
{
    /// <summary>Keeps its calls as the editor stores them: target, public method, at most one argument.</summary>
    public class UnityEvent
    {
        List<(Object objetivo, string metodo, object argumento)> llamadas = new List<(Object, string, object)>();

        /// <summary>For the host: a call as the editor would store it.</summary>
        public void Agregar(Object objetivo, string metodo, object argumento = null) => llamadas.Add((objetivo, metodo, argumento));

        public void Invoke()
        {
            foreach (var (objetivo, metodo, argumento) in llamadas)
            {
                object[] argumentos = argumento == null ? null : new[] { argumento };
                objetivo.GetType().GetMethods().First(m => m.Name == metodo && m.GetParameters().Length == (argumentos?.Length ?? 0))
                    .Invoke(objetivo, argumentos);
            }
        }

        internal UnityEvent Copia(Func<object, object> mapear) =>
            new UnityEvent { llamadas = llamadas.Select(l => ((Object)mapear(l.objetivo), l.metodo, mapear(l.argumento))).ToList() };
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Unloads and builds the scene at once, within this call; Unity's LoadScene finishes the
        /// load in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Motor.Descargar();
            Motor.escenas(sceneName);
        }
    }
}
