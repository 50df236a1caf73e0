/*
 * Participation links one seat (a direction) of a movement, identified by section id, table, round
 * and moment, to a player row through Player_Id. It holds the Player object in memory and exposes
 * the player's name and country through pass-through properties, which read as empty when no
 * Player is attached but need one in order to write. SetPlayer attaches the matching Player from a
 * loaded list and records this seat on it as its location key. Clone makes a copy with its own
 * Player, optionally renumbered. GetConstraints declares uniqueness per seat and links to the
 * Movement and Player tables.
 */
using BM3Infrastructure.Enums;
using BellaLin.Framework.Net5.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class Participation : Model, ITableDefinition
    {

        public Participation(IQueryBuilder queryBuilder) : base(queryBuilder)
        {
        }

        public Participation()
        {

        }


        /// <summary>
        /// Throws ArgumentNullException for a null player number, and creates a Player carrying
        /// only that number so the name setters work right away.
        /// </summary>
        public Participation(string playerNumberId, B3I_Direction position, B3I_Moment moment = B3I_Moment.Full)
        {
            PlayerNumberId = playerNumberId ?? throw new ArgumentNullException(nameof(playerNumberId));

            Player = new Player(playerNumberId);
            Direction = position;
            Moment = moment;
        }

        public static List<string> AllDbProperties = new List<string>()
        {
            nameof(Section_Id),
            nameof(TableNumber),
            nameof(RoundNumber),
            nameof(Moment),
            nameof(Direction),
            nameof(Player_Id)
        };


        private int _id;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 0)]
        public int Id
        {
            get => _id;
            set => _id = value;
        }


        private int _section_id;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 1)]
        public int Section_Id
        {
            get => _section_id;
            set => _section_id = value;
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

        private B3I_Moment _moment;
        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 4)]
        public B3I_Moment Moment
        {
            get => _moment;
            set => _moment = value;
        }

        private B3I_Direction _direction;
        [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 5)]
        public B3I_Direction Direction
        {
            get => _direction;
            set => _direction = value;
        }


        private int _player_Id;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 11)]
        public int Player_Id
        {
            get => _player_Id;
            set => _player_Id = value;
        }

        /// <summary>
        /// Written by the constructor, Clone, SetPlayer and Movement.AddOrUpdateParticipation; the
        /// setter is visible only inside the assembly.
        /// </summary>
        public string PlayerNumberId { get; internal set; }
        public string PlayerFirstName
        {
            // The getter falls back to an empty string when Player is null, but the setter writes
            // straight into Player and throws NullReferenceException if none is attached; the last
            // name and country code behave the same way.
            get => Player?.FirstName ?? string.Empty;
            set => Player.FirstName = value;
        }

        public string PlayerLastName
        {
            get => Player?.LastName ?? string.Empty;
            set => Player.LastName = value;
        }

        public string PlayerCountryCode
        {
            get => Player?.CountryCode ?? string.Empty;
            set => Player.CountryCode = value;
        }

        public Player Player { get; set; }

        public string SectionLetterId { get; set; }

        /// <summary>
        /// Adds Direction to the movement's key tuple so that each seat has its own key; like
        /// Movement, it uses the section letter rather than Section_Id.
        /// </summary>
        public override object HashKey => (SectionLetterId, TableNumber, RoundNumber, Moment, Direction);

        /// <summary>
        /// MemberwiseClone shares references, so the Player is cloned separately to keep the copy's
        /// player apart, and a null Player throws here. A non-null newPlayerNumberId renumbers both
        /// the cloned Player and PlayerNumberId.
        /// </summary>
        public Participation Clone(string newPlayerNumberId = null)
        {
            var newObject = (Participation)base.MemberwiseClone();
            newObject.Player = Player.Clone(newPlayerNumberId);
            if (newPlayerNumberId != null)
            {
                newObject.PlayerNumberId = newPlayerNumberId;
            }
            return newObject;
        }

        public override string ToString()
        {
            return $"{SectionLetterId}-{TableNumber}-{RoundNumber}-{Direction} ({PlayerNumberId})";
        }

        public void SetPlayer(List<Player> players)
        {
            // Single throws unless exactly one player has this Player_Id.
            var player = players.Where(p => p.Id == Player_Id).Single();
            Player = player;
            PlayerNumberId = player.PlayerNumber;
            PlayerFirstName = player.FirstName;
            PlayerLastName = player.LastName;
            PlayerCountryCode = player.CountryCode;
            // The tuple order is letter, table, direction, round, the same shape as
            // Player.EmptyGeneratedKey.
            player.SetLocationKey(SectionLetterId, TableNumber, this.Direction, RoundNumber);
        }
        public object PersistableObject => new
        {
            Id,
            Section_Id,
            TableNumber,
            RoundNumber,
            Moment,
            Direction,
            Player_Id,
            CreateDate,
            ModifyDate
        };


        public static string AllValuesEnumerationString()
        {
            return AllDbProperties.ToEnumerationString(",");
        }


        /// <summary>
        /// Unique per seat on the five key columns. The second definition pairs the four movement
        /// keys with the Movement table's columns, and the third pairs Player_Id with Player's Id,
        /// because nameof(Player.Id) yields "Id".
        /// </summary>
        public override List<ConstraintDefinition> GetConstraints()
        {
            var constraints = new List<ConstraintDefinition>();
            var constraint = new ConstraintDefinition("unq", false, true,
                new List<string>
                {
                    nameof(Section_Id),
                    nameof(TableNumber),
                    nameof(RoundNumber),
                    nameof(Moment),
                    nameof(Direction)
                }
            );
            constraints.Add(constraint);
            constraint = new ConstraintDefinition("participationmovement", true, false,
                new List<string>
                {
                    nameof(Section_Id),
                    nameof(TableNumber),
                    nameof(RoundNumber),
                    nameof(Moment)
                },
                "Movement",
                new List<string>
                {
                    nameof(Section_Id),
                    nameof(TableNumber),
                    nameof(RoundNumber),
                    nameof(Moment),
                }, true, true
            );
            constraints.Add(constraint);
            constraint = new ConstraintDefinition("participationplayer", true, false,
                new List<string> { nameof(Player_Id) },
                "Player",
                new List<string>
                {
                     nameof(Player.Id)
                }, true, true
            );
            constraints.Add(constraint);
            return constraints;
        }

        public override string GetTableName()
        {
            return "Participation";
        }
    }


}
