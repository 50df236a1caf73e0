/*
 * Models one scored result for a board at a table and round from one scoring side, mapped to table
 * "BoardResult" with a database-assigned Id and a link to the matching Board row. Static helpers
 * build a SQL condition over declarer direction and scoring side, and create a North-South result
 * together with its East-West counterpart. GetInvertedClone turns one side's result into the
 * other's, and SetDefender fills Defender from a Movement. PersistableObject and
 * AllValuesEnumerationString supply the written values and column names from two separately
 * maintained lists.
 */
using System.Collections.Generic;
using BM3Infrastructure.Enums;
using BellaLin.Bridge.Net5.Domain;
using BellaLin.Framework.Net5.Extensions;
using Dapper;
using System;
using System.Collections;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class BoardResult : Model,ITableDefinition
    {
        public const int IsCompleted = 1;
        public const int Incomplete = 0;

        private int _id;
        private int _section_id;
        private int _tableNumber;
        private int _roundNumber;
        private int _boardNumber;
        private B3I_ScoringSide _scoringSide;
        private int _pairPlayer;
        private bool _pairSwitch;
        private B3I_Direction _declarerDirection;
        private B3I_Denomination _denomination;
        private B3I_Stake _stake;
        private B3I_Suit _leadCardSuit;
        private B3I_CardRank _leadCardCard;
        private sbyte _completed;
        private bool _isDeleted;
        private string _guid;
        private B3I_Source _source;
        private string _sectionLetterId;
        private int _defender;
        private int _suspiciousContract;

        public const int NoSuspicion = 0;
       public const int Suspicion = 1;

        /// <summary>
        /// The contract was 'all VOID' but has been marked as not suspicious
        /// </summary>
        public const int SuspicionAllayed = 2;
        public static string TableName => "BoardResult";
        public static string SqlAlias = "BoardResult";
        /// <summary>
        /// Source for AllValuesEnumerationString, kept apart from PersistableObject, whose members
        /// differ: this list has the date text properties and lacks Guid, Source and
        /// SuspiciousContract. A column change must therefore be made in each place that needs it.
        /// </summary>
        private static List<string> AllDbProperties =
            new()
            {
                "Section_Id",
                "TableNumber",
                "RoundNumber",
                "BoardNumber",
                "ScoringSide",
                "PairPlayer",
                "PairSwitch",
                "DeclarerDirection",
                "Denomination",
                "Level",
                "Stake",
                "Tricks",
                "ScorePoint",
                "LeadCardSuit",
                "LeadCardCard",
                "Completed",
                "IsDeleted",
                "Date_Created_Text",
                "Date_Modified_Text"
            };

        /// <summary>
        /// Builds a condition matching rows whose declarer direction belongs to their scoring side:
        /// North or South with NorthSouth, and East or West with EastWest. It also matches
        /// direction 0 with NorthSouth and direction 0 with All. Each term is the template with {0}
        /// and {1} filled by string.Format with enum values cast to int, so the SQL text holds
        /// numeric literals rather than parameters. The first term becomes "( DeclarerDirection = n
        /// AND ScoringSide = s )", with n and s the integer values of North and NorthSouth, and the
        /// six terms are joined with " Or ".
        /// </summary>
        public static string OneDirectionClause()
        {
            string columnNameQuoted = "DeclarerDirection";

            // These are composite-format placeholders filled by string.Format below, not SQL
            // parameters, so any literal brace added to the template would have to be doubled.
            const string directionParameterName = "{0}";
            const string scoringSideParameterName = "{1}";

            string oneDirectionClause = $"( {columnNameQuoted} = {directionParameterName} AND ScoringSide = {scoringSideParameterName} )";

            string contractClauseInPairPosition =
                string.Format(provider: null,
                                      oneDirectionClause,
                                      (int)B3I_Direction.North,
                                      (int)B3I_ScoringSide.NorthSouth)
                + " Or "
                + string.Format(provider: null,
                                      oneDirectionClause,
                                      (int)B3I_Direction.South,
                                      (int)B3I_ScoringSide.NorthSouth)
                + " Or "
                + string.Format(provider: null,
                                      oneDirectionClause,
                                      (int)B3I_Direction.East,
                                      (int)B3I_ScoringSide.EastWest)
                + " Or "
                + string.Format(provider: null,
                                      oneDirectionClause,
                                      (int)B3I_Direction.West,
                                      (int)B3I_ScoringSide.EastWest)
                + " Or "
                + string.Format(provider: null,
                                oneDirectionClause,
                                0,
                                (int)B3I_ScoringSide.NorthSouth)
                + " Or "
                + string.Format(provider: null,
                                      oneDirectionClause,
                                      0,
                                      (int)B3I_ScoringSide.All);//empty results
            
            return contractClauseInPairPosition;
        }

        /// <summary>
        /// Returns a North-South result and its East-West counterpart for one board; the clone
        /// copies TickId, so both entries share one tick value.
        /// </summary>
        public static BoardResultEntityList CreatePassedResults(string sectionLetters, int tableNumber, int roundNumber, int boardNumber)
        {
            // Level gets an explicit numeric enum value, and because OpponentArtificialResult is
            // null GetInvertedClone leaves it unchanged, so both sides carry the same Level.
            BoardResult contractNS = new BoardResult(DateTime.Now.Ticks, sectionLetters, tableNumber, roundNumber, boardNumber, scoringSide: B3I_ScoringSide.NorthSouth)
            {
                Level = (B3I_ContractLevel)90
            };

            BoardResult contractEW = contractNS.GetInvertedClone();

            return new BoardResultEntityList(new []{contractNS, contractEW});
        }

        /// <summary>
        /// Same pair as CreatePassedResults, but with Level left at its default value.
        /// </summary>
        public static BoardResultEntityList CreateNorPlayedResults(string sectionLetters, int tableNumber,
            int roundNumber, int boardNumber)
        {
            BoardResult contractNS = new (DateTime.Now.Ticks, sectionLetters, tableNumber, roundNumber, boardNumber, scoringSide: B3I_ScoringSide.NorthSouth);

            BoardResult contractEW = contractNS.GetInvertedClone();

            return new BoardResultEntityList(new[] { contractNS, contractEW });
        }

        #region constructors

        public BoardResult(long tickId, string sectionLetters, int tableNumber, int roundNumber, int boardNumber,
            B3I_ScoringSide scoringSide) : this()
        {
            TickId = tickId;
            SectionLetterId = sectionLetters;
            TableNumber = tableNumber;
            RoundNumber = roundNumber;
            BoardNumber = boardNumber;
            ScoringSide = scoringSide;
        }

        public BoardResult()
        {
        }

        public BoardResult(IQueryBuilder queryBuilder) : base(queryBuilder)
        {

        }

        #endregion constructors

        /// <summary>
        /// Set only by the tick-taking constructor, so other constructors leave it 0. It is not
        /// part of PersistableObject, so it lives only in memory.
        /// </summary>
        public long TickId { get; }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField,FieldRank = 0,IsPrimaryKey = true,IsAutoIncrement = true)]
        public int Id
        {
            get => _id;
            set => _id = value;
        } 

        #region primary and alternate key fields

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField,FieldRank = 1)]
        public int Section_Id
        {
            get => _section_id;
            set => _section_id = value;
        } 

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField,FieldRank = 2)]
        public int TableNumber
        {
            get => _tableNumber;
            set => _tableNumber = value;
        } 

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField,FieldRank = 3)]
        public int RoundNumber
        {
            get => _roundNumber;
            set => _roundNumber = value;
        } 

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField,FieldRank = 4)]
        public int BoardNumber
        {
            get => _boardNumber;
            set => _boardNumber = value;
        }

        /// <summary>
        /// ScoringSide sits among the key fields and is part of HashKey, which is what keeps the
        /// North-South and East-West results of one board apart.
        /// </summary>
        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField,FieldRank = 11)]
        public B3I_ScoringSide ScoringSide
        {
          get => _scoringSide; 
          set => _scoringSide = value;
        }
        #endregion primary and alternate key fields

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField,FieldRank = 12)]
        public int PairPlayer
        {
            get => _pairPlayer;
            set => _pairPlayer = value;
        } 

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField,FieldRank = 13)]
        public bool PairSwitch
        {
            get => _pairSwitch;
            set => _pairSwitch = value;
        } 

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField,FieldRank = 14)]
        public B3I_Direction DeclarerDirection
        {
            get => _declarerDirection;
            set => _declarerDirection = value;
        } 

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField,FieldRank = 15)]
        public B3I_Denomination Denomination
        {
            get => _denomination;
            set => _denomination = value;
        } 

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField,FieldRank = 16)]
        public B3I_ContractLevel Level { get; set; }

        /// <summary>
        /// Not mapped to a column. GetInvertedClone swaps it with Level, so it holds the Level the
        /// opposite side's result should receive.
        /// </summary>
        public B3I_ContractLevel? OpponentArtificialResult { get; set; }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField,FieldRank = 17)]
        public B3I_Stake Stake
        {
            get => _stake;
            set => _stake = value;
        } 

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField,FieldRank = 18)]
        public int Tricks { get; set; }
        
        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField,FieldRank = 20)]
        public B3I_Suit LeadCardSuit
        {
            get => _leadCardSuit;
            set => _leadCardSuit = value;
        }
        
        /// <summary>
        /// FieldRank 19 places ScorePoint between Tricks (18) and LeadCardSuit (20), although it is
        /// declared after LeadCardSuit.
        /// </summary>
        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField,FieldRank = 19)]
        public int ScorePoint { get; set; }
        
        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField,FieldRank = 21)]
        public B3I_CardRank LeadCardCard
        {
            get => _leadCardCard;
            set => _leadCardCard = value;
        }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 22)]
        public sbyte Completed
        {
            get => _completed;
            set => _completed = value;
        }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 23)]
        public bool IsDeleted
        {
            get => _isDeleted;
            set => _isDeleted = value;
        }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 24)]
        public string Guid
        {
            get => _guid;
            set => _guid = value;
        }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 25)]
        public B3I_Source Source
        {
            get => _source;
            set => _source = value;
        }

        public string SectionLetterId
        {
            get => _sectionLetterId;
            set => _sectionLetterId = value;
        }

        public int Defender
        {
            get => _defender;
            set => _defender = value;
        }

        /// <summary>
        /// Both dates use the same fixed format.
        /// </summary>
        public string Date_Created_Text => CreateDate.ToString("yyyy-MM-dd HH:mm:ss");
        public string Date_Modified_Text => ModifyDate.ToString("yyyy-MM-dd HH:mm:ss");

        public int SuspiciousContract
        {
            get => _suspiciousContract;
            set => _suspiciousContract = value;
        }

        /// <summary>
        /// Parameter object of the values that are written to the database. It leaves out the Id
        /// because that column auto-increments.
        /// </summary>
        public object PersistableObject => new {
            Section_Id, TableNumber, RoundNumber, BoardNumber, ScoringSide, PairPlayer, PairSwitch,
            DeclarerDirection, Denomination, Level, Stake, Tricks, ScorePoint, LeadCardSuit, LeadCardCard, Completed,
            IsDeleted, Guid, Source, SuspiciousContract,
            CreateDate, ModifyDate};

        /// <summary>
        /// Separate from SuspiciousContract and absent from PersistableObject, so it is not written
        /// with the row.
        /// </summary>
        public bool HasSuspiciousContact { get; set; } = false;

        /// <summary>
        /// MemberwiseClone is shallow: reference-type members are shared with the original, not
        /// copied.
        /// </summary>
        public BoardResult Clone() => (BoardResult)MemberwiseClone();

        /// <summary>
        /// Returns a shallow copy with ScoringSide flipped: NorthSouth becomes EastWest, and any
        /// other side, including All, becomes NorthSouth. When OpponentArtificialResult is set, it
        /// trades places with Level, so Level A with opponent B yields a clone with Level B and
        /// opponent A. For a NorthSouth or EastWest result, inverting twice restores the original
        /// side and levels.
        /// </summary>
        public BoardResult GetInvertedClone()
        {
            var inverted = (BoardResult)MemberwiseClone();

            //change scoring side
            if (inverted.ScoringSide == B3I_ScoringSide.NorthSouth)
            {
                inverted.ScoringSide = B3I_ScoringSide.EastWest;
            }
            else
            {
                inverted.ScoringSide = B3I_ScoringSide.NorthSouth;

            }

            if (OpponentArtificialResult.HasValue)
            {
                inverted.Level = OpponentArtificialResult.Value;
                // Reads this.Level, the original value, because inverted.Level was already
                // overwritten on the line above.
                inverted.OpponentArtificialResult = Level;
            }


            return inverted;
        }

        public static string AllValuesEnumerationString() => AllDbProperties.ToEnumerationString(",", "@", "");

        /// <summary>
        /// Includes ScoringSide so the two sides of one board hash apart, and uses the section
        /// letter rather than Section_Id.
        /// </summary>
        public override object HashKey => (SectionLetterId, TableNumber, RoundNumber, BoardNumber, ScoringSide);

        /// <summary>
        /// A null movement leaves Defender unchanged. For a North or South declarer, Defender is
        /// East when East is positive, otherwise PairEastWest; East and West declarers get North
        /// when positive, otherwise PairNorthSouth. For any other direction, Defender is whichever
        /// pair PairPlayer is not: with PairPlayer 5, PairNorthSouth 5 and PairEastWest 8 it
        /// becomes 8, and a PairPlayer matching neither pair gives PairNorthSouth.
        /// </summary>
        public void SetDefender(Movement? movement)
        {
            B3I_Direction declarerDirection = DeclarerDirection;
            if (movement == null)
            {
                return;
            }

            if (declarerDirection is B3I_Direction.North or B3I_Direction.South)
            {
                if (movement.East is > 0)
                {
                    Defender = movement.East.Value;
                    return;
                }

                Defender = movement.PairEastWest;
                return;
            }

            if (declarerDirection is B3I_Direction.East or B3I_Direction.West)
            {
                if (movement.North is > 0)
                {
                    Defender = movement.North.Value;
                    return;
                }

                Defender = movement.PairNorthSouth;
                return;
            }

            //DIRECTION NULL
            Defender = PairPlayer == movement.PairNorthSouth ? movement.PairEastWest : movement.PairNorthSouth;
        }

        public override string ToString() =>
            $"Section \'{SectionLetterId}\', table {TableNumber}, round {RoundNumber}, board {BoardNumber}, scoring side {ScoringSide}";

        /// <summary>
        /// Passes this result's table, round, board, declarer, lead card and deletion flag, while
        /// the contract, section letters and pair numbers come from the caller. The scoring side
        /// argument is always B3I_ScoringSide.All rather than this result's own ScoringSide.
        /// </summary>
        public string LogFileText(string sectionLetters, BridgeContract contract, int? pairNS = null, int? pairEW = null)
        {
            return Bridgemate3Support.BoardResultLogFileText(sectionLetters, contract,
                TableNumber, RoundNumber, BoardNumber,
                DeclarerDirection, LeadCardCard, LeadCardSuit,
                IsDeleted, pairNS: pairNS, pairEW: pairEW, scoringSide:B3I_ScoringSide.All);
        }

        /// <summary>
        /// A single definition tying Section_Id, TableNumber, RoundNumber and BoardNumber to the
        /// same-named columns of table Board.
        /// </summary>
        public override List<ConstraintDefinition> GetConstraints() =>
            new()
            {
                new ConstraintDefinition("fkBoardResult",true,false,
                    columnNames:new List<string>(){"Section_Id","TableNumber","RoundNumber","BoardNumber"},
                    tableName:"Board",
                    primaryKeyColumnNames:new List<string>(){"Section_Id","TableNumber","RoundNumber","BoardNumber"}, true, true)
            };

        public override string GetTableName() => "BoardResult";
    }

    /// <summary>
    /// Typed ModelList of BoardResult, used by Board's per-board grouping and by the paired-result
    /// factory methods.
    /// </summary>
    public class BoardResultEntityList : ModelList<BoardResult>
    {
        public BoardResultEntityList()
        {
        }

        public BoardResultEntityList(IEnumerable<BoardResult> results) : base(results)
        {
        }
    }
}
