/*
 * Quits the application or loads a scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Escenas : MonoBehaviour
{
    public void Salir(){Application.Quit();}

    public void Iniciar(string escena) {SceneManager.LoadScene(escena);}
}
