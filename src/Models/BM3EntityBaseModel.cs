/*
 * Holds the in-memory entity graph as three lists (events, scoring groups and players) and offers
 * query helpers that flatten it. Most helpers walk down from Events through sections, tables,
 * rounds, movements and participations with chained SelectMany calls, stopping at the level they
 * return, then apply an optional predicate. Hand records come from ScoringGroups instead. The
 * helpers build deferred LINQ queries, so the lists are read when the caller enumerates the
 * result, not when the method is called.
 */
namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
  public class BM3EntityBaseModel
  {
    /// <summary>Constructor.</summary>
    public BM3EntityBaseModel()
    {
      // All three lists start empty so the query helpers can run on a fresh instance; a null
      // assigned later through a setter would make those helpers throw.
      Events = new();
      ScoringGroups = new();
      Players = new();
    }

    /// <summary>Event entities.</summary>
    public EventEntityList Events { get; set; }

    /// <summary>ScoringGroup entities.</summary>
    public ScoringGroupEntityList ScoringGroups { get; set; }

    /// <summary>Player entities.</summary>
    public PlayerEntityList Players { get; set; }

    /// <summary>Retrieves the handrecords of the scoring group(s).</summary>
    /// <param name="scoringGroupId"> The scoring group  record id; null
    /// for all groups. </param>
    /// <returns> The hand records; empty if none was found. </returns>
    public HandRecordEntityList GetHandrecords(
      int? scoringGroupId = null)
    {
      IEnumerable<HandRecord> handrecords;

      // A value keeps only groups whose Id equals it: no match gives an empty sequence, and
      // several groups sharing the Id contribute all their hand records in list order.
      if (scoringGroupId is not null)
      {
        handrecords = ScoringGroups
          .Where(scoringGroup => scoringGroup.Id == scoringGroupId.Value)
          .SelectMany(
            scoringGroup => scoringGroup.HandRecords,
            (scoringGroup, handrecord) => handrecord);
      }
      else
      {
        // Null means every group, so the hand records of all groups are concatenated in the order
        // of ScoringGroups.
        handrecords = ScoringGroups
          .SelectMany(
            scoringGroup => scoringGroup.HandRecords,
            (scoringGroup, handrecord) => handrecord);
      }

      return new HandRecordEntityList(handrecords);
    }


    /// <summary>
    /// Yields each section of each event, in event order and then section order; a null filter
    /// returns them all.
    /// </summary>
    public IEnumerable<Section> GetSections(
      Func<Section, bool>? filter = null)
    {
      var sections = Events
        .SelectMany(
          ev => ev.Sections,
          (ev, section) => section);

      // The filter is not called here; it runs once per section when the caller enumerates.
      return (filter is null)
        ? sections
        : sections.Where(section => filter(section));
    }

    public IEnumerable<BridgeTable> GetTables(
      Func<BridgeTable, bool>? filter = null)
    {
      // The anonymous pairs carry the parent objects along, but only the tables reach the result.
      var tables = Events
        .SelectMany(ev => ev.Sections, (ev, section) => new { ev, section })
        .SelectMany(b => b.section.Tables, (b, table)
        => table);

      return (filter is null) ? tables : tables.Where(tbl => filter(tbl));
    }

    public IEnumerable<Board> GetBoards(
      Func<Board, bool>? filter = null)
    {
      // Each round contributes its single Boards value, so this yields one Board per round per
      // table; for example, two tables with three rounds each give six items.
      var boards = Events
              .SelectMany(ev => ev.Sections, (ev, section)
                  => new { ev, section })
              .SelectMany(b => b.section.Tables, (b, table)
                  => new { b, table })
              .SelectMany(b => b.table.Rounds, (b, round) => round.Boards);

      return (filter is null) ? boards : boards.Where(board => filter(board));
    }

    public IEnumerable<BoardResult> GetBoardResults(
      Func<BoardResult, bool>? filter = null)
    {
      // Results are read from the BoardResults of each round's Boards and flattened across events,
      // sections, tables and rounds; a round with no results adds nothing.
      var result = Events
              .SelectMany(ev => ev.Sections, (ev, section) => new
              { ev, section })
              .SelectMany(b => b.section.Tables, (b, table)
                  => new { b.ev, b.section, table })
              .SelectMany(b => b.table.Rounds, (b, round)
                  => new { b.ev, b.section, b.table, round })
              .SelectMany(b => b.round.Boards.BoardResults, (b, result) => result);

      return (filter is null) ? result : result.Where(result => filter(result));
    }


    /// <summary>Collects the bridgemates.</summary>
    /// <returns> The bridgemates. </returns>
    /// <param name="filter"></param>
    public IEnumerable<Bridgemate> GetBridgemates(
      Func<Bridgemate, bool>? filter = null)
    {
      // Bridgemates hang off tables, not rounds, so the walk stops one level above the round.
      var bridgemates = Events
              .SelectMany(ev => ev.Sections, (ev, section)
                  => new { ev, section })
              .SelectMany(b => b.section.Tables, (b, table)
                  => new { b.ev, b.section, table })
              .SelectMany(b => b.table.Bridgemates, (b, bm) => bm);

      return (filter is null)
        ? bridgemates
        : bridgemates.Where(bridgemate => filter(bridgemate));
    }

    /// <summary>Retrieves matching rounds information as an enumeration of
    /// <see cref="Round"/>.</summary>
    /// <param name="filter"></param>
    /// <returns> An enumeration of rounds. </returns>
    public IEnumerable<Round> GetRounds(
      Func<Round, bool>? filter = null)
    {
      // Each table's own Round objects are returned, so a round played at several tables appears
      // once for each table.
      var rounds = Events
        .SelectMany(ev => ev.Sections, (ev, section) => new { ev, section })
        .SelectMany(b => b.section.Tables, (b, table) => new { b.ev, b.section, table })
        .SelectMany(b => b.table.Rounds, (b, rnd) => rnd);

      return (filter is null)
        ? rounds
        : rounds.Where(round => filter(round));
    }

    /// <summary>Retrieves matching movements information as an enumeration
    /// of <see cref="Movement"/>.</summary>
    /// <param name="filter"></param>
    /// <returns> An enumeration of movements. </returns>
    public IEnumerable<Movement> GetMovements(
      Func<Movement, bool>? filter = null)
    {
      // Movements sit below rounds, so every table's rounds are visited and their Movements lists
      // concatenated.
      var movements = Events
        .SelectMany(ev => ev.Sections, (ev, section) => new { ev, section })
        .SelectMany(b => b.section.Tables, (b, table) => new { b.ev, b.section, table })
        .SelectMany(b => b.table.Rounds, (b, round) => new { b.ev, b.section, b.table, round })
        .SelectMany(b => b.round.Movements, (b, mov) => mov);

      return (filter is null) ? movements : movements.Where(movement => filter(movement));
    }



    /// <summary>Retrieves matching participations information as an enumeration
    /// of <see cref="Participation"/>.</summary>
    /// <param name="filter"></param>
    /// <returns> An enumeration of participations. </returns>
    public IEnumerable<Participation> GetParticipations(
      Func<Participation, bool>? filter = null)
    {
      // Five levels are flattened; for example, one event with one section, two tables, two rounds
      // per table, one movement per round and four participations per movement yields 16 items.
      var play = Events
        .SelectMany(ev => ev.Sections, (ev, section) => new { ev, section })
        .SelectMany(b => b.section.Tables, (b, table) => new { b.ev, b.section, table })
        .SelectMany(b => b.table.Rounds, (b, round) => new { b.ev, b.section, b.table, round })
        .SelectMany(b => b.round.Movements, (b, mov) => new { b.ev, b.section, b.table, b.round, mov })
        .SelectMany(b => b.mov.Participations, (b, part) => part);

      return (filter is null)
        ? play
        : play.Where(participation => filter(participation));
    }
  }
}
