/*
 * Maps a scoring group row (id, scoring method, create and modify dates) and holds the sections
 * and hand records that belong to it. SetHandrecords and SetSections filter a full list down to
 * the items whose ScoringGroup_Id equals this Id, so Id must be set before either is called.
 * PersistableObject supplies the column values as an anonymous object. GetConstraints returns an
 * empty list because this table declares no foreign keys.
 */
using BellaLin.Bridgemate3.DapperGeneralSupport.Models;

using System.Collections.Generic;
using System.Linq;

using BM3Infrastructure.Enums;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class ScoringGroup : Model, ITableDefinition
    {
        int _id;

        ScoringTypes _scoringMethod;

        /// <summary>
        /// Chains to the parameterless constructor, so Sections and HandRecords start as empty
        /// lists rather than null.
        /// </summary>
        public ScoringGroup(int id, ScoringTypes scoringType) : this() 
        {
            this.Id = id;
            this.ScoringMethod = scoringType;
        }

        /// <summary>
        /// Does not run the parameterless constructor, so Sections and HandRecords stay null after
        /// this one.
        /// </summary>
        public ScoringGroup(IQueryBuilder queryBuilder) : base(queryBuilder)
        {

        }

        public ScoringGroup()
        {
            Sections = new SectionEntityList();
            HandRecords = new HandRecordEntityList();
        }

        public static string TableName { get { return "[ScoringGroup]"; } }
        //
        //Table: ScoringGroup
        //(
        //    Id    INTEGER NOT NULL
        //        PRIMARY KEY AUTOINCREMENT,
        //    ScoringMethod    INTEGER NOT NULL,
        //  CreateDate DateTime,
        //  ModifyDate DateTime
        //);

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 1, IsPrimaryKey = true, IsAutoIncrement = true)]
        public int Id { get => _id; set => _id = value; }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 2)]
        public ScoringTypes ScoringMethod { get => _scoringMethod; set => _scoringMethod = value; }

        public SectionEntityList Sections { get; set; }

        public HandRecordEntityList HandRecords { get; set; }


        /// <summary>
        /// Groups are identified by Id, so two unsaved groups that both have Id 0 share a key.
        /// </summary>
        public override object HashKey => this.Id;

        /// <summary>
        /// Replaces HandRecords rather than merging into it; when nothing matches, the result is an
        /// empty list.
        /// </summary>
        public void SetHandrecords(List<HandRecord> handRecords)
        {
            var res = handRecords.Where(h => h.ScoringGroup_Id == Id).ToList();
            HandRecords = new HandRecordEntityList(res);

        }
        public void SetSections(List<Section> sections)
        {
            var res = sections.Where(s => s.ScoringGroup_Id == Id).ToList();
            Sections = new SectionEntityList(res);

        }
        /// <summary>
        /// Member order matches the column order in the table comment above.
        /// </summary>
        public object PersistableObject => new { Id, ScoringMethod, this.CreateDate, this.ModifyDate };

        public override List<ConstraintDefinition> GetConstraints()
        {
            var constraintDefinitions = new List<ConstraintDefinition>();
            return constraintDefinitions;
        }
        /// <summary>
        /// Returns the bare name, while TableName wraps it in brackets.
        /// </summary>
        public override string GetTableName() => "ScoringGroup";


        public static string SqlAlias = "ScoringGroup";

    }
}
