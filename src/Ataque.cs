/*
 * Holds the player's stamina and mirrors it in a label and a slider; the slider maximum is set
 * from the starting value and bounds every later update.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ataque : MonoBehaviour
{
    public AudioSource audio;
    public float stamina;
    public Text textStamina;
    public Slider staminaSlider;

    private void Start() {
        staminaSlider.maxValue = stamina;
        ActualizarStamina(stamina);
    }
    public void ActualizarStamina(float staminaNueva)
    {
        // The sound plays only when stamina goes up.
        if(stamina<staminaNueva)
        {
            audio.Play();
        }
        stamina=staminaNueva;
        stamina=Mathf.Clamp(stamina, 0, staminaSlider.maxValue);
        textStamina.text = "Stamina:"+stamina;
        staminaSlider.value = stamina;
    }
}
