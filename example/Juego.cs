// The host of the game: builds its scenes in code as the editor would have wired them, runs the
// frames of the engine's stand-in in stubs/, feeds typed taps and button presses in and prints
// what the screen shows. Sprites and clips are blank named placeholders.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Its static fields point at the components of the last scene Construir built; each load reassigns
/// them, so a reference kept from an earlier load belongs to objects the engine has already
/// dropped.
/// </summary>
public static class Juego
{
    public const string Escena = "Juego";
    public static string escena;
    public static Generador gm;
    public static Vida vida;
    public static Ataque ataque;
    public static Escenas escenas;
    public static Url url;
    public static GameObject llave;
    /// <summary>Slots 1 to 3 are the path row, 4 to 6 the player's.</summary>
    public static RectTransform[] slots;

    static void Main()
    {
        // This must be set before LoadScene, which calls Motor.escenas to build the scene. The
        // first Correr then runs the frame that wakes every active object, and the first deal
        // happens within that run.
        Motor.escenas = Construir;
        SceneManager.LoadScene(Escena);
        Motor.Correr(1.5f);
        Console.WriteLine(Pantalla());
        // isPlaying is checked before each read, so the loop stops once a command has called
        // Application.Quit, as salir does; the end of input stops it too.
        for (string linea; Application.isPlaying && (linea = Console.ReadLine()) != null;)
        {
            Comando(linea.Trim());
            Console.WriteLine(Pantalla());
        }
    }

    /// <summary>One typed command, then a second and a half of frames.</summary>
    public static void Comando(string linea)
    {
        // If Naipe finds no card in that slot, it gives null and nothing is pressed, but the 1.5 s
        // of frames still run.
        if (int.TryParse(linea, out int slot))
        {
            Naipe(slot)?.Presionar();
        }
        else if (linea == "ok")
        {
            // Fire1 is down for exactly one frame, because Paso is one frame and Input clears
            // after each frame. Soltar then makes the release visible in the first frame of the
            // Correr below.
            Input.Presionar("Fire1");
            Motor.Correr(Motor.Paso);
            Input.Soltar("Fire1");
        }
        else if (linea == "jugar")
        {
            escenas.Iniciar(Escena);
        }
        else if (linea == "web")
        {
            url.EnviarURL();
        }
        else if (linea == "salir")
        {
            escenas.Salir();
        }
        Motor.Correr(1.5f);
    }

    /// <summary>The active card in that slot.</summary>
    public static Interactor Naipe(int slot) =>
        UnityEngine.Object.FindObjectsOfType<Interactor>().FirstOrDefault(i => i.transform.parent == slots.ElementAtOrDefault(slot - 1));

    public static string Pantalla()
    {
        // Outside the game scene, the static fields still point at objects of an earlier load, or
        // are null, so only the scene's name is shown.
        if (escena != Escena)
        {
            return "== " + escena + " ==";
        }
        var s = new StringBuilder($"{vida.vidaText.text} | {ataque.textStamina.text} | {gm.turnText.text} | {gm.placeText.text} [{gm.imagenPlace.sprite?.name}]\n");
        if (gm.textFull.gameObject.activeInHierarchy)
        {
            s.AppendLine("> " + gm.textFull.text);
        }
        if (gm.tuto.activeInHierarchy)
        {
            s.AppendLine("Tutorial: " + gm.textTutorial.text + "(ok closes it)");
        }
        if (llave.activeInHierarchy)
        {
            s.AppendLine("Key picked");
        }
        // One line per slot. The ?. leaves blanks for an empty slot, and the colour shows the
        // card's alpha, which a refused tap lowers.
        for (int i = 1; i <= slots.Length; i++)
        {
            Interactor c = Naipe(i);
            s.AppendLine($"{i}: {c?.nombre.text} {c?.danoText.text} {c?.vidaMine.vidaText.text} {c?.imagen.color}");
        }
        return s.ToString();
    }

    static GameObject Objeto(string nombre, Transform padre = null, bool activo = true)
    {
        // The parent is set before SetActive so that activeInHierarchy takes it into account.
        // While the scene is built, nothing wakes, because Awake and OnEnable wait for the first
        // frame.
        var g = new GameObject(nombre);
        g.transform.parent = padre;
        g.SetActive(activo);
        return g;
    }

    static T Hijo<T>(string nombre, Transform padre = null) where T : Component, new() => Objeto(nombre, padre).AddComponent<T>();

    /// <summary>
    /// Adds one stored call. A null argument makes the target's method be looked up with no
    /// parameters; any other value means exactly one parameter.
    /// </summary>
    static Accion Accion(GameObject g, float tiempo, UnityEngine.Object objetivo, string metodo, object argumento = null)
    {
        var a = g.AddComponent<Accion>();
        a.tiempoAccionar = tiempo;
        a.acciones = new UnityEvent();
        a.acciones.Agregar(objetivo, metodo, argumento);
        return a;
    }

    /// <summary>A card prefab: inactive, with its own health and its pool of cards.</summary>
    static GameObject Prefab(string nombre, params Carta[] cartas)
    {
        // The prefab is inactive, so neither the frames nor FindObjectsOfType reach it; the game
        // works on copies, which Instantiate activates.
        GameObject g = Objeto(nombre, null, false);
        var i = g.AddComponent<Interactor>();
        i.cartas = cartas;
        i.imagen = g.AddComponent<Image>();
        i.nombre = Hijo<Text>("Nombre", g.transform);
        i.danoText = Hijo<Text>("Dano", g.transform);
        i.vidaMine = g.AddComponent<Vida>();
        i.vidaMine.vidaText = Hijo<Text>("Vida", g.transform);
        i.vidaMine.vidaSlider = Hijo<Slider>("Barra", g.transform);
        i.vidaMine.sangreHit = Objeto("Sangre", g.transform, false);
        i.vidaMine.accions = new Accion[0];
        i.avisador = Objeto("Aviso", g.transform, false);
        foreach (Carta c in cartas)
        {
            c.imagen = new Sprite { name = c.nombre };
        }
        return g;
    }

