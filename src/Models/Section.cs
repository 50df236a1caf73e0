/*
 * Maps a bridge section row: event, letter, name, scoring group, winners, game type, movement
 * group, combination partners, location, guid and round duration, plus the tables it contains. The
 * Guid constructor converts its argument to a string and chains to the string constructor, which
 * chains to the parameterless constructor for defaults. SetScoringType and SetTables pull related
 * data out of full lists by matching ids, so ScoringGroup_Id and Id must be set before they are
 * called. GetConstraints links Event_Id and ScoringGroup_Id to the Event and ScoringGroup tables.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;

using BellaLin.Bridgemate3.Infrastructure;
using BellaLin.Bridgemate3.Infrastructure.Properties;
using BellaLin.Framework.Net5.Extensions;

using BM3Infrastructure.Enums;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class Section : Model, ITableDefinition
    {
        private int _id;
        private int _event_Id;
        private string _letter;
        private string _sectionName;
        private int _scoringGroup_Id;
        private WinnersType _winners;
        private GameTypes _gameType;
        private int _movingGroup;
        /// <summary>
        /// A CombiSectionNS of zero means the section is not combined, which is what CombinedFlag
        /// checks.
        /// </summary>
        private int _combiSectionNS, _combiSectionEW;
        private B3I_LocationType _location;
        private string _guid;
        private int _roundDuration;
        private string _eventGuid;

        /// <summary>
        /// Turns the event Guid into a string with ToUpperCaseUndashedString and delegates, so the
        /// event guid is always held as a string on EventGuid.
        /// </summary>
        public Section(Guid guid, string letters, int scoringGroupId) : this(guid.ToUpperCaseUndashedString(), letters, scoringGroupId)
        {
        }
        /// <summary>
        /// The parameterless defaults are applied first and then overwritten here. Event_Id and Id
        /// stay 0 until assigned.
        /// </summary>
        public Section(string eventGuid, string letters, int scoringGroupId) : this()
        {
            EventGuid = eventGuid;
            Letter = letters;
            ScoringGroup_Id = scoringGroupId;
        }
        /// <summary>
        /// Starts with an empty letter, no combination, a one-session game, OpenNSOpenEW winners
        /// and an empty table list. Guid and EventGuid remain null because their setters are not
        /// called.
        /// </summary>
        public Section()
        {
            Tables = new BridgeTableEntityList();
            Letter = string.Empty;
            CombiSectionNS = 0;
            GameType = GameTypes.OneSessionOnly;
            Winners = WinnersType.OpenNSOpenEW;
        }

        /// <summary>
        /// Skips the parameterless constructor, so Tables, Letter and the game defaults are left
        /// unset. A null Letter then gives a null HashKey.
        /// </summary>
        public Section(IQueryBuilder queryBuilder) : base(queryBuilder)
        {

        }

        public static string TableName { get { return "[Section]"; } }
        //Table: Section
        //(
        //  Id INTEGER    NOT NULL    constraint PRIMARY KEY AUTOINCREMENT,
        //  Event_Id    INTEGER NOT NULL,
        //  Letter    VARCHAR(10) NOT NULL,
        //  SectionName    VARCHAR(20),
        //  ScoringGroup_Id    INTEGER NOT NULL,
        //  Winners    INTEGER NOT NULL,
        //  GameType    INTEGER NOT NULL,
        //  MovingGroup    INTEGER NOT NULL,
        //  CombiSectionNS    INTEGER NOT NULL,
        //  CombiSectionEW    INTEGER NOT NULL,
        //  Location    INTEGER NOT NULL,
        //  Guid     VARCHAR(32) NOT NULL,
        //  RoundDuration    INTEGER,
        //  createDate    datetime NOT NULL,
        //  modifyDate    datetime NOT NULL
        //);


        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 1, IsPrimaryKey = true, IsAutoIncrement = true)]
        public int Id { get => _id; set => _id = value; }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 11, NotNull = true)]
        public int Event_Id { get => _event_Id; set => _event_Id = value; }

        /// <summary>
        /// Letter is flagged unique and also serves as HashKey, so sections with the same letter
        /// share a key.
        /// </summary>
        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 12, NotNull = true, IsUnique = true)]
        public string Letter { get => _letter; set => _letter = value; }

        /// <summary>
        /// When no name has been assigned, the getter formats the Section_Name resource with the
        /// letter, so reading it never gives null. Assigning null brings the formatted default
        /// back.
        /// </summary>
        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 13)]
        public string SectionName { get => _sectionName ?? string.Format(Resources.Section_Name, this.Letter); set => _sectionName = value; }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 14)]
        public int ScoringGroup_Id { get => _scoringGroup_Id; set => _scoringGroup_Id = value; }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 15)]
        public WinnersType Winners { get => _winners; set => _winners = value; }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 16)]
        public GameTypes GameType { get => _gameType; set => _gameType = value; }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 17)]
        public int MovingGroup { get => _movingGroup; set => _movingGroup = value; }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 18)]
        public int CombiSectionNS { get => _combiSectionNS; set => _combiSectionNS = value; }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 19)]
        public int CombiSectionEW { get => _combiSectionEW; set => _combiSectionEW = value; }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 20)]
        public B3I_LocationType Location { get => _location; set => _location = value; }

        /// <summary>
        /// A null assignment is stored as an empty string.
        /// </summary>
        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 21)]
        public string Guid { get => _guid; set => _guid = value ?? string.Empty; }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 22)]
        public int RoundDuration { get => _roundDuration; set => _roundDuration = value; }

        /// <summary>
        /// Not mapped to a column and not included in PersistableObject. A null assignment becomes
        /// an empty string.
        /// </summary>
        public string EventGuid { get => _eventGuid; set => _eventGuid = value ?? string.Empty; }


        /// <summary>
        /// Filled by SetScoringType from the matching group's ScoringMethod and not persisted.
        /// </summary>
        public ScoringTypes IntendedScoringType { get; set; }

        /// <summary>
        /// Only CombiSectionNS is checked; a positive CombiSectionEW alone does not make the
        /// section combined.
        /// </summary>
        public bool CombinedFlag => CombiSectionNS > 0;
        public BridgeTableEntityList Tables { get; set; }

        public override object HashKey => this.Letter;

        /// <summary>
        /// Single throws when no scoring group, or more than one, has an Id equal to
        /// ScoringGroup_Id. For example, a ScoringGroup_Id of 3 with groups 1 and 2 throws.
        /// </summary>
        public void SetScoringType(List<ScoringGroup> scoringGroups)
        {
            IntendedScoringType = scoringGroups.Where(s => s.Id == ScoringGroup_Id).Select(s => s.ScoringMethod).Single();
        }

        /// <summary>
        /// Keeps only the tables whose Section_Id equals this Id and replaces Tables with a new
        /// list built from them.
        /// </summary>
        public void SetTables(List<BridgeTable> bridgeTables)
        {
            var res = bridgeTables.Where(t => t.Section_Id == Id).ToList();
            Tables = new BridgeTableEntityList(res);
        }

        /// <summary>
        /// Member order follows the FieldRank order of the mapped columns.
        /// </summary>
        public object PersistableObject => new { this.Id, this.Event_Id, this.Letter, this.SectionName, this.ScoringGroup_Id, this.Winners, this.GameType, this.MovingGroup, this.CombiSectionNS, this.CombiSectionEW, this.Location, this.Guid, this.RoundDuration, this.CreateDate, this.ModifyDate };

        /// <summary>
        /// Hands AllDbProperties to ToEnumerationString with a comma separator and an @ sign.
        /// </summary>
        public static string AllValuesEnumerationString() => AllDbProperties.ToEnumerationString(",", "@");

        /// <summary>
        /// Both foreign keys point at an Id column and are built with identical boolean flags.
        /// </summary>
        public override List<ConstraintDefinition> GetConstraints()
        {
            var constraintDefinitions = new List<ConstraintDefinition>();
            constraintDefinitions.Add(new ConstraintDefinition("fk_section_event", true, false, new() { "Event_Id" }, "Event", new() { "Id" }, true, true));
            constraintDefinitions.Add(new ConstraintDefinition("fk_section_scoringgroup", true, false, new() { "ScoringGroup_Id" }, "ScoringGroup", new() { "Id" }, true, true));
            return constraintDefinitions;
        }
        public override string GetTableName() => "Section";


        /// <summary>
        /// The alias differs from the table name: BridgeSection rather than Section.
        /// </summary>
        public static string SqlAlias = "BridgeSection";

        /// <summary>
        /// Unlike PersistableObject, this list leaves out MovingGroup, Location, Guid,
        /// RoundDuration and the two dates, so AllValuesEnumerationString covers only these nine
        /// names.
        /// </summary>
        public static List<string> AllDbProperties = new() { "Id", "Event_Id", "Letter", "SectionName", "ScoringGroup_Id", "Winners", "GameType", "CombiSectionNS", "CombiSectionEW" };
    }

}
