namespace BellaLin.Bridgemate3.Infrastructure.Interfaces
{
    /// <summary>
    /// What a table is asked to reload; BridgeTable.ToTableUpdateFromdRound maps each to a round.
    /// </summary>
    public enum UpdateRequest
    {
        NoUpdate,
        NextSegment,
        MovementList,
        MovementPairs,
        CompleteScoringAndMovementTables,
        AllDataExceptPlayers
    }
}
