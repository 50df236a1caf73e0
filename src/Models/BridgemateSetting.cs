/*
 * Models the settings of one Bridgemate unit, keyed by section id, table and direction and linked
 * to the matching Bridgemate row. It carries a single stored Key/Value pair with a device type,
 * plus an in-memory dictionary of all settings. Bridgemate.SetSettings fills that dictionary
 * through the dictionary-taking constructor.
 */
using System;
using System.Collections.Generic;
using BM3Infrastructure.Enums;
using BellaLin.Framework.Net5;
using BellaLin.Framework.Net5.Extensions;
using Dapper;
using Microsoft.EntityFrameworkCore;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class BridgemateSetting : Model, ITableDefinition
    {
        private int _section_Id;
        private string? _key;
        private string? _value;
        private BridgemateType _bmType;
        private int? _numberOfSettings;

        public BridgemateSetting()
        {
        }

        public BridgemateSetting(IQueryBuilder queryBuilder) : base(queryBuilder)
        {

        }

        public BridgemateSetting(string? sectionLetter, int tableNumber, B3I_Direction direction,
            Dictionary<string, string?> settings) : this()
        {
            // A null dictionary throws ArgumentNullException, so Settings stays non-null after
            // this constructor.
            Settings = settings ?? throw new ArgumentNullException(nameof(settings));
            SectionLetterId = sectionLetter;
            TableNumber = tableNumber;
            Direction = direction;
        }

        /// <summary>
        /// Uses the section letter rather than Section_Id, matching Bridgemate's key so a unit and
        /// its settings share one key value.
        /// </summary>
        public override object HashKey => (SectionLetterId, TableNumber, Direction);

        public string? SectionLetterId { get; set; }

        #region key fields

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 1, NotNull = true)]
        public int Section_Id
        {
            get => _section_Id;
            set => _section_Id = value;
        }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 2, NotNull = true)]
        public int TableNumber { get; set; }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 3, NotNull = true)]
        public B3I_Direction Direction { get; set; }

        #endregion key fields

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 11, NotNull = true)]
        public string? Key
        {
            get => _key;
            set => _key = value;
        }
        
        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 12, NotNull = true)]
        public string? Value 
        {
            get => _value;
            set => _value = value;
        }
        
        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 13, NotNull = true)]
        public BridgemateType BmType
        {
            get => _bmType;
            set => _bmType = value;
        }

        /// <summary>
        /// Returns an explicitly assigned count if one was set, otherwise the dictionary's current
        /// count. Three entries and no assignment give 3, while assigning 5 gives 5 whatever the
        /// dictionary holds.
        /// </summary>
        public int NumberOfSettings
        {
            get => _numberOfSettings ?? Settings.Count;
            set => _numberOfSettings = value;
        }

        /// <summary>
        /// Defaults to an empty dictionary, so NumberOfSettings yields a count even before any
        /// settings are loaded.
        /// </summary>
        public Dictionary<string, string?> Settings { get; set; } = new();

        /// <summary>
        /// Ties Section_Id, TableNumber and Direction to the same-named columns of table
        /// Bridgemate.
        /// </summary>
        public override List<ConstraintDefinition> GetConstraints() =>

            new()
            {
                new ConstraintDefinition("fk_bmsetting", true, false,
                    columnNames: new List<string>() { "Section_Id", "TableNumber", "Direction" },
                    tableName: "Bridgemate",
                    primaryKeyColumnNames: new List<string>() { "Section_Id", "TableNumber", "Direction" }, true, true)
            };

        
        public override string GetTableName() => "BridgemateSetting";
    }
}
