/*
 * Models one Bridgemate unit identified by section, table and direction, mapped to table
 * "Bridgemate" with a uniqueness rule on those columns and a link to the BridgeTable row. Setting
 * TableNumber, Direction or SectionLetterId also writes the value into Settings, so the settings
 * object names the same position. SetSettings and SetTDCalls pick this unit's entries out of lists
 * loaded for many units. Equality and hashing go through HashKey, and GetMovements flattens the
 * movements of all its rounds.
 */
using System;
using System.Collections.Generic;
using BM3Infrastructure.Enums;
using BellaLin.Framework.Net5;
using BellaLin.Framework.Net5.Extensions;
using Dapper;
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class Bridgemate : Model,IEquatable<Bridgemate?>,ITableDefinition
    {
        private int _section_Id;
        private int _tableNumber;
        private B3I_Direction _direction;
        private string _serialNumber;
        private byte _batteryLevel;
        private BridgemateType _bmType;
        private string _sectionLetterId;

        /// <summary>
        /// The key setters write through to Settings, so Settings must exist before they run; this
        /// constructor assigns it first.
        /// </summary>
        public Bridgemate()
        {
            Settings = new BridgemateSetting();
            Rounds = new RoundEntityList();
        }
    
        public Bridgemate(IQueryBuilder queryBuilder) : base(queryBuilder)
        {
            
        }
        public override object HashKey => (SectionLetterId, TableNumber, Direction);
        
        #region key fields

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 1, NotNull = true)]
        public int Section_Id
        {
            get => _section_Id;
            set => _section_Id = value;
        }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 2, NotNull = true)]
        public int TableNumber
        {
            get => _tableNumber;
            set { _tableNumber = value;
                // Keeps Settings in step with the key, while a later SetSettings replaces Settings
                // with a new object built from the current key values.
                Settings.TableNumber = TableNumber;
            }
        }
        
        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 3, NotNull = true)]
        public B3I_Direction Direction
        {
            get => _direction;
            set
            {
                _direction = value;
                Settings.Direction = Direction;
            }
        }

        #endregion
        
        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 11, NotNull = true)]
        public string? SerialNumber
        {
            get => _serialNumber;
            set => _serialNumber = value;
        }

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 12, NotNull = true)]
        public byte BatteryLevel
        {
            get => _batteryLevel;
            set => _batteryLevel = value;
        } 

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 13, NotNull = true)]
        public BridgemateType BmType
        {
            get => _bmType;
            set => _bmType = value;
        }

        public string? SectionLetterId
        {
            get => _sectionLetterId;
            set
            {
                _sectionLetterId = value;
                Settings.SectionLetterId = SectionLetterId;
            }
        }


        public BridgemateSetting Settings { get; set; }

        public RoundEntityList Rounds
        {
            get;
            set;
        }

        /// <summary>
        /// The null! initializer only silences nullability checks, so the property holds null until
        /// SetTDCalls assigns it.
        /// </summary>
        public TDCallsEntityList TDCalls { get; set; } = null!;

        public object PersistableObject => new {
            Section_Id, TableNumber,Direction, SerialNumber, BatteryLevel, BmType,
            CreateDate, ModifyDate};

        public static string AllValuesEnumerationString() => AllDbProperties.ToEnumerationString(",", "@", "");

        public static List<string> AllDbProperties = new()
        {
            "Section_Id", "TableNumber", "Direction", "SerialNumber", "BatteryLevel", "BmType"
        };

        public MovementEntityList GetMovements()
        {
            return new MovementEntityList(Rounds.SelectMany(round => round.Movements));
        }

        /// <summary>
        /// Casts HashKey back to its tuple type, so hashing and Equals use section letter, table
        /// and direction but not Section_Id.
        /// </summary>
        public override int GetHashCode() => (((string? SectionLetterId, int TableNumber, B3I_Direction Direction))HashKey).GetHashCode();

        public bool Equals(Bridgemate? other)
        {
            if (other == null)
            {
                return false;
            }

            // The tuple is compared with other.HashKey as an object, which is equal only when the
            // other key is a tuple of the same element types and equal values.
            return (((string? SectionLetterId, int TableNumber, B3I_Direction Direction))HashKey).Equals( other.HashKey);
        }

        /// <summary>
        /// Keeps settings whose Section_Id, TableNumber and Direction all match, turns them into a
        /// key/value dictionary, and replaces Settings with a new object carrying this unit's
        /// letter, table and direction. When nothing matches, the new object is built from an empty
        /// list.
        /// </summary>
        public void SetSettings(List<BridgemateSetting> settings)
        {
            var list = settings.Where(s => s.Section_Id == Section_Id && s.TableNumber == TableNumber && s.Direction == Direction).ToList();

            var dictionary = DapperGeneralSupportModule.ConvertSettingsToSettingsDictionary(list);

            Settings = new BridgemateSetting(SectionLetterId,TableNumber, Direction,
                
                dictionary
            );
        }

        /// <summary>
        /// Filters by section and table only, so every unit at the same table receives the same
        /// calls. Each matching call object is updated in place with this unit's section letter.
        /// </summary>
        public void SetTDCalls(List<TDCall> tdCalls)
        {
            var list = tdCalls.Where(t => t.Section_Id == Section_Id && t.TableNumber == TableNumber).ToList();

            TDCalls =  new TDCallsEntityList(list);

            foreach (TDCall call in list)
            {
                call.SectionLetterId = SectionLetterId;
            }
        }

       public override List<ConstraintDefinition> GetConstraints() =>
            new()
            {
                new ConstraintDefinition("unq_bridgemate",false,true,
                    columnNames:new List<string>(){"Section_Id","TableNumber","Direction"},
                    tableName:null,
                    primaryKeyColumnNames:new List<string>(), false, false),
                new ConstraintDefinition("bridgemate",true,false,
                    columnNames:new List<string>(){"Section_Id","TableNumber"},
                    tableName:"BridgeTable",
                    primaryKeyColumnNames:new List<string>(){"Section_Id","TableNumber"}, true, true)
            };
        public override string GetTableName() => "Bridgemate";
    }
}
