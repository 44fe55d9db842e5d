using UnityEngine;

public class NetworkPlayer : MonoBehaviour
{
    // a player's card in the lobby

    public string steamName;
    public ulong steamId;
    public bool isReady;
    public GameObject readyImage;
}
