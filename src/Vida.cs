/*
 * Tracks a health value for the player or a card, clamped between zero and the slider maximum. A
 * loss shows a hit effect, a gain plays a sound, and the death actions run when health reaches
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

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
        bool vivo = vida > 0;
        if(vida>vidaNueva)
        {
            sangreHit.SetActive(true);
        }
        if(vida<vidaNueva)
        {
            // The heal sound plays on the main camera's AudioSource through Generador.
            Generador gm= FindObjectOfType<Generador>();
            AudioSource audi = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AudioSource>();
            gm.PlaySonido(audi, sonido);
        }

        
        vida = vidaNueva;
        // Example: at 10 health, a hit down to -15 clamps to 0, which triggers the death actions
        // below.
        vida=Mathf.Clamp(vida, 0, vidaSlider.maxValue);
        vidaSlider.value = vida;
        vidaText.text = textoVida + vida;
        // Death actions run once, when health falls to zero; repeat hits on a dead card run none.
        if(vida==0 && vivo)
        {
            foreach(Accion a in accions)
            {
                a.Accionar();
            }
        }

    }
}
