/*
 * Holds xUnit tests that drive NetworkTransmission's RPCs on the host and check the resulting
 * cards, chat, ready state, player objects and lobby flags. xUnit builds a new instance for each
 * test, so the constructor first clears the static scene and the RPC singleton. It then redirects
 * console output to a StringWriter that the asserts read, and builds player objects for clients 1
 * and 2. Finally it joins Alice as client 1, with Steam id 7001, before any test body runs.
 */
using System.IO;
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using Xunit;

public class NetworkTransmissionTests
{
    StringWriter log = new StringWriter();
    NetworkTransmission net;
    GameManager game;

    public NetworkTransmissionTests()
    {
        Object.scene.Clear();
        NetworkTransmission.instance = null;
        System.Console.SetOut(log);
        Scene.Build(1, 2);
        net = NetworkTransmission.instance;
        game = GameManager.instance;
        net.AddMeToDictionaryServerRPC(7001, "Alice", 1);
    }

    /// <summary>
    /// Finds a player object by owner among the active NetworkObjects; First throws if no object
    /// has that client id.
    /// </summary>
    static GameObject Player(ulong _clientId) => Object.FindObjectsOfType<NetworkObject>().First(o => o.OwnerClientId == _clientId).gameObject;

    [Fact]
    public void ChatIsSignedWithTheSendersSteamName()
    {
        net.IWishToSendAChatServerRPC("hello", 1);
        Assert.EndsWith("Alice: hello\n", log.ToString());
    }

    [Fact]
    public void JoinListsEachPlayerOnceOnACardNotReady()
    {
        net.AddMeToDictionaryServerRPC(7002, "Bob", 2);
        Assert.Equal(new[] { "Server: Alice has joined", "Server: Bob has joined" }, game.chat);
        NetworkPlayer card = game.playerInfo[2].GetComponent<NetworkPlayer>();
        Assert.Equal(("Bob", 7002UL, false, false), (card.steamName, card.steamId, card.isReady, card.readyImage.activeSelf));
    }

    [Fact]
    public void LeaveDestroysThatCardOnly()
    {
        GameObject card = game.playerInfo[1];
        // Steam id 9999 matches no card, so nothing is removed.
        net.RemoveMeFormDictionaryServerRPC(9999);
        Assert.Single(game.playerInfo);
        net.RemoveMeFormDictionaryServerRPC(7001);
        Assert.Empty(game.playerInfo);
        Assert.Null(card.GetComponent<NetworkPlayer>());
        // With no cards left, the ready check is false rather than vacuously true.
        Assert.False(game.CheckIfPlayersAreReady());
    }

    [Fact]
    public void ReadyFollowsTheClientUntilInGame()
    {
        net.AddMeToDictionaryServerRPC(7002, "Bob", 2);
        net.IsTheClientReadyServerRPC(true, 1);
        // The ready result is the last console line: false while Bob is not ready, true once both
        // players are.
        Assert.EndsWith("False\n", log.ToString());
        net.IsTheClientReadyServerRPC(true, 2);
        Assert.EndsWith("True\n", log.ToString());
        NetworkPlayer card = game.playerInfo[2].GetComponent<NetworkPlayer>();
        game.inGame = true;
        net.IsTheClientReadyServerRPC(false, 2);
        // Once inGame is set, an unready call is expected to leave the card ready and its image
        // shown.
        Assert.True(card.isReady && card.readyImage.activeSelf);
    }

    [Fact]
    public void GameStartShowsTheUIClosesTheLobbyAndResetsOnlyPlayers()
    {
        GameObject door = new GameObject("Door");
        door.AddComponent<NetworkObject>();
        door.transform.position = new Vector3(1, 2, 3);
        net.gameStartingServerRPC();
        Assert.True(game.mainUI.activeSelf);
        Assert.False(NetworkManagerController.instance.currentLobby.Value.Joinable);
        // Player 2 started at (5, 0, 5); the door keeps (1, 2, 3) and, because it has the default
        // tag, only gets a warning.
        Assert.Equal(new Vector3(0, 0, 0), Player(2).transform.position);
        Assert.Equal(new Vector3(1, 2, 3), door.transform.position);
        Assert.Contains("Warning: Door is not tagged as a Player", log.ToString());
    }

    [Fact]
    public void PlayerObjectsAreNamedAfterTheirOwners()
    {
        net.UpdateClientsInServerRPC();
        Assert.Equal("Alice", Player(1).name);
    }

    [Fact]
    public void OnlyThatOwnersPlayerBecomesTheMonster()
    {
        new GameObject("Door").AddComponent<NetworkObject>().OwnerClientId = 3;
        new GameObject("Bare") { tag = "Player" }.AddComponent<NetworkObject>().OwnerClientId = 4;
        // Client 3 owns an untagged object and client 4 owns a tagged one without a
        // PlayerController, which gives the two warnings in that order.
        net.whoIsMonsterServerRPC(1, "Alice");
        net.whoIsMonsterServerRPC(3, "Carl");
        net.whoIsMonsterServerRPC(4, "Dan");
        Assert.True(Player(1).GetComponent<PlayerController>().isMonster);
        Assert.False(Player(2).GetComponent<PlayerController>().isMonster);
        Assert.EndsWith("Alice turned into a monster\nWarning: Carl is not tagged as a Player\nWarning: No Monster component found on Dan\n", log.ToString());
    }

    [Fact]
    public void EveryPlayerGetsTheValues()
    {
        net.updatePlayerValuesServerRPC(3, 6, true, false);
        Assert.All(Object.FindObjectsOfType<PlayerController>(), p => Assert.Equal((3f, 6f, true, false), (p.speed_normal, p.speed_run, p.canMove, p.canRun)));
    }

    [Fact]
    public void TheFirstInstanceStaysAndNothingRunsBeforeStartHost()
    {
        GameObject second = new GameObject("Second");
        second.AddComponent<NetworkObject>();
        second.AddComponent<NetworkTransmission>();
        // GetComponent finding no NetworkObject means every component on Second was removed from
        // the scene.
        Assert.Null(second.GetComponent<NetworkObject>());
        Assert.Same(net, NetworkTransmission.instance);
        new GameObject("Unstarted").AddComponent<NetworkManager>();
        // The unstarted manager becomes Singleton in its Awake, so the test expects this join to
        // leave only Alice's card.
        net.AddMeToDictionaryServerRPC(7002, "Bob", 2);
        Assert.Single(game.playerInfo);
    }
}
