/*
 * Persistent startup object that chains GameService.Init, ServerAssistant.Initialization and
 * ServerAssistant.Login through nested callbacks, then loads scene index 1.
 */
using UnityEngine;

public class ServerInitialization : MonoBehaviour
{
    void Awake()
    {
        // Keeps this object alive across scene loads, including the load it triggers itself.
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start()
    {
        Debug.Log("StateInitialization() - Init the server & user.");

        // Init Google Play API
        GameService.Init(() =>
        {
            LANTAVAN.Server.ServerAssistant.Initialization(() =>
            {
                LANTAVAN.Server.ServerAssistant.Login(OnInitComplete);
            });
        });
    }

    private void OnInitComplete()
    {
        Application.LoadLevel(1);
    }
}
