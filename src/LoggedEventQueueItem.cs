using BellaLin.Bridgemate3.Infrastructure.Models;
using BellaLin.Bridgemate3.Infrastructure.Models.EventQueue;

namespace BellaLin.Bridgemate3.DapperGeneralSupport;

/// <summary>
/// Holds an event queue item together with logging information (a time stamp and player correction scope).
/// </summary>
/// <param name="Item"> The event queue item. </param>
/// <param name="TimeStamp"> Time stamp attached to the item. </param>
/// <param name="Scope"> Player correction scope. </param>
/// <param name="MovementUpdate"> Optional movement update. </param>
public sealed record LoggedEventQueueItem(EventQueueItem Item, DateTime TimeStamp,
  PlayerCorrectionScope Scope, LoggedMovementUpdate? MovementUpdate = null, bool IsRemoval = false);
