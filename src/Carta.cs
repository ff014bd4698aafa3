/*
 * Defines a card asset with a sprite, name, health, damage and type flags, which Interactor copies
 * onto a board card when it starts.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Pruebas", menuName = "Prueba", order = 1)]

public class Carta : ScriptableObject
{
    public Sprite imagen;
    public string nombre;
    public float vida;
    public float dano;
    public bool esStamina;
    public bool esEnemy;
    public bool esMed;
    public bool esLugar;
    public bool esTotem;
    public bool esCementerio;
    public bool esArma;


}
