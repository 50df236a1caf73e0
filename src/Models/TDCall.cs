/*
 * Maps a TD call row raised from a table position: section letter and id, table number, direction,
 * round number and a timestamp. GetConstraints ties Section_Id, TableNumber and Direction together
 * by one foreign key to the same-named columns of the Bridgemate table. HashKey uses the letter
 * instead of Section_Id, so the key can be formed before the section's id is known. Both
 * constructors set nothing beyond what the base class does.
 */
using BellaLin.Bridgemate3.DapperGeneralSupport.Models;

using System.Collections.Generic;

using BM3Infrastructure.Enums;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class TDCall : Model, ITableDefinition
    {
        int _id, _section_id, _tableNumber, _roundNumber;
        string _sectionLetterId;
        B3I_Direction _direction;
        /// <summary>
        /// Stored as a 64-bit integer to match the BIGINT column in the schema comment.
        /// </summary>
        long _timestamp;
        public TDCall()
        {
        }

        public TDCall(IQueryBuilder queryBuilder) : base(queryBuilder)
        {

        }

        /// <summary>
        /// Keyed by section letter, table and direction, so each device at a table keeps its own call.
        /// </summary>
        public override object HashKey => (this.SectionLetterId, this.TableNumber, this.Direction);

        /// <summary>
        /// Bracketed form of the name; GetTableName returns it without brackets.
        /// </summary>
        public static string TableName { get { return "[TDCall]"; } }
        //Table: TDCall
        //(
        //  Id    INTEGER NOT NULL
        //    Constraint PRIMARY KEY AUTOINCREMENT,
        //  SectionLetterId    VARCHAR(8) NOT NULL,
        //  Section_Id    INTEGER NOT NULL,
        //  TableNumber    INTEGER NOT NULL,
        //  Direction    INTEGER NOT NULL,
        //  RoundNumber    INTEGER,
        //  Timestamp    BIGINT,
        //);
        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 0, IsPrimaryKey = true, IsAutoIncrement = true)]
        public int Id { get => _id; set => _id = value; }
        /// <summary>
        /// Shares FieldRank 0 with Id, so rank alone does not decide their order.
        /// </summary>
        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 0, NotNull = true)]
        public string SectionLetterId { get => _sectionLetterId; set => _sectionLetterId = value; }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 1, NotNull = true)]
        public int Section_Id { get => _section_id; set => _section_id = value; }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 2, NotNull = true)]
        public int TableNumber { get => _tableNumber; set => _tableNumber = value; }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 3, NotNull = true)]
        public B3I_Direction Direction { get => _direction; set => _direction = value; }

        /// <summary>
        /// RoundNumber and Timestamp are value fields, and the schema comment declares both columns
        /// without NOT NULL.
        /// </summary>
        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 11)]
        public int RoundNumber { get => _roundNumber; set => _roundNumber = value; }
        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 12)]
        public long Timestamp { get => _timestamp; set => _timestamp = value; }

        /// <summary>
        /// The three columns are matched by position to Section_Id, TableNumber and Direction in
        /// Bridgemate, so changing one list's order requires the same change in the other.
        /// </summary>
        public override List<ConstraintDefinition> GetConstraints()
        {
            var constraintDefinitions = new List<ConstraintDefinition>();
            constraintDefinitions.Add(new ConstraintDefinition("fk_tdcall", true, false, new() { "Section_Id", "TableNumber", "Direction" }, "Bridgemate", new() { "Section_Id", "TableNumber", "Direction" }, true, true));
            return constraintDefinitions;
        }
        public override string GetTableName() => "TDCall";
    }

}
