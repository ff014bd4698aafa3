/*
 * Runs a configurable UnityEvent after a delay of tiempoAccionar seconds. Three things can start
 * it: another script calling Accionar, the object becoming active while onActive is set, or a
 * named input button going down or up while isButton is set.
 */
using UnityEngine;
using UnityEngine.Events;

public class Accion : MonoBehaviour
{
    [Header("Acciones")]
    public UnityEvent acciones;

    [Header("Opcionales")]
    [Header("Boton")]
    public bool down;
    public bool up;
    public string buttonName = "Fire1";
    [Header("Otros")]
    public bool isButton;
    [Header("Otros")]
    public bool onActive;
    public float tiempoAccionar;
    bool iniciado;

    private void Start()
    {
        // Start covers the first activation, OnEnable each later one, so the actions run once each time.
        iniciado = true;
        if(onActive)
        {
            Accionar();
        }
    }

    private void OnEnable()
    {
        if (onActive && iniciado)
        {
            Accionar();
        }
    }

    private void Update()
    {
        if(isButton)
        {
            // && binds tighter than ||, so this fires on a press when down is set, or on a release
            // when up is set.
            if (Input.GetButtonDown(buttonName) && down || Input.GetButtonUp(buttonName) && up)
            {
                Accionar();
            }
        }
    }

    public void Accionar()
    {
        // Invoke schedules Invocar by method name, and each call queues its own delayed run.
        Invoke("Invocar", tiempoAccionar);
    }

    void Invocar()
    {
        acciones.Invoke();
    }

}
