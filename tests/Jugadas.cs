/*
 * Drives the scene that Juego.Construir builds the way its host does. Cargar loads the scene with
 * pools narrowed to one named card, Tocar presses a slot's card and runs frames, and Juego.Comando
 * sends typed commands. The tests then read health, stamina, turn and status texts, and which
 * cards sit in which slots. Run lengths matter, because a delayed action is caught by running less
 * than its time. Each Cargar clears Motor's objects and pending Invokes, but Input,
 * Application.isPlaying and Console's output outlive a load.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The game's jobs on the scene that example/ builds, driven as its host drives it. The engine is
/// one static loop, so all tests stay in this one class and run one after another.
/// </summary>
public class Jugadas
{
    static Generador gm => Juego.gm;

    /// <summary>Loads the game scene; the named cards become the path and player pools before the first frame.</summary>
    static void Cargar(string camino = null, string jugador = null)
    {
        Motor.escenas = Juego.Construir;
        SceneManager.LoadScene(Juego.Escena);
        // Cards are gathered from all pools, so any named card can be forced into either row; for
        // example, Church, a path place, is dealt to the player's row in
        // UnLugarRepartePartidaNueva.
        var cartas = gm.prefabsCamino.Concat(gm.prefabsPlayer).SelectMany(p => p.GetComponent<Interactor>().cartas).ToList();
        foreach (var (prefab, nombre) in new[] { (gm.prefabsCamino[0], camino), (gm.prefabsPlayer[0], jugador) })
        {
            if (nombre != null)
            {
                // This is done before the first frame, which deals. The first-level arrays hold
                // these same prefabs, so the first deal uses only that card.
                prefab.GetComponent<Interactor>().cartas = new[] { cartas.First(c => c.nombre == nombre) };
            }
        }
        Motor.Correr(1.5f);
    }

    static Interactor Tocar(int slot, float segundos = 1.5f)
    {
        Interactor carta = Juego.Naipe(slot);
        carta.Presionar();
        Motor.Correr(segundos);
        return carta;
    }

    [Fact]
    public void PrimerRepartoLlenaCadaRanura()
    {
        var salida = new StringWriter();
        Console.SetOut(salida);
        Cargar();
        Assert.Single(salida.ToString().Split('\n'), l => l.Trim() == "Sound: Deal");
        foreach (var (ranuras, prefabs) in new[] { (gm.posicionesCartasCamino, gm.prefabPrimerNivelCamino), (gm.posicionesCartasPlayer, gm.prefabPrimerNivelPlayer) })
        {
            foreach (RectTransform ranura in ranuras)
            {
                Interactor carta = Assert.Single(UnityEngine.Object.FindObjectsOfType<Interactor>(), c => c.transform.parent == ranura);
                Assert.Contains(carta.nombre.text, prefabs.SelectMany(p => p.GetComponent<Interactor>().cartas).Select(c => c.nombre));
            }
        }
        Assert.Equal("Player Move", gm.turnText.text);
    }

    [Fact]
    public void AtacarUnEnemigoYSinStamina()
    {
        Cargar("Zombie");
        // Each tap on a Zombie kills it, taking stamina from 30 to 10 and then to 0.
        Assert.Equal(0, Tocar(1, 0.1f).vidaMine.vida);
        Assert.Equal(10, Juego.ataque.stamina);
        Tocar(2);
        Assert.Equal(0, Juego.ataque.stamina);
        Interactor otro = Tocar(3);
        Assert.Equal("Inventary/No Stamina", gm.textFull.text);
        // The third tap is refused, which leaves that Zombie at 20 health and dims it to alpha
        // 0.45.
        Assert.Equal((20f, 0f, 0.45f), (otro.vidaMine.vida, Juego.ataque.stamina, otro.imagen.color.a));
    }

    [Fact]
    public void LosEnemigosVivosGolpeanTrasLaJugada()
    {
        Cargar("Zombie");
        Juego.Comando("ok");
        Tocar(1, 0.4f);
        // 0.4 s after the kill, the enemies' turn shows with no damage yet. By 0.6 s, the two
        // living Zombies have hit for 10 each: 100 - 20 = 80.
        Assert.Equal(("Z`s Move", 100f), (gm.turnText.text, Juego.vida.vida));
        Motor.Correr(0.2f);
        Assert.Equal(("You Move", 80f), (gm.turnText.text, Juego.vida.vida));
        Juego.Naipe(3).AbrirTuto("");
        Tocar(2);
        Assert.Equal(80, Juego.vida.vida);
    }

    [Fact]
    public void StaminaSumaHastaElTopeYSeRechazaLlena()
    {
        Cargar("Zombie", "Energy");
        Interactor energia = Tocar(4);
        // Energy at full stamina is refused. After a kill leaves 10, Energy's 15 gives 25, and its
        // card is replaced. The next Energy stops at the cap: 25 + 15 = 40 is held at 30.
        Assert.Equal(("Inventary/Stamina Full", 30f), (gm.textFull.text, Juego.ataque.stamina));
        Tocar(1);
        Assert.Equal(10, Juego.ataque.stamina);
        Tocar(4);
        Assert.Equal(25, Juego.ataque.stamina);
        Assert.False(energia.gameObject.activeInHierarchy);
        Assert.NotNull(Juego.Naipe(4));
        Tocar(5);
        Assert.Equal(30, Juego.ataque.stamina);
    }

    [Fact]
    public void MedicinaCuraPorSuVidaYSeRechazaConSaludLlena()
    {
        Cargar("Zombie", "Medicine");
        Tocar(4);
        // Medicine at full health is refused. After the kill, two Zombies hit for 20, and
        // Medicine's 15 brings 80 to 95, with a new card put in its slot.
        Assert.Equal(("Inventary/Health Full", 100f), (gm.textFull.text, Juego.vida.vida));
        Juego.Comando("ok");
        Tocar(1);
        Assert.Equal(80, Juego.vida.vida);
        Interactor medicina = Tocar(4, 0.1f);
        Assert.Equal(95, Juego.vida.vida);
        Assert.NotSame(medicina, Juego.Naipe(4));
    }

    [Fact]
    public void LaLlaveSoloUnaVez()
    {
        Cargar("Zombie", "Key");
        Tocar(4);
        Assert.True(gm.withTotem && Juego.llave.activeInHierarchy);
        Tocar(5);
        Assert.Equal("Key already picked!", gm.textFull.text);
    }

    [Fact]
    public void ElArmaGolpeaATodosLosEnemigos()
    {
        Cargar("Zombie", "Shotgun");
        // From here, refills come only from the places prefab. After the Shotgun's 20 kills all
        // three 20-health Zombies, no enemy is left to strike or to be dealt.
        gm.prefabsCamino = new[] { gm.prefabsCamino[1] };
        Tocar(4, 0.1f);
        Assert.All(new[] { 1, 2, 3 }, i => Assert.Equal(0, Juego.Naipe(i).vidaMine.vida));
        Assert.Equal("You Move", gm.turnText.text);
        Tocar(5);
        Assert.All(Juego.slots.Take(3), r => Assert.Single(UnityEngine.Object.FindObjectsOfType<Interactor>(), c => c.transform.parent == r));
        Tocar(6);
        Assert.Equal("No Enemys around", gm.textFull.text);
    }

    [Fact]
    public void UnLugarRepartePartidaNueva()
    {
        Cargar("Zombie", "Church");
        var antes = Enumerable.Range(1, 6).Select(Juego.Naipe).ToList();
        Tocar(4);
        Assert.Equal(("The House/Church", "Church"), (gm.placeText.text, gm.imagenPlace.sprite.name));
        Assert.DoesNotContain(Enumerable.Range(1, 6).Select(Juego.Naipe), c => c == null || antes.Contains(c));
    }

    [Fact]
    public void ElCementerioPideLaLlave()
    {
        Cargar("Zombie", "Graveyard");
        Tocar(4);
        Assert.Equal(("No Key yet!", Juego.Escena), (gm.textFull.text, Juego.escena));
        gm.ActivarTotem();
        Tocar(5);
        Assert.Equal("Fin", Juego.escena);
    }

    [Fact]
    public void ElTutorialSeAbreUnaVezYFire1LoCierra()
    {
        Cargar("Zombie");
        Assert.True(gm.tuto.activeInHierarchy);
        Assert.StartsWith("DEAD:", gm.textTutorial.text);
        Juego.Comando("ok");
        Assert.False(gm.tuto.activeInHierarchy);
        Tocar(1);
        Assert.NotNull(Juego.Naipe(1));
        Assert.False(gm.tuto.activeInHierarchy);
    }

    [Fact]
    public void LaMuerteDelJugadorCargaFin()
    {
        Cargar("Ghoul", "Medicine");
        Juego.Comando("ok");
        Tocar(1);
        // 25 left: 100 - 3 × 25, the Ghouls' damage.
        Assert.Equal(25, Juego.vida.vida);
        Tocar(4, 0.6f);
        Assert.Equal(0, Juego.vida.vida);
        // The death action's time is 0.5, so this half second loads Fin.
        Motor.Correr(0.5f);
        Assert.Equal("Fin", Juego.escena);
    }

    [Fact]
    public void EscenasYUrl()
    {
        Cargar();
        var salida = new StringWriter();
        Console.SetOut(salida);
        Juego.Comando("web");
        Assert.Contains("OpenURL: https://example.com/game", salida.ToString());
        Juego.escenas.Iniciar("Fin");
        Assert.Equal("Fin", Juego.escena);
        Juego.Comando("jugar");
        Assert.Equal(Juego.Escena, Juego.escena);
        Assert.NotNull(Juego.Naipe(1));
        Juego.Comando("salir");
        // Only Quit sets isPlaying, so it stays false for the rest of the process.
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void AccionSoloConSuBotonYSuFlanco()
    {
        Cargar();
        Input.Presionar("Fire1");
        Motor.Correr(0.1f);
        Assert.True(gm.tuto.activeInHierarchy);
        Accion cerrar = gm.tuto.GetComponent<Accion>();
        (cerrar.down, cerrar.up) = (true, false);
        Input.Soltar("Fire1");
        Motor.Correr(0.1f);
        Assert.True(gm.tuto.activeInHierarchy);
        Input.Presionar("Fire1");
        Motor.Correr(0.1f);
        Assert.False(gm.tuto.activeInHierarchy);
    }

    [Fact]
    public void ElEnemigoVencidoDejaSuLugarTrasSuDemora()
    {
        Cargar("Zombie");
        Interactor zombie = Tocar(1, 0.9f);
        // 0.9 s after the kill, the dead card is still in its slot. By 1.1 s, its death action,
        // timed at 1, has taken the card away and a new card is there.
        Assert.Same(zombie, Juego.Naipe(1));
        Motor.Correr(0.2f);
        Assert.False(zombie.gameObject.activeInHierarchy);
        Assert.NotNull(Juego.Naipe(1));
    }

    [Fact]
    public void UnSegundoToqueAntesDeUnSegundoNoHaceNada()
    {
        Cargar("Ghoul");
        Interactor ghoul = Tocar(1, 0.5f);
        Tocar(1, 0.6f);
        // The second tap, half a second after the first, changes nothing: the text is still the
        // first's -25 and the card is not dimmed. The third tap finds 30 - 25 = 5 stamina and is
        // refused.
        Assert.Equal(("Inventary/Stamina -25", 1f), (gm.textFull.text, ghoul.imagen.color.a));
        Tocar(1);
        Assert.Equal("Inventary/No Stamina", gm.textFull.text);
    }
}
