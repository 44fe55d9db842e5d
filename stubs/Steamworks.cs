// Stand-in for Steam's lobby: its state is kept on Steam's side, where every copy of the struct sees it
using System.Collections.Generic;

namespace Steamworks.Data;

public struct Lobby
{
    static Dictionary<ulong, bool> joinable = new();
    public ulong Id;

    public Lobby(ulong _id)
    {
        Id = _id;
        joinable[_id] = true;
    }

    public bool Joinable => joinable[Id];

    public void SetJoinable(bool _joinable)
    {
        joinable[Id] = _joinable;
    }
}
