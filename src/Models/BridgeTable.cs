/*
 * Models one bridge table as a database row keyed by section id and table number, and holds in
 * memory the rounds and Bridgemate devices that belong to it. Lists loaded elsewhere go through
 * SetRounds and SetBridgemates, which keep only entries matching this table's Section_Id and
 * TableNumber, so Section_Id must be set before either call. UpdateAction and the request flags
 * feed HasClientUpdate and HasSpecialUpdate, while PersistableObject and AllDbProperties name the
 * columns written for the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BM3Infrastructure.Enums;
using BellaLin.Bridgemate3.Infrastructure.Interfaces;
using BellaLin.Framework.Net5.Extensions;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
   public class BridgeTable : Model, ITableDefinition
   {
      private int _section_Id;
      private int _tableNumber;
      private TableUpdateAction _updateAction;
      private string _sectionLetterId;
      private int _deleteMovementFromRound;

      public static string TableName => "[BridgeTable]";

      /// <summary>
      /// Maps an update request to a fixed round number. NoUpdate and NextSegment give -1, the
      /// other four requests give 999 down to 996 (MovementPairs gives 998), and any value outside
      /// these cases throws ArgumentOutOfRangeException.
      /// </summary>
      public static int ToTableUpdateFromdRound(UpdateRequest updateRequest)
      {
         switch (updateRequest)
         {
            case UpdateRequest.NoUpdate:
            case UpdateRequest.NextSegment:
               return -1;
            case UpdateRequest.MovementList:
               return 999;
            case UpdateRequest.MovementPairs:
               return 998;
            case UpdateRequest.CompleteScoringAndMovementTables:
               return 997;
            case UpdateRequest.AllDataExceptPlayers:
               return 996;
            default:
               throw new ArgumentOutOfRangeException(nameof(updateRequest));
         }
      }

      /// <summary>
      /// Sets only the section letter and table number. Section_Id stays 0, so SetRounds and
      /// SetBridgemates keep nothing until it is assigned.
      /// </summary>
      public BridgeTable(string sectionLetters, int tableNumber)
         : this()
      {
         SectionLetterId = sectionLetters;
         TableNumber = tableNumber;
      }

      /// <summary>
      /// Creates empty Rounds and Bridgemates lists, also for the letter-and-number constructor, so
      /// AddBridgemate and GetMovements work at once; the query-builder constructor does not create
      /// them itself.
      /// </summary>
      public BridgeTable()
      {
         Rounds = new RoundEntityList();
         Bridgemates = new BridgemateEntityList();
      }

      public BridgeTable(IQueryBuilder queryBuilder)
         : base(queryBuilder)
      {
      }

      [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 1, NotNull = true)]
      public int Section_Id { get => _section_Id; set => _section_Id = value; }

      [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 2, NotNull = true)]
      public int TableNumber { get => _tableNumber; set => _tableNumber = value; }

      [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 11, NotNull = true)]
      public TableUpdateAction UpdateAction { get => _updateAction; set => _updateAction = value; }

      public string SectionLetterId { get => _sectionLetterId; set => _sectionLetterId = value; }

      /// <summary>
      /// Reads true for any UpdateAction other than NoUpdates. Assigning true changes nothing; only
      /// assigning false resets UpdateAction to NoUpdates.
      /// </summary>
      public override bool HasClientUpdate
      {
         get { return UpdateAction != TableUpdateAction.NoUpdates; }

         set
         {
            if (!value)
               UpdateAction = TableUpdateAction.NoUpdates;
         }
      }

      public int DeleteMovementFromRound { get => _deleteMovementFromRound; set => _deleteMovementFromRound = value; }

      public bool DeletionRequested { get; set; }
      public bool SettingsUpdateRequested { get; set; }

      /// <summary>
      /// Any nonzero value, negative included, counts as a request.
      /// </summary>
      public bool MovementDeletionRequested => DeleteMovementFromRound != 0;

      public bool HasSpecialUpdate => DeletionRequested || SettingsUpdateRequested || MovementDeletionRequested;
      public bool KeepBridgematesAlive { get; set; }

      public RoundEntityList Rounds { get; set; }
      public BridgemateEntityList Bridgemates { get; set; }

      /// <summary>
      /// Uses the section letter rather than Section_Id, so two tables with the same letter and
      /// number share a key even if their Section_Id differs.
      /// </summary>
      public override object HashKey => (SectionLetterId, TableNumber);

      /// <summary>
      /// Holds the three mapped columns plus CreateDate and ModifyDate, and leaves out the letter,
      /// the flags and both lists.
      /// </summary>
      public object PersistableObject => new
      {
         Section_Id,
         TableNumber,
         UpdateAction,
         CreateDate,
         ModifyDate
      };

      public static List<string> AllDbProperties = new List<string> {
         nameof(Section_Id),
         nameof(TableNumber),
         nameof(UpdateAction),
      };

      public static string AllValuesEnumerationString() => AllDbProperties.ToEnumerationString();

      /// <summary>
      /// Flattens the movements of every round, in list order, into a new list; with no rounds the
      /// list is empty.
      /// </summary>
      public MovementEntityList GetMovements()
      {
         return new MovementEntityList(Rounds.SelectMany(round => round.Movements));
      }

      public void SetMovements(RoundEntityList rounds)
      {
         Rounds = rounds;
      }

      /// <summary>
      /// Appends a Bridgemate for this table and direction (NS unless given) with settings built
      /// from the same letter, number and direction. It does not check for an existing one, and two
      /// for one direction would make GetBridgemate throw.
      /// </summary>
      public void AddBridgemate(Dictionary<string, string> settings, B3I_Direction direction = B3I_Direction.NS)
      {
         var bm = new Bridgemate
         {
            SectionLetterId = SectionLetterId,
            TableNumber = TableNumber,
            Direction = direction,
         };
         var bmSettings = new BridgemateSetting(SectionLetterId, TableNumber, direction, settings);
         bm.Settings = bmSettings;
         Bridgemates.Add(bm);
      }

      /// <summary>
      /// Returns null when no round has the number and throws when more than one does.
      /// </summary>
      public Round GetRound(int roundNumber)
         => Rounds.SingleOrDefault(round => round.RoundNumber == roundNumber);

      public Bridgemate GetBridgemate(B3I_Direction direction = B3I_Direction.NS)
         => Bridgemates.SingleOrDefault(bm => bm.Direction == direction);

      public override string ToString() => $"Section '{SectionLetterId}', table {TableNumber}";

      /// <summary>
      /// Replaces the whole list, dropping any rounds held before.
      /// </summary>
      public void SetRounds(List<Round> rounds)
      {
         Rounds = new RoundEntityList(rounds.Where(r => r.Section_Id == Section_Id && r.TableNumber == TableNumber).ToList());
      }

      public void SetBridgemates(List<Bridgemate> bridgemates)
      {
         Bridgemates = new BridgemateEntityList(bridgemates.Where(b => b.Section_Id == Section_Id && b.TableNumber == TableNumber).ToList());
      }

      public override List<ConstraintDefinition> GetConstraints()
      {
         List<ConstraintDefinition> constraints = new List<ConstraintDefinition>();
         // The first definition covers the Section_Id and TableNumber pair, and the second pairs
         // Section_Id with the Id column of Section.
         ConstraintDefinition constraintDefinition = new ConstraintDefinition("unq_table", false, true, new List<string>() { nameof(Section_Id), nameof(TableNumber) },
            null, new List<string>(), false, false);
         constraints.Add(constraintDefinition);
         constraintDefinition = new ConstraintDefinition("bridgetable2", true, false, new List<string>() { nameof(Section_Id) }, "Section",
            new List<string>() { nameof(Section.Id) }, true, true);
         constraints.Add(constraintDefinition);
         return constraints;
      }

      public override string GetTableName()
      {
         return "BridgeTable";
      }
   }

   public class BridgeTableEntityList : ModelList<BridgeTable>
   {
      public BridgeTableEntityList()
      {
      }

      public BridgeTableEntityList(IEnumerable<BridgeTable> tables) : base(tables)
      {
      }

      /// <summary>
      /// Matches on TableNumber alone. If the list holds two tables with that number, for example
      /// from different sections, SingleOrDefault throws.
      /// </summary>
      public BridgeTable GetTable(int tableNumber)
      {
         return this.SingleOrDefault(tbl => tbl.TableNumber == tableNumber);
      }
   }
}
