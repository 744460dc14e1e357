// Stand-in for the game's server: warriors requests.
using System;
using System.Collections.Generic;
using MyIails;

/// <summary>
/// The role's warriors (the main one at index 0 is the role itself, its level the role's level).
/// </summary>
public sealed partial class GameServer
{
    bool HandleWarriors(Session s, byte m, byte sub, ref ByteArray buf)
    {
        return false;
    }
}
