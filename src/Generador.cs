/*
 * Manages the board: it fills card slots with random prefabs, plays shared sounds, and owns the UI
 * for the turn text, pop-up messages, the current place and the tutorial panel. Interactor cards
 * find it with FindObjectOfType and call it to spawn cards, show messages and play sounds. Cards
 * also read and set its shared flags withTotem and tutoEnemy. ActivarTotem sets withTotem, and a
 * graveyard card checks that flag before it calls Fin.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Generador : MonoBehaviour
{
    public AudioSource audioSourceGenerar;
    public RectTransform[] posicionesCartasPlayer;
    public GameObject[] prefabsPlayer;
    public Transform padrePlayer;

    public RectTransform[] posicionesCartasCamino;
    public GameObject[] prefabsCamino;
    public Transform padreCamino;
    public AudioClip sonidoGenerar;
    public AudioClip sonidoNo;

    public bool withTotem;
    public Accion[] accionTotem;

    public Text placeText;
    public Text turnText;
    public Image imagenPlace;

    public GameObject[] prefabPrimerNivelCamino;
    public GameObject[] prefabPrimerNivelPlayer;

    public Accion[] accionFin;

    public TextMeshProUGUI textFull;
    public bool tutoEnemy;

    public TextMeshProUGUI textTutorial;
    public GameObject tuto;

    private void Start()
    {
        Turnos("Player Move");
    }
    /// <summary>
    /// Each position in where gets one random prefab from obj, then each position in where2 gets
    /// one from obj2. Random.Range with ints excludes the upper bound, so the index stays below
    /// Length. Old cards are switched off before the new ones are made.
    /// </summary>
    public void GeneracionGeneral(GameObject[] obj,RectTransform[] where,GameObject[] obj2, RectTransform[] where2,AudioSource audioS,AudioClip audioC)
    {
        ApagarTodosLosInteractores();
        foreach(RectTransform posicion in where)
        {
            CrearCarta(obj[Random.Range(0,obj.Length)],posicion);
        }

        foreach (RectTransform posicion in where2)
        {
            CrearCarta(obj2[Random.Range(0, obj2.Length)], posicion);
        }
        PlaySonido(audioS, audioC);
    }
    public void PrimerNivel()
    {
        GeneracionGeneral(prefabPrimerNivelCamino, posicionesCartasCamino, prefabPrimerNivelPlayer, posicionesCartasPlayer, audioSourceGenerar, sonidoGenerar);
    }
    public void Generar()
    {
        GeneracionGeneral(prefabsPlayer, posicionesCartasPlayer, prefabsCamino, posicionesCartasCamino, audioSourceGenerar, sonidoGenerar);
    }

    void ApagarTodosLosInteractores()
    {
        // FindObjectsOfType returns only active objects, so the deactivated cards also drop out of
        // the later searches in Interactor.
        Interactor[] interactors = FindObjectsOfType<Interactor>();
        if(interactors.Length==0)
        {
            return;
        }
        foreach(Interactor interactor in interactors)
        {
            interactor.gameObject.SetActive(false);
        }

    }
    public void CrearCarta(GameObject target, Transform rectTransform)
    {
       GameObject.Instantiate(target, rectTransform);
    }
    public void Fin()
    {
        foreach(Accion accion in accionFin)
        {
            accion.Accionar();
        }
        // The scene load is requested right after the end actions are scheduled; those actions
        // each run on their own delay.
        FindObjectOfType<Escenas>().Iniciar("Fin");

    }
    public void PlaySonido(AudioSource audio,AudioClip sonido)
    {
        audio.PlayOneShot(sonido);

    }
    public void Full(string tipo,Color color)
    {
        textFull.text = tipo;
        textFull.color = color;
        textFull.gameObject.SetActive(true);
    }

    public void ActivarTotem()
    {
        withTotem = true;
        foreach(Accion a in accionTotem)
        {
            a.Accionar();
        }
    }
    public void Turnos(string movimientoText)
    {
        turnText.text = movimientoText;
    }
}
