using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Health for the player or a card, mirrored to a slider and text; the first start value becomes
/// the maximum.
/// </summary>
public class Vida : MonoBehaviour
{
    public float vida = 100;
    public Text vidaText;
    public Slider vidaSlider;
    public string textoVida = "Health: ";
    public GameObject sangreHit;
    public Accion[] accions;
    public AudioClip sonido;
    private void Start()
    {
        vidaSlider.maxValue = vida;
        ActualizarVida(vida);
    }

    public void ActualizarVida(float vidaNueva)
    {
        // The blood effect is only switched on here, never off.
        if(vida>vidaNueva)
        {
            sangreHit.SetActive(true);
        }
        if(vida<vidaNueva)
        {
            // Healing looks up the Generador and camera audio each time, so both must be present
            // in the scene.
            Generador gm= FindObjectOfType<Generador>();
            AudioSource audi = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AudioSource>();
            gm.PlaySonido(audi, sonido);
        }

        
        vida = vidaNueva;
        vida=Mathf.Clamp(vida, 0, vidaSlider.maxValue);
        vidaSlider.value = vida;
        vidaText.text = textoVida + vida;
        // Death actions run each time health is set to zero, including repeat hits on an already
        // dead card.
        if(vida==0)
        {
            foreach(Accion a in accions)
            {
                a.Accionar();
            }
        }

    }
}
