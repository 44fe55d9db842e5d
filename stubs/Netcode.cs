// Stand-in for Netcode for GameObjects: this process plays the host, so an RPC is a plain call
using System;
using UnityEngine;

namespace Unity.Netcode;

public class ServerRpcAttribute : Attribute
{
    public bool RequireOwnership = true;
}

public class ClientRpcAttribute : Attribute { }

public class NetworkManager : MonoBehaviour
{
    public static NetworkManager Singleton;
    public bool IsListening, IsHost;

    private void Awake()
    {
        Singleton = this;
    }

    public void StartHost()
    {
        IsListening = IsHost = true;
    }
}

public class NetworkBehaviour : MonoBehaviour
{
    public NetworkManager NetworkManager => NetworkManager.Singleton;
}

public class NetworkObject : MonoBehaviour
{
    public ulong OwnerClientId;
}
