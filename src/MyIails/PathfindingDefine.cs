/*
 * Shared delegates and enums for the pathfinding layer. The delegates are callbacks for nodes,
 * graphs, paths, scans and scan progress. The enums set debug display, graph update threading, the
 * heuristic, path completion and processing state, logging and thread count.
 */
using System;

namespace MyIails
{
    public delegate void NodeDelegate(Pathfinding.GraphNode node);
    public delegate void OnGraphDelegate(Pathfinding.NavGraph graph);
    public delegate void OnPathDelegate(Pathfinding.Path p);
    public delegate void OnScanDelegate(AstarPath script);
    public delegate void OnScanStatus(Pathfinding.Progress progress);
    public delegate void OnVoidDelegate();

    public enum GraphDebugMode
    {
        Areas = 0,
        G = 1,
        H = 2,
        F = 3,
        Penalty = 4,
        Connections = 5,
        Tags = 6,
    }

    public enum GraphUpdateThreading
    {
        UnityThread = 0,
        SeparateThread = 1,
        SeparateAndUnityInit = 2,
    }

    /// <summary>
    /// None is 3, not 0, so a default-initialized Heuristic reads as Manhattan.
    /// </summary>
    public enum Heuristic
    {
        Manhattan = 0,
        DiagonalManhattan = 1,
        Euclidean = 2,
        None = 3,
    }

    /// <summary>
    /// NotCalculated is 0, so a default-initialized value reads as not yet calculated.
    /// </summary>
    public enum PathCompleteState
    {
        NotCalculated = 0,
        Error = 1,
        Complete = 2,
        Partial = 3,
    }

    public enum PathLog
    {
        None = 0,
        Normal = 1,
        Heavy = 2,
        InGame = 3,
        OnlyErrors = 4,
    }

    /// <summary>
    /// Created is 0 and the later states rise to Returned at 4, so a default value is Created.
    /// </summary>
    public enum PathState
    {
        Created = 0,
        PathQueue = 1,
        Processing = 2,
        ReturnQueue = 3,
        Returned = 4,
    }

    /// <summary>
    /// The two negative members are automatic choices, separate from the explicit counts 0 to 8.
    /// </summary>
    public enum ThreadCount
    {
        AutomaticLowLoad = -1,
        AutomaticHighLoad = -2,
        None = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8,
    }
}
