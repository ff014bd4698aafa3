/*
 * Drives one card on the board. On start it takes a random Carta, copies its health, damage and
 * type flags, and fills in its texts. A tap goes through Presionar, which applies the card's
 * effect by type: attack, stamina, healing, key, weapon, place or graveyard. It then updates the
 * turn text, and half a second later living enemies hit the player. Used cards replace themselves
 * with a new random player card in the same slot, and shared state lives in Generador and in other
 * cards found with FindObjectsOfType.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Interactor : MonoBehaviour
{
    AudioSource audioDefecto;
    Ataque stamina;
    public Generador gm;
    public Vida vidaPlayer;
    public Carta[] cartas;
    public  Image imagen;
    public Text nombre;
    private float dano;
    public Text danoText;
    bool esStamina;
    bool esEnemy;
    bool esMed;
    bool esLugar;
    bool esTotem;
    bool esCementerio;
    bool esArma;
    bool bloqueado=true;
    public Vida vidaMine;

    public GameObject avisador;
    void Awake()
    {
        // These references come from tagged objects and from the single Generador and Ataque in
        // the scene, and are looked up once before Start.
        audioDefecto = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AudioSource>();
        vidaPlayer = GameObject.FindGameObjectWithTag("Player").GetComponent<Vida>();
        gm =FindObjectOfType<Generador>();
        stamina = FindObjectOfType<Ataque>();
    }
    void Start()
    {
        IniciarCarta();
        // Input is accepted only after one second, once Wait clears bloqueado.
        Invoke("Wait", 1);
    }
    void IniciarCarta()
    {
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to
        // cartas.Length - 1.
        var carta = cartas[Random.Range(0,cartas.Length)];
        imagen.sprite = carta.imagen;
        nombre.text = carta.nombre;
        // Health is assigned before ActualizarVida, so the call sees no change and shows no hit
        // effect and plays no heal sound.
        vidaMine.vida = carta.vida;
        vidaMine.vidaSlider.maxValue = vidaMine.vida;
        vidaMine.vidaSlider.value = vidaMine.vida;
        vidaMine.ActualizarVida(vidaMine.vida);
        dano = carta.dano;
        esStamina = carta.esStamina;
        esEnemy = carta.esEnemy;
        esMed = carta.esMed;
        esLugar = carta.esLugar;
        esTotem = carta.esTotem;
        esCementerio = carta.esCementerio;
        esArma = carta.esArma;

        ActualizarTextos();

        if (esCementerio)
        {
            avisador.SetActive(true);
        }
        else
        {
            // The enemy tutorial shows once per board, because tutoEnemy lives on the shared
            // Generador.
            if (!gm.tutoEnemy && esEnemy)
            {
                gm.tutoEnemy = true;
                string text = "DEAD: Tap on the dead to Attack. Dead will Attack next to you. It will reduce your Stamina. Think well every move. ";
                AbrirTuto(text);
            }
        }



    }

    public void Presionar()
    {
        // Each tap blocks further taps for one second.
        if(!bloqueado)
        {
            bloqueado = true;
            Invoke("Wait", 1);
            if(esEnemy)
            {
                // With zero stamina the tap is refused, and the early return also skips the
                // enemies' counterattack at the end of the method.
                if(stamina.stamina==0)
                {
                    gm.Full("Inventary/No Stamina", Color.blue);
                    No();
                    return;
                }
                AtacarEnemigo();

            }

            // A card can carry several flags, and each matching block below runs in turn unless
            // one of them returns.
            if(esStamina)
            {
                // A full bar refuses the card and, by returning, skips the enemy counterattack.
                if (stamina.stamina >= stamina.staminaSlider.maxValue)
                {
                    No();
                    gm.Full("Inventary/Stamina Full", Color.blue);
                    return;
                }

                imagen.color = Color.blue;
                stamina.ActualizarStamina(stamina.stamina + dano);
                GenerarUnPlayer();
                gm.Full("Inventary/Stamina + " + dano.ToString(), Color.blue);
            }
            if(esMed)
            {
                if (vidaPlayer.vida >= vidaPlayer.vidaSlider.maxValue)
                {
                    No();
                    gm.Full("Inventary/Health Full",Color.green);
                    return;
                }
                imagen.color = Color.green;
                // Healing adds this card's own health value, and ActualizarVida clamps the total
                // to the player's slider maximum.
                vidaPlayer.ActualizarVida(vidaPlayer.vida+vidaMine.vida);
                GenerarUnPlayer();
                gm.Full("Inventary/Health + " + vidaMine.vida.ToString(),Color.green);


            }

            // Both totem branches return, so picking the key never gives the enemies a turn.
            if(esTotem)
            {
                if(!gm.withTotem)
                {
                    imagen.color = Color.yellow;
                    gm.ActivarTotem();
                    gm.PlaySonido(audioDefecto,gm.sonidoGenerar);
                    return;
                }
                else
                {
                    gm.Full("Key already picked!",Color.yellow);
                    No();
                    return;
                }
                
            }
            if(esArma)
            {
                // This count includes enemies already at zero health, unlike the counts in
                // CheckearTurnos and AtacarAlPlayer.
                Interactor[] interactors = FindObjectsOfType<Interactor>();
                int remanente=0;
                foreach(Interactor interactor in interactors)
                {
                    if(interactor.esEnemy)
                    {
                        remanente++;
                    }
                }
                if(remanente<=0)
                {
                    gm.Full("No Enemys around", Color.red);
                    No();
                }
                if(remanente>0)
                {
                    imagen.color = Color.red;
                    AtacarEnemigos();
                    GenerarUnPlayer();
                    gm.Full("All Dead beated!", Color.blue);
                }


            }

            // Places show their sprite and name in the shared place panel; a graveyard ends the
            // game only after the key has been picked.
            if(esCementerio||esLugar)
            {
                gm.imagenPlace.sprite = imagen.sprite;
                gm.placeText.text = "The House/"+nombre.text;
                imagen.color = Color.cyan;
                if (esCementerio)
                {

                    if(gm.withTotem)
                    {
                        gm.Fin();
                        return;
                    }
                    else
                    {
                        gm.Full("No Key yet!",Color.yellow);
                        No();
                        return;
                    }
                }
                if(esLugar)
                {
                    // Generar switches off every card, this one included, and deals a fresh board.
                    gm.Generar();
                }



            }
            CheckearTurnos();
            // This is scheduled after the turn text, so the enemies strike half a second after the
            // player's move.
            Invoke("AtacarAlPlayer", 0.5f);
        }


    }

    void No()
    {
        gm.PlaySonido(audioDefecto, gm.sonidoNo);
        // Fading the image to alpha 0.45 marks a refused tap.
        imagen.color = new Color(imagen.color.r, imagen.color.g, imagen.color.b, 0.45f);
    }

    /// <summary>
    /// The enemy loses health equal to the player's stamina, and the player loses stamina equal to
    /// the enemy's health before the hit. Example: an enemy at 30 against stamina 50 ends at 0,
    /// with stamina at 20. Against stamina 10 the enemy ends at 20, and stamina is clamped to 0.
    /// </summary>
    void AtacarEnemigo()
    {
        float vidaAntes = vidaMine.vida;
        vidaMine.ActualizarVida(vidaMine.vida-stamina.stamina);

        imagen.color = Color.red;
        stamina.ActualizarStamina(stamina.stamina - vidaAntes);

        gm.Full("Inventary/Stamina -" + dano.ToString(), Color.blue);



    }
    /// <summary>
    /// Deals this weapon's damage to every active enemy card.
    /// </summary>
    void AtacarEnemigos()
    {
        Interactor[] interactors = FindObjectsOfType<Interactor>();
        foreach(Interactor interactor in interactors)
        {
            if(interactor.esEnemy)
            {
                Vida vida = interactor.vidaMine;
                imagen.color = Color.red;
                vida.ActualizarVida(vida.vida - dano);

            }
        }

    }
    void AtacarAlPlayer()
    {

        // No attack happens while the tutorial panel is open.
        if(gm.tuto.activeInHierarchy)
        {
            return;
        }

        Interactor[] interactors = FindObjectsOfType<Interactor>();
        foreach(Interactor interactor in interactors)
        {
            if(interactor.esEnemy)
            {
                // Dead enemies stay on the board but deal no damage.
                if(interactor.vidaMine.vida<=0)
                {
                    continue;
                }
                vidaPlayer.ActualizarVida(vidaPlayer.vida - interactor.dano);
                gm.Full("Player get beated!",Color.green);
                gm.Turnos("You Move");
            }
        }

    }
    /// <summary>
    /// Spawns a random path card into this card's parent slot and deactivates this card, so the new
    /// card takes its place.
    /// </summary>
    public void GenerarUnCamino()
    {
        GameObject obj = gm.prefabsCamino[Random.Range(0, gm.prefabsCamino.Length)];
        gm.CrearCarta(obj,transform.parent);
        gameObject.SetActive(false);

    }
    /// <summary>
    /// Works like GenerarUnCamino but uses a random player card.
    /// </summary>
    public void GenerarUnPlayer()
    {
        GameObject obj = gm.prefabsPlayer[Random.Range(0, gm.prefabsPlayer.Length)];
        gm.CrearCarta(obj, transform.parent);
        gameObject.SetActive(false);


    }
    void Wait()
    {
        bloqueado = false;
    }
    public void PlaySonidoGM(AudioClip sonido)
    {
        gm.PlaySonido(audioDefecto, sonido);
    }
    /// <summary>
    /// Weapon and stamina cards show the bare number, enemies prefix it with Damage:, and other
    /// types leave the text as it was.
    /// </summary>
    void ActualizarTextos()
    {
        if(esArma)
        {
            danoText.text = dano.ToString();
            return;
        }
        if(esEnemy)
        {
            danoText.text = "Damage:" + dano.ToString();
            return;

        }
        if(esStamina)
        {
            danoText.text = dano.ToString();
            return;
        }
        



    }


    /// <summary>
    /// AtacarAlPlayer checks this panel, so enemies hold their attacks while it is open.
    /// </summary>
    public void AbrirTuto(string tuto)
    {

        gm.textTutorial.text = tuto;
        gm.tuto.SetActive(true);



    }
    /// <summary>
    /// Counts living enemies; with none left the text says it is the player's move, otherwise the
    /// enemies'.
    /// </summary>
    public void CheckearTurnos()
    {
        Interactor[] interactors = FindObjectsOfType<Interactor>();
        int remanentes = 0;
        foreach(Interactor interactor in interactors)
        {
            if(interactor.esEnemy)
            {
                if(interactor.vidaMine.vida>0)
                {
                    remanentes++;

                }
            }
        }
        if(remanentes<=0)
        {
            gm.Turnos("You Move");
        }
        if(remanentes>0)
        {
            gm.Turnos("Z`s Move");
        }
    }
}
