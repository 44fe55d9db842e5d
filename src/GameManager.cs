/*
 * Keeps the host's lobby state: one card object per client id, holding a Steam name, Steam id,
 * ready flag and ready image, plus the chat log. A card is added only once per client id and is
 * found by Steam id when it is removed. UpdateClients sends each card out through
 * NetworkTransmission's client RPC. Chat lines are signed with the sender's card name, and
 * CheckForName renames tagged player objects after their owner's card.
 */
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public Dictionary<ulong, GameObject> playerInfo = new(); // client id to the player's card
    public List<string> chat = new();
    public GameObject mainUI;
    public bool inGame;

    private void Awake()
    {
        instance = this;
    }

    public void SendMessageChat(string _message, ulong _fromwho, bool _server)
    {
        // With _server false, _fromwho must be a key of playerInfo, or the indexer throws
        // KeyNotFoundException.
        chat.Add((_server ? "Server" : playerInfo[_fromwho].GetComponent<NetworkPlayer>().steamName) + ": " + _message);
        Debug.Log(chat.Last());
    }

    public void AddPlayerToDictionary(ulong _clientId, string _steamName, ulong _steamId)
    {
        if (playerInfo.ContainsKey(_clientId)) { return; } // UpdateClients sends everyone again

        GameObject card = new GameObject(_steamName);
        NetworkPlayer player = card.AddComponent<NetworkPlayer>();
        player.steamName = _steamName;
        player.steamId = _steamId;
        player.readyImage = new GameObject("ReadyImage");
        player.readyImage.SetActive(false);
        playerInfo.Add(_clientId, card);
    }

    public void UpdateClients()
    {
        foreach (KeyValuePair<ulong, GameObject> client in playerInfo)
        {
            NetworkPlayer player = client.Value.GetComponent<NetworkPlayer>();
            NetworkTransmission.instance.UpdateClientsPlayerInfoClientRPC(player.steamId, player.steamName, client.Key);
        }
    }

    public void RemovePlayerFromDictionary(ulong _steamId)
    {
        foreach (KeyValuePair<ulong, GameObject> client in playerInfo)
        {
            if (client.Value.GetComponent<NetworkPlayer>().steamId == _steamId)
            {
                Destroy(client.Value);
                // Returning right after Remove stops the foreach from carrying on over the changed
                // dictionary, which would throw; only the first card with that Steam id is
                // removed.
                playerInfo.Remove(client.Key);
                return;
            }
        }
    }

    public bool CheckIfPlayersAreReady()
    {
        // An empty lobby counts as not ready, because All on no cards would return true.
        return playerInfo.Count > 0 && playerInfo.Values.All(card => card.GetComponent<NetworkPlayer>().isReady);
    }

    public void CheckForName()
    {
        foreach (NetworkObject obj in FindObjectsOfType<NetworkObject>())
        {
            // Objects whose owner has no card keep their current name.
            if (obj.CompareTag("Player") && playerInfo.TryGetValue(obj.OwnerClientId, out GameObject card))
            {
                obj.gameObject.name = card.GetComponent<NetworkPlayer>().steamName;
            }
        }
    }
}
