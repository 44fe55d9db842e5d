using UnityEngine;

public class NetworkManagerController : MonoBehaviour
{
    public static NetworkManagerController instance;
    public Steamworks.Data.Lobby? currentLobby; // the Steam lobby this game is in

    private void Awake()
    {
        instance = this;
    }
}
