/*
 * Player is a persisted person record, keyed in the database by an auto-increment Id and in memory
 * by PlayerNumber, that holds a name, country code and source. Participation.SetPlayer attaches a
 * Player and stamps its LocationKey, a tuple of section letter, table, direction and round whose
 * unset form is EmptyGeneratedKey. Static helpers build SQL text: one clears the Processed flag on
 * DataQueue rows with Type 3 for chosen players, and another lists the player columns under an
 * optional alias. Clone gives a shallow copy, optionally with a new number.
 */
using BM3Infrastructure.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using Model=BellaLin.Bridgemate3.DapperGeneralSupport.Models.Model;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class Player : Model, ITableDefinition
    {
        /// <summary>
        /// Same tuple shape and order as LocationKey: empty letter, table 0, direction None, round
        /// 0.
        /// </summary>
        public static (string, int, B3I_Direction, int) EmptyGeneratedKey =>
            (string.Empty, 0, B3I_Direction.None, 0);

        public const string GeneratedNumberPrefix = "*";

        public Player()
        {

        }

        public Player(IQueryBuilder queryBuilder) : base(queryBuilder)
        {
        }

        /// <summary>
        /// Throws ArgumentNullException on a null number; every other value keeps its default.
        /// </summary>
        public Player(string playerNumberId)
        {
            PlayerNumber = playerNumberId ?? throw new ArgumentNullException(nameof(playerNumberId));
        }


        private int _id;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 1,
            IsPrimaryKey = true,
            IsAutoIncrement = true)]
        public int Id
        {
            get => _id;
            set => _id = value;
        }
        /// <summary>
        /// Declared not-null and unique, and also used as HashKey.
        /// </summary>
        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 11, NotNull = true, IsUnique = true)]
        public string PlayerNumber { get; set; }

        private string _firstName;
        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 12)]
        public string FirstName
        {
            get => _firstName;
            set => _firstName = value;
        }

        private string _lastName;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 13)]
        public string LastName
        {
            get => _lastName;
            set => _lastName = value;
        }

        private string _countryCode;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 14)]
        public string CountryCode
        {
            get => _countryCode;
            set => _countryCode = value;
        }

        private B3I_Source _source;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 15)]
        public B3I_Source Source
        {
            get => _source;
            set => _source = value;
        }

        /// <summary>
        /// Bracketed form of the name, whereas GetTableName returns it without brackets.
        /// </summary>
        public static string TableName => "[Player]";

        /// <summary>
        /// With a null or empty list the query has no player filter and covers every Type 3 row.
        /// Otherwise each number is quoted with inner single quotes doubled, so a'b becomes 'a''b',
        /// and the list limits Id to players with those numbers.
        /// </summary>
        public static string ResetUpdateFlagQuery(IEnumerable<string> playerNumbers)
        {
            var query = "Update DataQueue ";
            query += " Set Processed=False ";
            query += " Where Type= 3 ";
            if (playerNumbers != null && playerNumbers.Any())
            {
                playerNumbers = playerNumbers.Select(pn => "'" + pn?.Replace("'", "''") + "'").ToList();
                var playerNumberList = string.Join(",", playerNumbers);
                query += " And Id In " +
                         $"(Select Id From {nameof(Player)} Pl Where Pl.{nameof(PlayerNumber)} In  ({playerNumberList})) ";
            }

            return query;
        }

        public override object HashKey => PlayerNumber;

        public (string, int, B3I_Direction, int) LocationKey { get; private set; }

        /// <summary>
        /// MemberwiseClone copies every field, including Id and LocationKey; a non-null
        /// newPlayerNumberId replaces PlayerNumber on the copy only.
        /// </summary>
        public Player Clone(string newPlayerNumberId = null)
        {
            var newObject = (Player)base.MemberwiseClone();
            if (newPlayerNumberId != null)
            {
                newObject.PlayerNumber = newPlayerNumberId;
            }
            return newObject;
        }

        public void SetLocationKey(string sectionLetter, int tableNumber, B3I_Direction direction, int roundNumber)
        {
            LocationKey = (sectionLetter, tableNumber, direction, roundNumber);
        }

        public object PersistableObject => new
        {
            Id,
            PlayerNumber,
            FirstName,
            LastName,
            CountryCode,
            Source,
            CreateDate,
            ModifyDate
        };

        /// <summary>
        /// An empty alias gives bare column names; alias "Pl" gives "Pl.Id As DatabaseId,
        /// Pl.PlayerNumber As PlayerNumber, …" through "Pl.[ModifyDate] As [ModifyDate]". Id is
        /// renamed to DatabaseId, and Source is not selected.
        /// </summary>
        public static string AllFieldsForSelect(string alias)
        {
            var prefix = "";
            if (alias != "")
            {
                prefix = alias + ".";
            }

            return $"{prefix}{nameof(Id)} As DatabaseId, " +
                   $"{prefix}{nameof(PlayerNumber)} As {nameof(PlayerNumber)}, " +
                   $"{prefix}{nameof(FirstName)} As {nameof(FirstName)}, " +
                   $"{prefix}{nameof(LastName)} As {nameof(LastName)}, " +
                   $"{prefix}{nameof(CountryCode)} As {nameof(CountryCode)}, " +
                   $"{prefix}[{nameof(CreateDate)}] As [{nameof(CreateDate)}], " +
                   $"{prefix}[{nameof(ModifyDate)}] As [{nameof(ModifyDate)}] " +
                   $" ";
        }

        /// <summary>
        /// Returns an empty list.
        /// </summary>
        public override List<ConstraintDefinition> GetConstraints()
        {
            var constraints = new List<ConstraintDefinition>();
            return constraints;
        }

        public override string GetTableName()
        {
            return "Player";
        }
    }
}
