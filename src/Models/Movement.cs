/*
 * Movement records who sits at one table in one round of a section for one moment, either as pair
 * numbers or as individual seat numbers with team fields, and it owns the Participation children
 * for those seats. Its database key is section id, table, round and moment, while HashKey uses the
 * section letter instead of the id. Children are either loaded in bulk through SetParticipations,
 * which keeps only rows whose four key values match, or added one at a time through
 * AddOrUpdateParticipation, which checks the fit with CanChildBeAdded and stamps the movement's
 * identifiers onto new children. GetConstraints declares a unique key and a link to the Round
 * table.
 */
using BM3Infrastructure.Enums;
using BellaLin.Framework.Net5.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class Movement : Model, ITableDefinition
    {
        /// <summary>
        /// Column names in FieldRank order; SectionLetterId and TeamOpponentSectionLetter are
        /// absent because they carry no ColumnProperties and are not persisted.
        /// </summary>
        public static List<string> AllDbProperties = new List<string>()
        {
            nameof(Section_Id),
            nameof(TableNumber),
            nameof(RoundNumber),
            nameof(Moment),
            nameof(PairNorthSouth),
            nameof(PairEastWest),
            nameof(North),
            nameof(South),
            nameof(East),
            nameof(West),
            nameof(TeamNS),
            nameof(TeamEW),
            nameof(TeamOpponentSection_Id),
            nameof(TeamOpponentTableNumber),
            nameof(TeamOpponentRoundNumber),
        };


        /// <summary>
        /// Chains to the parameterless constructor so that Participations is an empty list before
        /// any participation is added.
        /// </summary>
        public Movement(string sectionLetters, int tableNumber, int roundNumber, B3I_Moment moment = B3I_Moment.Full) : this()
        {

            SectionLetterId = sectionLetters;

            TableNumber = tableNumber;

            RoundNumber = roundNumber;

            Moment = moment;
        }

        public Movement()
        {
            Participations = new ParticipationsEntityList();

        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so Participations stays null until
        /// SetParticipations or the setter assigns it; the participation methods below throw
        /// NullReferenceException before that.
        /// </summary>
        public Movement(IQueryBuilder queryBuilder) : base(queryBuilder)
        {
        }

        private string _sectionLetterId;

        public string SectionLetterId
        {
            get => _sectionLetterId;
            set => _sectionLetterId = value;
        }

        private int _section_id;

        /// <summary>
        /// Key fields take ranks 1 to 4, and value fields start at 11.
        /// </summary>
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

        private int _pairNorthSouth;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 11)]
        public int PairNorthSouth
        {
            get => _pairNorthSouth;
            set => _pairNorthSouth = value;
        }

        private int _pairEastWest;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 12)]
        public int PairEastWest
        {
            get => _pairEastWest;
            set => _pairEastWest = value;
        }

        private int? _north;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 13)]
        public int? North
        {
            get => _north;
            // A zero seat number is stored as null, so assigning 0 reads back as null and counts
            // as an empty seat in IsEmpty, ToString and GetParticipantNumber; South, East and West
            // follow the same rule.
            set => _north = value == 0 ? null : value;
        }


        private int? _south;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 14)]
        public int? South
        {
            get => _south;
            set => _south = value == 0 ? null : value;
        }


        private int? _east;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 15)]
        public int? East
        {
            get => _east;
            set => _east = value == 0 ? null : value;
        }

        private int? _west;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 16)]
        public int? West
        {
            get => _west;
            set => _west = value == 0 ? null : value;
        }

        private int _teamNS;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 17)]
        public int TeamNS
        {
            get => _teamNS;
            set => _teamNS = value;
        }


        private int _teamEW;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 18)]
        public int TeamEW
        {
            get => _teamEW;
            set => _teamEW = value;
        }

        private string _teamOpponentSectionLetter;

        public string TeamOpponentSectionLetter
        {
            get => _teamOpponentSectionLetter;
            set => _teamOpponentSectionLetter = value;
        }

        private int _teamOpponentSection_Id;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 19)]
        public int TeamOpponentSection_Id
        {
            get => _teamOpponentSection_Id;
            set => _teamOpponentSection_Id = value;
        }

        private int _teamOpponentTableNumber;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 20)]
        public int TeamOpponentTableNumber
        {
            get => _teamOpponentTableNumber;
            set => _teamOpponentTableNumber = value;
        }

        private int _teamOpponentRoundNumber;

        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 21)]
        public int TeamOpponentRoundNumber
        {
            get => _teamOpponentRoundNumber;
            set => _teamOpponentRoundNumber = value;
        }

        /// <summary>
        /// A movement counts as empty when it has neither a north-south pair number nor a north
        /// seat number; South, East, West and PairEastWest are not examined.
        /// </summary>
        public bool IsEmpty => PairNorthSouth == 0 && North == null;
        public ParticipationsEntityList Participations { get; set; }


        /// <summary>
        /// Tuple of section letter, table, round and moment; unlike the database key, it uses
        /// SectionLetterId rather than Section_Id.
        /// </summary>
        public override object HashKey => (SectionLetterId, TableNumber, RoundNumber, Moment);


        /// <summary>
        /// Anonymous object whose property names match the persisted columns, plus CreateDate and
        /// ModifyDate from the base class; SectionLetterId and Participations are left out.
        /// </summary>
        public object PersistableObject => new
        {
            Section_Id,
            TableNumber,
            RoundNumber,
            Moment,
            PairNorthSouth,
            PairEastWest,
            North,
            South,
            East,
            West,
            TeamNS,
            TeamEW,
            TeamOpponentSection_Id,
            TeamOpponentTableNumber,
            TeamOpponentRoundNumber,
            CreateDate,
            ModifyDate
        };



        public static string AllValuesEnumerationString()
        {
            return AllDbProperties.ToEnumerationString(",");
        }


        /// <summary>
        /// SingleOrDefault returns null when no participation sits in that direction and throws
        /// InvalidOperationException when more than one does.
        /// </summary>
        public Participation GetParticipationByDirection(B3I_Direction direction)
        {
            return Participations.SingleOrDefault(p => p.Direction == direction);
        }

        /// <summary>
        /// If the direction is new at this movement, the participation is added; otherwise only its
        /// PlayerNumberId is copied onto the existing one, and the passed object with its other
        /// values is not kept. Example: adding North for player "A" and then North for "B" leaves
        /// one North participation whose PlayerNumberId is "B".
        /// </summary>
        public AddOrUpdateResult AddOrUpdateParticipation(Participation participation)
        {
            if (participation == null)
            {
                throw new ArgumentNullException(nameof(participation));
            }

            if (CanChildBeAdded(participation) == false)
            {
                throw new ArgumentException("The participation does not belong to this movement");
            }

            // Matches on direction alone, because section, table and round were already checked by
            // CanChildBeAdded.
            var found = Participations.FirstOrDefault(p => p.Direction == participation.Direction);
            if (found == null)
            {
                // Stamping comes before adding, so a child accepted through a wildcard value
                // carries this movement's letter, table and round afterwards.
                GraftIds(participation);
                Participations.Add(participation);
                return AddOrUpdateResult.Added;

            }
            else
            {
                found.PlayerNumberId = participation.PlayerNumberId;
                return AddOrUpdateResult.Updated;
            }
        }

        /// <summary>
        /// Each identifying value must either match this movement or be unset, where unset means a
        /// null or empty section letter, or a table or round number below 1. Example: a child with
        /// letter "A", table 0 and round 3 fits movement A, table 5, round 3, but not round 4.
        /// Moment is not compared.
        /// </summary>
        public bool CanChildBeAdded(Participation child)
        {
            if (child != null)
                if (child.SectionLetterId == this.SectionLetterId || string.IsNullOrEmpty(child.SectionLetterId))
                    if (child.TableNumber == TableNumber || child.TableNumber < 1)
                        if (child.RoundNumber == RoundNumber || child.RoundNumber < 1)
                            return true;
            return false;
        }

        /// <summary>
        /// Writes only the letter, table and round; the participation's Section_Id and Moment keep
        /// whatever they held.
        /// </summary>
        private void GraftIds(Participation participation)
        {
            participation.SectionLetterId = this.SectionLetterId;
            participation.TableNumber = TableNumber;
            participation.RoundNumber = RoundNumber;
        }


        /// <summary>
        /// Returns one of three forms: "(empty)" when PairNorthSouth is 0 and North is null; the
        /// four seat numbers when only the pair number is missing, e.g. "TA5,R2: 11,12 - 13,14";
        /// otherwise the two pairs, e.g. "TA5,R2: 3-7".
        /// </summary>
        public override string ToString()
        {
            if (PairNorthSouth == 0)
            {
                if (North == null)
                {
                    return "(empty)";
                }

                return $"T{SectionLetterId}{TableNumber},R{RoundNumber}: {North},{South} - {East},{West}";
            }

            return $"T{SectionLetterId}{TableNumber},R{RoundNumber}: {PairNorthSouth}-{PairEastWest}";
        }

        /// <summary>
        /// Keeps only participations whose section id, table, round and moment all match, then
        /// replaces the whole list, which drops any children added earlier.
        /// </summary>
        public void SetParticipations(List<Participation> participations)
        {
            var mine = participations
                .Where(p => p.Section_Id == Section_Id && p.TableNumber == TableNumber && p.RoundNumber == RoundNumber && p.Moment == Moment)
                .ToList();

            Participations = new ParticipationsEntityList(mine);
        }

        /// <summary>
        /// Each seat prefers its individual number and falls back to its side's pair number.
        /// Example: North null with PairNorthSouth 4 returns 4, because a null seat compared
        /// against 0 is false. Any direction other than the four seats, such as None, throws.
        /// </summary>
        public int GetParticipantNumber(B3I_Direction direction)
        {
            switch (direction)
            {
                case B3I_Direction.North:
                    return North > 0 ? North.Value : PairNorthSouth;
                case B3I_Direction.East:
                    return East > 0 ? East.Value : PairEastWest;
                case B3I_Direction.South:
                    return South > 0 ? South.Value : PairNorthSouth;
                case B3I_Direction.West:
                    return West > 0 ? West.Value : PairEastWest;
                default:
                    throw new InvalidOperationException($"Invalid value for .{nameof(B3I_Direction)} ({direction})");
            }
        }

        /// <summary>
        /// The first definition marks the four key columns as unique; the second pairs section id,
        /// table and round with the same-named columns of the Round table, leaving Moment out.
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
                    nameof(Moment)
                }
            );
            constraints.Add(constraint);
            constraint = new ConstraintDefinition("movementround", true, false,
                new List<string>
                {
                    nameof(Section_Id),
                    nameof(TableNumber),
                    nameof(RoundNumber),
                },
                "Round",
                new List<string>
                {
                    nameof(Section_Id),
                    nameof(TableNumber),
                    nameof(RoundNumber)
                }, true, true
            );
            constraints.Add(constraint);
            return constraints;
        }

        public override string GetTableName()
        {
            return "Movement";
        }
    }
}