    /// <summary>Builds the named scene, as SceneManager.LoadScene asks.</summary>
    public static void Construir(string nombre)
    {
        escena = nombre;
        escenas = Objeto("Escenas").AddComponent<Escenas>();
        url = escenas.gameObject.AddComponent<Url>();
        // The field is private, so it is written through reflection, as a serialized value would
        // be.
        typeof(Url).GetField("url", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(url, "https://example.com/game");
        // Other scenes stop here, yet jugar, web and salir still work there through Escenas and
        // Url.
        if (nombre != Escena)
        {
            return;
        }
        GameObject camara = Objeto("Main Camera");
        camara.tag = "MainCamera";
        camara.AddComponent<AudioSource>();

        GameObject jugador = Objeto("Player");
        jugador.tag = "Player";
        vida = jugador.AddComponent<Vida>();
        vida.vidaText = Hijo<Text>("Health");
        vida.vidaSlider = Hijo<Slider>("HealthBar");
        vida.sangreHit = Objeto("BloodHit", null, false);
        vida.sonido = new AudioClip { name = "Heal" };
        // The player's only death action calls Escenas.Iniciar("Fin") with a time of 0.5; the
        // tests see Fin about half a second after health reaches 0.
        vida.accions = new[] { Accion(jugador, 0.5f, escenas, "Iniciar", "Fin") };

        ataque = Objeto("Ataque").AddComponent<Ataque>();
        ataque.stamina = 30;
        ataque.textStamina = Hijo<Text>("Stamina");
        ataque.staminaSlider = Hijo<Slider>("StaminaBar");
        ataque.audio = ataque.gameObject.AddComponent<AudioSource>();
        ataque.audio.clip = new AudioClip { name = "Stamina" };

        gm = Objeto("Generador").AddComponent<Generador>();
        gm.audioSourceGenerar = gm.gameObject.AddComponent<AudioSource>();
        slots = Enumerable.Range(1, 6).Select(i => Hijo<RectTransform>("Slot" + i)).ToArray();
        gm.posicionesCartasCamino = slots.Take(3).ToArray();
        gm.posicionesCartasPlayer = slots.Skip(3).ToArray();
        GameObject enemigos = Prefab("Enemigos",
            new Carta { nombre = "Zombie", vida = 20, dano = 10, esEnemy = true },
            new Carta { nombre = "Ghoul", vida = 40, dano = 25, esEnemy = true });
        GameObject lugares = Prefab("Lugares", new Carta { nombre = "Church", esLugar = true }, new Carta { nombre = "Graveyard", esCementerio = true });
        GameObject objetos = Prefab("Objetos",
            new Carta { nombre = "Energy", dano = 15, esStamina = true },
            new Carta { nombre = "Medicine", vida = 15, esMed = true },
            new Carta { nombre = "Key", esTotem = true },
            new Carta { nombre = "Shotgun", dano = 20, esArma = true });
        var enemigo = enemigos.GetComponent<Interactor>();
        // The death action runs its two calls in the order they were added: the EnemyDown sound,
        // then GenerarUnCamino. The tests see the dead card leave its slot between 0.9 and 1.1 s
        // after the tap.
        Accion muerte = Accion(enemigos, 1, enemigo, "PlaySonidoGM", new AudioClip { name = "EnemyDown" });
        muerte.acciones.Agregar(enemigo, "GenerarUnCamino");
        enemigos.GetComponent<Vida>().accions = new[] { muerte };
        gm.prefabsCamino = new[] { enemigos, lugares };
        gm.prefabsPlayer = new[] { objetos };
        // These are the same prefab objects as in the pools above, so narrowing a prefab's cards
        // changes the first deal too.
        gm.prefabPrimerNivelCamino = new[] { enemigos };
        gm.prefabPrimerNivelPlayer = new[] { objetos };
        gm.sonidoGenerar = new AudioClip { name = "Deal" };
        gm.sonidoNo = new AudioClip { name = "Refused" };
        gm.placeText = Hijo<Text>("Place");
        gm.imagenPlace = Hijo<Image>("PlaceImage");
        gm.turnText = Hijo<Text>("Turn");
        gm.textFull = Hijo<TextMeshProUGUI>("Status");
        gm.textFull.gameObject.SetActive(false);
        gm.tuto = Objeto("Tutorial", null, false);
        gm.textTutorial = Hijo<TextMeshProUGUI>("TutorialText", gm.tuto.transform);
        // The closer lives on the tutorial object, so it only runs while the tutorial is shown.
        // With up set, it reacts to Fire1's release, which ok gives one frame after the press.
        Accion cerrar = Accion(gm.tuto, 0, gm.tuto, "SetActive", false);
        cerrar.isButton = cerrar.up = true;
        llave = Objeto("KeyMarker", null, false);
        gm.accionTotem = new[] { Accion(gm.gameObject, 0, llave, "SetActive", true) };
        gm.accionFin = new Accion[0];
        // This action calls PrimerNivel. Setting onActive after the component is added still
        // counts, because nothing wakes before the first frame.
        Accion(gm.gameObject, 0, gm, "PrimerNivel").onActive = true;
    }
}
