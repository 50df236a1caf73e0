namespace BellaLin.Bridgemate3.DapperGeneralSupport;
/// <summary>Movement update containing the section names and a start round
/// that are to be moved.</summary>
public sealed record LoggedMovementUpdate(string SectionLetters,
  int FromRound);
