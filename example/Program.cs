// Stands in for Unity: builds the scene, then runs NetworkTransmission's RPCs from typed lines
using System;
using System.Linq;
using Unity.Netcode;
using UnityEngine;

// Each command-line argument is parsed as a client id and gets a player object; a non-numeric
// argument makes ulong.Parse throw before the loop starts.
Scene.Build(args.Select(ulong.Parse).ToArray());
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] parts = line.Split('|'); // RPC|argument|...
    var rpc = typeof(NetworkTransmission).GetMethod(parts[0]);
    // Each parameter takes the part after it in order, converted to that parameter's type, so
    // "IsTheClientReadyServerRPC|true|2" calls it with true and 2; parts beyond the parameter
    // count are ignored.
    rpc.Invoke(NetworkTransmission.instance, rpc.GetParameters().Select((p, i) => Convert.ChangeType(parts[i + 1], p.ParameterType)).ToArray());
    // After every command the state is printed: each lobby card, then each active
    // PlayerController, then the UI and lobby flags.
    foreach (var client in GameManager.instance.playerInfo)
    {
        NetworkPlayer card = client.Value.GetComponent<NetworkPlayer>();
        Console.WriteLine($"card {client.Key}: {card.steamName} ready {card.isReady}");
    }
    foreach (PlayerController p in UnityEngine.Object.FindObjectsOfType<PlayerController>())
    {
        Console.WriteLine($"{p.gameObject.name} at {p.transform.position} speeds {p.speed_normal} {p.speed_run} move {p.canMove} run {p.canRun} monster {p.isMonster}");
    }
    Console.WriteLine($"main UI {GameManager.instance.mainUI.activeSelf}, lobby joinable {NetworkManagerController.instance.currentLobby.Value.Joinable}");
}

public static class Scene
{
    public static void Build(params ulong[] _clientIds)
    {
        new GameObject("NetworkManager").AddComponent<NetworkManager>().StartHost();
        new GameObject("NetworkTransmission").AddComponent<NetworkTransmission>();
        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        game.mainUI = new GameObject("MainUI");
        game.mainUI.SetActive(false);
        new GameObject("NetworkManagerController").AddComponent<NetworkManagerController>().currentLobby = new Steamworks.Data.Lobby(1);
        foreach (ulong id in _clientIds)
        {
            // The "Player" tag and OwnerClientId tie this object to the card with the same client
            // id in GameManager.playerInfo.
            GameObject player = new GameObject("Player " + id) { tag = "Player" };
            player.AddComponent<NetworkObject>().OwnerClientId = id;
            player.AddComponent<PlayerController>();
            // Starting away from the origin makes a reset to (0, 0, 0) at game start visible.
            player.transform.position = new Vector3(5, 0, 5);
        }
    }
}
