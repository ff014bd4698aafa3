/*
 * Opens the URL set in the Inspector through Application.OpenURL.
 */
using UnityEngine;

public class Url : MonoBehaviour
{
    [SerializeField] string url;

    public void EnviarURL()
    {
        Application.OpenURL(url);
    }

}
