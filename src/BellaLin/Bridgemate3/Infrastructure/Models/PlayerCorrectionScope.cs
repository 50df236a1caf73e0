namespace BellaLin.Bridgemate3.Infrastructure.Models
{
    /// <summary>
    /// The rounds a player correction applies to.
    /// </summary>
    public enum PlayerCorrectionScope
    {
        Unknown,
        CurrentRound,
        SubsequentRounds,
        AllRounds
    }
}
