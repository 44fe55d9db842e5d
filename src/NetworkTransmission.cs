/*
 * Relays lobby and game events from any client through the server to every client using Netcode
 * RPCs. Each public ServerRpc needs no ownership, so any client may call it, and the server at
 * once rebroadcasts the data to a matching ClientRpc that runs on all clients, host included. The
 * client side passes the data to GameManager or changes scene objects directly. One static
 * instance persists across scene loads so callers can reach it without a reference. Every RPC
 * returns early when NetworkManager is missing or not listening.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class NetworkTransmission : NetworkBehaviour
{
    // RPC's used to send and receive data

    public static NetworkTransmission instance;
    private void Awake() // awake so there is no issue with Connecting to the lobby
    {
        // DontDestroyOnLoad runs before the duplicate check, so a duplicate is briefly marked
        // persistent too, but it is destroyed right after. The first instance to wake is the one
        // kept.
        DontDestroyOnLoad(gameObject);
        if (instance != null)
        {
            // A later copy removes its own GameObject and returns, leaving instance pointing at
            // the original.
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        
    }

    [ServerRpc(RequireOwnership = false)]
    public void IWishToSendAChatServerRPC(string _message, ulong _fromwho)
    {
        // The guard stops the server from rebroadcasting when no network session is running.
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }

        ChatFromServerClientRPC(_message, _fromwho);
    }

    [ClientRpc] // the server emits the message to the clients
    private void ChatFromServerClientRPC(string _message, ulong _fromwho)
    {
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }

        // Chat relays pass false as the third argument, while the join notice in
        // AddMeToDictionaryServerRPC passes true.
        GameManager.instance.SendMessageChat(_message, _fromwho, false);
    }

    #region Player Connection RPCs

    [ServerRpc(RequireOwnership = false)]
    public void AddMeToDictionaryServerRPC(ulong _steamId, string _steamName, ulong _clientId) // tell the server that a player has just admitted into the lobby
    {
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }

        // This runs only on the server. It posts the join notice, records the player, then calls
        // UpdateClients, in that order.
        GameManager.instance.SendMessageChat(_steamName + " has joined", _clientId, true);
        GameManager.instance.AddPlayerToDictionary(_clientId, _steamName, _steamId);
        GameManager.instance.UpdateClients();

    }

    [ServerRpc(RequireOwnership = false)]
    public void RemoveMeFormDictionaryServerRPC(ulong _steamId) // tell the server to remove a player from the lobby
    {
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }

        // The server decides on the removal, but each client, host included, applies it by steam
        // id.
        RemovePlayerFormDictionaryClientRPC(_steamId);

    }

    [ClientRpc]
    private void RemovePlayerFormDictionaryClientRPC(ulong _steamId) // respond to all clients in the lobby
    {
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }

        GameManager.instance.RemovePlayerFromDictionary(_steamId);
    }

    [ClientRpc]
    public void UpdateClientsPlayerInfoClientRPC(ulong _steamId, string _steamName, ulong _clientId)   // respond to all clients in the lobby
    {
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }


        // This is public, so it can be called directly on the server to push one player's info
        // into every client's dictionary.
        GameManager.instance.AddPlayerToDictionary(_clientId, _steamName, _steamId);
    }

    #endregion
    #region Ready up logic for starting the game
    [ServerRpc(RequireOwnership = false)]
    public void IsTheClientReadyServerRPC(bool _ready, ulong _clientId) // ask the server if the client is ready
    {
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }
        AClientMightBeReadyClientRPC(_ready, _clientId);
    }

    [ClientRpc] // respond to all clients in lobby, if the client in the loop matches the client in the server they have been determined ready
    private void AClientMightBeReadyClientRPC(bool _ready, ulong _clientId)
    {
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }

        // The loop scans every playerInfo entry instead of looking up the key. Only the matching
        // entry changes, and only while inGame is false. For example, _clientId 2 with _ready true
        // sets entry 2's isReady and shows its readyImage.
        foreach (KeyValuePair<ulong, GameObject> client in GameManager.instance.playerInfo)
        {
            if (client.Key == _clientId && !GameManager.instance.inGame)
            {
                client.Value.GetComponent<NetworkPlayer>().isReady = _ready;
                client.Value.GetComponent<NetworkPlayer>().readyImage.SetActive(_ready); 

                // Only the host logs whether all players are ready, once per ready change.
                if (NetworkManager.Singleton.IsHost) // debug
                {
                    Debug.Log(GameManager.instance.CheckIfPlayersAreReady());
                }
            }
        }

    }

    #endregion
    #region Game has started
    [ServerRpc(RequireOwnership = false)]
    public void gameStartingServerRPC()
    {
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }

        closeLobbyClientRPC();
    }

    [ClientRpc]
    private void closeLobbyClientRPC()
    {
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }

        GameManager.instance.mainUI.SetActive(true);

        // Every client marks the current lobby as not joinable.
        NetworkManagerController.instance.currentLobby.Value.SetJoinable(false);

        // On every client, each NetworkObject tagged Player is moved to the world origin. Any
        // other network object only logs a warning.
        foreach (NetworkObject obj in FindObjectsOfType<NetworkObject>())
        {
            if (obj.CompareTag("Player"))
            {
                // Reset the position of the player
                obj.transform.position = new Vector3(0, 0, 0);
            }
            else
            {
                Debug.LogWarning($"{obj.gameObject.name} is not tagged as a Player");
            }
        }
    }
    #endregion

    [ServerRpc(RequireOwnership = false)] // call to the server 
    public void UpdateClientsInServerRPC()
    {
       if (NetworkManager == null || !NetworkManager.IsListening) { return; }

        UpdateClientRPC();
    }

    [ClientRpc]
    private void UpdateClientRPC()
    {
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }
        // The server relays this call so that every client runs CheckForName.
        GameManager.instance.CheckForName();
    
    }
    #region Chance for Host to be the monster
    [ServerRpc(RequireOwnership = false)]
    public void whoIsMonsterServerRPC(ulong _clientId, string _name)
    {
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }

        SelectedMonsterClientRPC(_clientId, _name);
    }

    [ClientRpc]
    private void SelectedMonsterClientRPC(ulong _clientId, string _name)
    {
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }

        // The loop matches by OwnerClientId, so every network object owned by that client is
        // checked. Any that are not tagged Player log the warning below.
        foreach (NetworkObject player in FindObjectsOfType<NetworkObject>()) // Find the player object
        {
            if (player.OwnerClientId == _clientId)
            {
                if (player.CompareTag("Player"))
                {
                    PlayerController monster = player.GetComponent<PlayerController>();
                    if (monster != null)
                    {
                        Debug.Log(_name + " turned into a monster");
                        // DemonController runs on every client's copy of the matched player.
                        monster.DemonController();
                    }
                    else
                    {
                        Debug.LogWarning("No Monster component found on " + _name);
                    }
                }
                else
                {
                    Debug.LogWarning(_name + " is not tagged as a Player");
                }
            }
        }
    }
    #endregion

    [ServerRpc(RequireOwnership = false)]
    public void updatePlayerValuesServerRPC(float _speed_n, float _speed_r, bool _canMove, bool _canRun)
    {
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }

        updatePlayerValuesClientRPC(_speed_n, _speed_r, _canMove, _canRun);
    }

    [ClientRpc]
    private void updatePlayerValuesClientRPC(float _speed_n, float _speed_r, bool _canMove, bool _canRun)
    {
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }
        // The same speeds and movement flags are applied to every PlayerController in the scene,
        // not only to the caller's.
        foreach (PlayerController player in FindObjectsOfType<PlayerController>())
        {
                player.speed_normal = _speed_n;
                player.speed_run = _speed_r;
                player.canMove = _canMove;
                player.canRun = _canRun;
            
        }
    }
}
