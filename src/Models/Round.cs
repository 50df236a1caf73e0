/*
 * Round describes one table in one round of a section, keyed by section id, table and round, and
 * groups the movements played there with the boards assigned to it. It is filled from flat loaded
 * lists: SetMovements keeps the matching movements, SetBoards(List<Board>) turns the matching
 * board rows into one Board, and SetBoardResults keeps the results on those boards and hands each
 * one the full movement through SetDefender. Because SetBoardResults filters on Boards.BoardIds
 * and reads the full movement, it depends on SetBoards and SetMovements having run first.
 */
using BM3Infrastructure.Enums;
using BellaLin.Framework.Net5.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class Round : Model, ITableDefinition
    {

        /// <summary>
        /// Board numbers of zero or less are dropped before SetBoards, which would otherwise throw;
        /// a null list keeps the empty Board from the parameterless constructor.
        /// </summary>
        public Round(string sectionLetter, int tableNumber, int roundNumber, IEnumerable<int> boardNumbers) :
            this()
        {
            SectionLetterId = sectionLetter;
            TableNumber = tableNumber;
            RoundNumber = roundNumber;

            if (boardNumbers != null)
            {
                SetBoards(boardNumbers.Where(nr => nr > 0));
            }
        }

        public Round()
        {
            Movements = new MovementEntityList();
            Boards = new Board();
        }

        /// <summary>
        /// Movements and Boards stay null here until they are set, so IsEmpty and the board methods
        /// throw NullReferenceException before then.
        /// </summary>
        public Round(IQueryBuilder queryBuilder) : base(queryBuilder)
        {
        }

        public static List<string> AllDbProperties = new List<string>()
        {
             nameof(Section_Id),
             nameof(TableNumber),
             nameof(RoundNumber),
        };

        public static string TableName => "Round";

        private int _sectionId;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 1)]
        public int Section_Id
        {
            get => _sectionId;
            set => _sectionId = value;
        }


        private int _tableNumber;
        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 2)]
        public int TableNumber
        {
            get => _tableNumber;
            set => _tableNumber = value;
        }

        private int _roundNumber;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 3)]
        public int RoundNumber
        {
            get => _roundNumber;
            set => _roundNumber = value;
        }

        private string _sectionLetterId;

        public string SectionLetterId
        {
            get => _sectionLetterId;
            set => _sectionLetterId = value;
        }




        public MovementEntityList Movements { get; set; }

        public Board Boards { get; set; }

        public override object HashKey => (SectionLetterId, TableNumber, RoundNumber);

        /// <summary>
        /// True when there are no movements or when every movement is empty as Movement.IsEmpty
        /// defines it.
        /// </summary>
        public bool IsEmpty => !Movements.Any() || Movements.All(mov => mov.IsEmpty);

        public object PersistableObject => new
        {
            Section_Id,
            TableNumber,
            RoundNumber,
            CreateDate,
            ModifyDate
        };

        public static string AllValuesEnumerationString()
        {
            return AllDbProperties.ToEnumerationString(",");
        }

        public List<int> GetBoardIds()
        {
            return Boards.BoardIds;
        }

        /// <summary>
        /// Rejects any number below 1, then replaces Boards with a new Board built from the letter,
        /// table and round; that Board does not receive Section_Id.
        /// </summary>
        public void SetBoards(IEnumerable<int> boardNumbers)
        {
            if (boardNumbers.Any(bn => bn < 1))
            {
                throw new ArgumentOutOfRangeException(nameof(boardNumbers), "The boardnumbers must be larger than zero.");
            }

            Boards = new Board(SectionLetterId, TableNumber, RoundNumber, boardNumbers);
        }

        /// <summary>
        /// Returns null when no movement has that moment, and throws if two do.
        /// </summary>
        public Movement GetMovement(B3I_Moment moment = B3I_Moment.Full)
        {
            return Movements.SingleOrDefault(mov => mov.Moment == moment);
        }

        public override string ToString()
        {
            return $"Section '{SectionLetterId}', table {TableNumber}, round {RoundNumber}";
        }

        /// <summary>
        /// Filters without Moment, so every moment recorded for this table and round is kept.
        /// </summary>
        public void SetMovements(List<Movement> movements)
        {
            var mine = movements
                .Where(m => m.Section_Id == Section_Id && m.TableNumber == TableNumber && m.RoundNumber == RoundNumber)
                .ToList();

            Movements = new MovementEntityList(mine);
        }

        /// <summary>
        /// The List&lt;int&gt; passed here binds to the IEnumerable&lt;int&gt; overload, and
        /// Section_Id and the other identifiers are copied onto the new Board afterwards. Example:
        /// board rows 1, 2 and 3 for this table and round produce one Board for numbers 1 to 3.
        /// </summary>
        public void SetBoards(List<Board> boards)
        {
            var myBoardNumbers = boards
                .Where(b => b.Section_Id == Section_Id && b.TableNumber == TableNumber && b.RoundNumber == RoundNumber)
                .Select(b => b.BoardNumber)
                .ToList();
            SetBoards(myBoardNumbers);

            Boards.SectionLetterId = SectionLetterId;
            Boards.Section_Id = this.Section_Id;
            Boards.TableNumber = this.TableNumber;
            Boards.RoundNumber = this.RoundNumber;
        }

        /// <summary>
        /// Results for boards missing from Boards.BoardIds are dropped, and SetDefender receives
        /// null when no full movement exists.
        /// </summary>
        public void SetBoardResults(List<BoardResult> boardResults)
        {
            var mine = boardResults.Where(br =>
                br.Section_Id == Section_Id && br.TableNumber == TableNumber && br.RoundNumber == RoundNumber &&
                Boards.BoardIds.Any(bid => bid == br.BoardNumber)).ToList();
            foreach (var boardResult in mine)
            {
                boardResult.SectionLetterId = SectionLetterId;

                var mov = GetMovement(B3I_Moment.Full);

                boardResult.SetDefender(mov);

            }
            Boards.BoardResults = new BoardResultEntityList(mine);
        }

        public override List<ConstraintDefinition> GetConstraints()
        {
            var constraints = new List<ConstraintDefinition>();
            // The first definition makes the three key columns unique; the second pairs section id
            // and table with the same-named columns of the BridgeTable table.
            var constraint = new ConstraintDefinition("cUniqueRounds", false, true,
                new List<string>
                {
                    nameof(Section_Id),
                    nameof(TableNumber),
                    nameof(RoundNumber)
                }
            );
            constraints.Add(constraint);
            constraint = new ConstraintDefinition("bridgetable", true, false,
                new List<string>
                {
                    nameof(Section_Id),
                    nameof(TableNumber)
                },
                "BridgeTable",
                new List<string>
                {
                    nameof(Section_Id),
                    nameof(TableNumber)
                }, true, true
            );
            constraints.Add(constraint);
            return constraints;
        }

        public override string GetTableName()
        {
            return "Round";
        }
    }
}
