/*
 * Maps one board of a scoring group to a row of the HandRecord table: sixteen text holdings,
 * twenty optimal-trick counts and a source value, keyed by Id, ScoringGroup_Id and BoardNumber.
 * The constructor taking a BridgeHandrecord turns its card values into text with ToSuitString and
 * copies its trick counts, and GetHandrecord turns the text back into card values with ToCardEnum.
 * The ColumnProperties ranks, ValueFieldNamesList, KeyFieldNamesList and the two persistable
 * objects all name the same columns. The static enumeration methods build comma-separated column
 * and parameter name lists from those lists, and GetConstraints and GetTableName describe the
 * table itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaLin.Bridge.Net5.Domain;
using BellaLin.Bridge.Net5.Extensions;
using BellaLin.Framework.Net5.Extensions;
using BM3Infrastructure.Enums;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
	/// <summary>
	/// Every column property carries a ColumnProperties attribute whose FieldRank places it: 0 to 2
	/// for the key fields and 11 to 47 for the value fields, with no ranks from 3 to 10. A new
	/// column needs a rank, an entry in ValueFieldNamesList or KeyFieldNamesList, and a member in
	/// both persistable objects.
	/// </summary>
	public class HandRecord : Model, ITableDefinition
	{
		/// <summary>
		/// Marks a trick count that has not been filled in. HasHandEvaluationData tests
		/// dd_NorthSpades only against this value, so any other value there counts as evaluated
		/// data.
		/// </summary>
		public const byte NoDoubleDummyValue = 255;
		/// <summary>
		/// Format argument passed to every ToSuitString and ToCardEnum call in this class, so
		/// holdings are written and read back with the same value. Changing it can make strings
		/// that are already stored read back differently.
		/// </summary>
		public const string Cards = "A,K,Q,J,10;T,9,8,7,6,5,4,3,2";

		// ===================================================================================
		// Key Fields
		// ===================================================================================
		[ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 0, IsPrimaryKey = true, IsAutoIncrement = true)]
		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}
		/// <summary>
		/// Backing store for Id, which has rank 0 and is the only key flagged as primary and
		/// auto-increment. HashKey leaves it out.
		/// </summary>
		private int _id;

		/// <summary>
		/// This is also the column of the fkscoringgroup constraint in GetConstraints, which points
		/// at ScoringGroup.Id.
		/// </summary>
		[ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 1)]
		public int ScoringGroup_Id
		{
			get
			{
				return _scoringGroup_Id;
			}
			set
			{
				_scoringGroup_Id = value;
			}
		}
		private int _scoringGroup_Id;

		/// <summary>
		/// Rank 2 key field. The constraint in GetConstraints names ScoringGroup_Id only, not this
		/// column.
		/// </summary>
		[ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 2)]
		public int BoardNumber
		{
			get
			{
				return _boardNumber;
			}
			set
			{
				_boardNumber = value;
			}
		}
		private int _boardNumber;

		// ===================================================================================
		// Value Field Definition
		// ===================================================================================
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 11)]
		public string NorthSpades
		{
			get
			{
				return _northSpades;
			}
			set
			{
				_northSpades = value;
			}
		}
		/// <summary>
		/// Each of the sixteen holding fields, this one included, holds the text that ToSuitString
		/// produced from a BridgeHandrecord card value, or null until set. GetHandrecord passes it
		/// to ToCardEnum to rebuild the card value.
		/// </summary>
		private string _northSpades;

		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 12)]
		public string NorthHearts
		{
			get
			{
				return _northHearts;
			}
			set
			{
				_northHearts = value;
			}
		}
		private string _northHearts;

		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 13)]
		public string NorthDiamonds
		{
			get
			{
				return _northDiamonds;
			}
			set
			{
				_northDiamonds = value;
			}
		}
		private string _northDiamonds;

		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 14)]
		public string NorthClubs
		{
			get
			{
				return _northClubs;
			}
			set
			{
				_northClubs = value;
			}
		}
		private string _northClubs;

		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 15)]
		public string EastSpades
		{
			get
			{
				return _eastSpades;
			}
			set
			{
				_eastSpades = value;
			}
		}
		private string _eastSpades;

		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 16)]
		public string EastHearts
		{
			get
			{
				return _eastHearts;
			}
			set
			{
				_eastHearts = value;
			}
		}
		private string _eastHearts;

		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 17)]
		public string EastDiamonds
		{
			get
			{
				return _eastDiamonds;
			}
			set
			{
				_eastDiamonds = value;
			}
		}
		private string _eastDiamonds;

		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 18)]
		public string EastClubs
		{
			get
			{
				return _eastClubs;
			}
			set
			{
				_eastClubs = value;
			}
		}
		private string _eastClubs;

		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 19)]
		public string SouthSpades
		{
			get
			{
				return _southSpades;
			}
			set
			{
				_southSpades = value;
			}
		}
		private string _southSpades;

		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 20)]
		public string SouthHearts
		{
			get
			{
				return _southHearts;
			}
			set
			{
				_southHearts = value;
			}
		}
		private string _southHearts;

		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 21)]
		public string SouthDiamonds
		{
			get
			{
				return _southDiamonds;
			}
			set
			{
				_southDiamonds = value;
			}
		}
		private string _southDiamonds;

		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 22)]
		public string SouthClubs
		{
			get
			{
				return _southClubs;
			}
			set
			{
				_southClubs = value;
			}
		}
		private string _southClubs;

		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 23)]
		public string WestSpades
		{
			get
			{
				return _westSpades;
			}
			set
			{
				_westSpades = value;
			}
		}
		private string _westSpades;

		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 24)]
		public string WestHearts
		{
			get
			{
				return _westHearts;
			}
			set
			{
				_westHearts = value;
			}
		}
		private string _westHearts;

		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 25)]
		public string WestDiamonds
		{
			get
			{
				return _westDiamonds;
			}
			set
			{
				_westDiamonds = value;
			}
		}
		private string _westDiamonds;

		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 26)]
		public string WestClubs
		{
			get
			{
				return _westClubs;
			}
			set
			{
				_westClubs = value;
			}
		}
		private string _westClubs;

		/// <summary>
		/// Every trick count starts at NoDoubleDummyValue, which HasHandEvaluationData reads as an
		/// unset row.
		/// </summary>
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 27)]
		public int dd_NorthSpades { get; set; } = NoDoubleDummyValue;

		/// <summary>
		/// Ranks 27 to 46 run North, East, South, West, each in the order spades, hearts, diamonds,
		/// clubs, no trump. ValueFieldNamesList, both persistable objects and the BridgeHandrecord
		/// constructor keep that same order.
		/// </summary>
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 28)]
		public int dd_NorthHearts { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 29)]
		public int dd_NorthDiamonds { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 30)]
		public int dd_NorthClubs { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 31)]
		public int dd_NorthNoTrump { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 32)]
		public int dd_EastSpades { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 33)]
		public int dd_EastHearts { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 34)]
		public int dd_EastDiamonds { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 35)]
		public int dd_EastClubs { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 36)]
		public int dd_EastNoTrump { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 37)]
		public int dd_SouthSpades { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 38)]
		public int dd_SouthHearts { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 39)]
		public int dd_SouthDiamonds { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 40)]
		public int dd_SouthClubs { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 41)]
		public int dd_SouthNoTrump { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 42)]
		public int dd_WestSpades { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 43)]
		public int dd_WestHearts { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 44)]
		public int dd_WestDiamonds { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 45)]
		public int dd_WestClubs { get; set; } = NoDoubleDummyValue;
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 46)]
		public int dd_WestNoTrump { get; set; } = NoDoubleDummyValue;

		/// <summary>
		/// Last value field, rank 47. It has no initializer, and none of the constructors here set
		/// it, so it keeps its type's default until assigned.
		/// </summary>
		[ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 47)]
		public B3I_Source Source { get; set; }

		// ===================================================================================
		// Constructors
		// ===================================================================================
		public HandRecord()
		{
		}

		/// <summary>
		/// Sets the two key fields that are not auto-increment. Every holding stays null and every
		/// trick count stays at NoDoubleDummyValue.
		/// </summary>
		public HandRecord(int scoringGroupId, int boardNumber) : this()
		{
			ScoringGroup_Id = scoringGroupId;
			BoardNumber = boardNumber;
		}

		public HandRecord(int scoringGroupId, int boardNumber, BridgeHandrecord handrecord)
			: this(scoringGroupId, boardNumber)
		{
			// Holdings are copied first and with no condition, so a record built from a deal with
			// no trick counts still has all sixteen strings.
			NorthSpades = handrecord.NorthSpades.ToSuitString(HandRecord.Cards);
			NorthHearts = handrecord.NorthHearts.ToSuitString(HandRecord.Cards);
			NorthDiamonds = handrecord.NorthDiamonds.ToSuitString(HandRecord.Cards);
			NorthClubs = handrecord.NorthClubs.ToSuitString(HandRecord.Cards);
			EastSpades = handrecord.EastSpades.ToSuitString(HandRecord.Cards);
			EastHearts = handrecord.EastHearts.ToSuitString(HandRecord.Cards);
			EastDiamonds = handrecord.EastDiamonds.ToSuitString(HandRecord.Cards);
			EastClubs = handrecord.EastClubs.ToSuitString(HandRecord.Cards);
			SouthSpades = handrecord.SouthSpades.ToSuitString(HandRecord.Cards);
			SouthHearts = handrecord.SouthHearts.ToSuitString(HandRecord.Cards);
			SouthDiamonds = handrecord.SouthDiamonds.ToSuitString(HandRecord.Cards);
			SouthClubs = handrecord.SouthClubs.ToSuitString(HandRecord.Cards);
			WestSpades = handrecord.WestSpades.ToSuitString(HandRecord.Cards);
			WestHearts = handrecord.WestHearts.ToSuitString(HandRecord.Cards);
			WestDiamonds = handrecord.WestDiamonds.ToSuitString(HandRecord.Cards);
			WestClubs = handrecord.WestClubs.ToSuitString(HandRecord.Cards);

			// Only North's spades count is tested. If it is missing, the constructor returns and
			// all twenty counts stay at NoDoubleDummyValue, which HasHandEvaluationData reports as
			// no data. The other nineteen counts are read with Value, which throws
			// InvalidOperationException for any that is null, so the source must fill all twenty
			// counts or none.
			if (!handrecord.OptimalTricksNorthSpades.HasValue)
				return;

			// Each count is cast to byte before it is stored in the int property. In an unchecked
			// context a count of 13 stays 13, while 256 would become 0, and 255 would look the
			// same as the unset marker.
			dd_NorthSpades = (byte)handrecord.OptimalTricksNorthSpades.Value;
			dd_NorthHearts = (byte)handrecord.OptimalTricksNorthHearts.Value;
			dd_NorthDiamonds = (byte)handrecord.OptimalTricksNorthDiamonds.Value;
			dd_NorthClubs = (byte)handrecord.OptimalTricksNorthClubs.Value;
			dd_NorthNoTrump = (byte)handrecord.OptimalTricksNorthNoTrump.Value;
			dd_EastSpades = (byte)handrecord.OptimalTricksEastSpades.Value;
			dd_EastHearts = (byte)handrecord.OptimalTricksEastHearts.Value;
			dd_EastDiamonds = (byte)handrecord.OptimalTricksEastDiamonds.Value;
			dd_EastClubs = (byte)handrecord.OptimalTricksEastClubs.Value;
			dd_EastNoTrump = (byte)handrecord.OptimalTricksEastNoTrump.Value;
			dd_SouthSpades = (byte)handrecord.OptimalTricksSouthSpades.Value;
			dd_SouthHearts = (byte)handrecord.OptimalTricksSouthHearts.Value;
			dd_SouthDiamonds = (byte)handrecord.OptimalTricksSouthDiamonds.Value;
			dd_SouthClubs = (byte)handrecord.OptimalTricksSouthClubs.Value;
			dd_SouthNoTrump = (byte)handrecord.OptimalTricksSouthNoTrump.Value;
			dd_WestSpades = (byte)handrecord.OptimalTricksWestSpades.Value;
			dd_WestHearts = (byte)handrecord.OptimalTricksWestHearts.Value;
			dd_WestDiamonds = (byte)handrecord.OptimalTricksWestDiamonds.Value;
			dd_WestClubs = (byte)handrecord.OptimalTricksWestClubs.Value;
			dd_WestNoTrump = (byte)handrecord.OptimalTricksWestNoTrump.Value;
		}

		/// <summary>
		/// Hands the query builder to the base class and sets no key fields, so Id, ScoringGroup_Id
		/// and BoardNumber stay 0 until assigned.
		/// </summary>
		public HandRecord(IQueryBuilder queryBuilder) : base(queryBuilder)
		{
		}

		/// <summary>
		/// Rebuilds only the sixteen holdings. The trick counts, Source and keys are not set on the
		/// returned BridgeHandrecord, so a round trip through the BridgeHandrecord constructor
		/// keeps the cards but not the counts.
		/// </summary>
		public BridgeHandrecord GetHandrecord()
		{
			return new BridgeHandrecord() {
				NorthSpades = NorthSpades.ToCardEnum(HandRecord.Cards),
				NorthHearts = NorthHearts.ToCardEnum(HandRecord.Cards),
				NorthDiamonds = NorthDiamonds.ToCardEnum(HandRecord.Cards),
				NorthClubs = NorthClubs.ToCardEnum(HandRecord.Cards),
				EastSpades = EastSpades.ToCardEnum(HandRecord.Cards),
				EastHearts = EastHearts.ToCardEnum(HandRecord.Cards),
				EastDiamonds = EastDiamonds.ToCardEnum(HandRecord.Cards),
				EastClubs = EastClubs.ToCardEnum(HandRecord.Cards),
				SouthSpades = SouthSpades.ToCardEnum(HandRecord.Cards),
				SouthHearts = SouthHearts.ToCardEnum(HandRecord.Cards),
				SouthDiamonds = SouthDiamonds.ToCardEnum(HandRecord.Cards),
				SouthClubs = SouthClubs.ToCardEnum(HandRecord.Cards),
				WestSpades = WestSpades.ToCardEnum(HandRecord.Cards),
				WestHearts = WestHearts.ToCardEnum(HandRecord.Cards),
				WestDiamonds = WestDiamonds.ToCardEnum(HandRecord.Cards),
				WestClubs = WestClubs.ToCardEnum(HandRecord.Cards),
			};
		}

		public bool HasHandEvaluationData()
		{
			// Relies on the constructor setting all twenty counts or none, so the North spades
			// count stands for the whole set. A record whose counts were assigned one by one,
			// leaving dd_NorthSpades unset, reads as unevaluated.
			return dd_NorthSpades != HandRecord.NoDoubleDummyValue;
		}

		// ===================================================================================
		// Database Related Methods 
		// ===================================================================================
		public object PersistableObject
		{
			get
			{
				// Each member name equals a DatabaseFieldName from AllFieldnamesList, plus
				// CreateDate and ModifyDate, which neither field list names. A renamed or added
				// column must be changed here, in PersistableObjectForInsert and in the matching
				// field list together.
				return new {
					NorthSpades = NorthSpades,
					NorthHearts = NorthHearts,
					NorthDiamonds = NorthDiamonds,
					NorthClubs = NorthClubs,
					EastSpades = EastSpades,
					EastHearts = EastHearts,
					EastDiamonds = EastDiamonds,
					EastClubs = EastClubs,
					SouthSpades = SouthSpades,
					SouthHearts = SouthHearts,
					SouthDiamonds = SouthDiamonds,
					SouthClubs = SouthClubs,
					WestSpades = WestSpades,
					WestHearts = WestHearts,
					WestDiamonds = WestDiamonds,
					WestClubs = WestClubs,
					dd_NorthSpades = dd_NorthSpades,
					dd_NorthHearts = dd_NorthHearts,
					dd_NorthDiamonds = dd_NorthDiamonds,
					dd_NorthClubs = dd_NorthClubs,
					dd_NorthNoTrump = dd_NorthNoTrump,
					dd_EastSpades = dd_EastSpades,
					dd_EastHearts = dd_EastHearts,
					dd_EastDiamonds = dd_EastDiamonds,
					dd_EastClubs = dd_EastClubs,
					dd_EastNoTrump = dd_EastNoTrump,
					dd_SouthSpades = dd_SouthSpades,
					dd_SouthHearts = dd_SouthHearts,
					dd_SouthDiamonds = dd_SouthDiamonds,
					dd_SouthClubs = dd_SouthClubs,
					dd_SouthNoTrump = dd_SouthNoTrump,
					dd_WestSpades = dd_WestSpades,
					dd_WestHearts = dd_WestHearts,
					dd_WestDiamonds = dd_WestDiamonds,
					dd_WestClubs = dd_WestClubs,
					dd_WestNoTrump = dd_WestNoTrump,
					Source = Source,
					CreateDate = CreateDate,
					ModifyDate = ModifyDate,
					Id = Id,
					ScoringGroup_Id = ScoringGroup_Id,
					BoardNumber = BoardNumber,
				};
			}
		}

		public object PersistableObjectForInsert
		{
			get
			{
				// Carries the same members as PersistableObject, only ordered with ScoringGroup_Id
				// and BoardNumber first. Id is included here as well.
				return new {
					ScoringGroup_Id = ScoringGroup_Id,
					BoardNumber = BoardNumber,
					NorthSpades = NorthSpades,
					NorthHearts = NorthHearts,
					NorthDiamonds = NorthDiamonds,
					NorthClubs = NorthClubs,
					EastSpades = EastSpades,
					EastHearts = EastHearts,
					EastDiamonds = EastDiamonds,
					EastClubs = EastClubs,
					SouthSpades = SouthSpades,
					SouthHearts = SouthHearts,
					SouthDiamonds = SouthDiamonds,
					SouthClubs = SouthClubs,
					WestSpades = WestSpades,
					WestHearts = WestHearts,
					WestDiamonds = WestDiamonds,
					WestClubs = WestClubs,
					dd_NorthSpades = dd_NorthSpades,
					dd_NorthHearts = dd_NorthHearts,
					dd_NorthDiamonds = dd_NorthDiamonds,
					dd_NorthClubs = dd_NorthClubs,
					dd_NorthNoTrump = dd_NorthNoTrump,
					dd_EastSpades = dd_EastSpades,
					dd_EastHearts = dd_EastHearts,
					dd_EastDiamonds = dd_EastDiamonds,
					dd_EastClubs = dd_EastClubs,
					dd_EastNoTrump = dd_EastNoTrump,
					dd_SouthSpades = dd_SouthSpades,
					dd_SouthHearts = dd_SouthHearts,
					dd_SouthDiamonds = dd_SouthDiamonds,
					dd_SouthClubs = dd_SouthClubs,
					dd_SouthNoTrump = dd_SouthNoTrump,
					dd_WestSpades = dd_WestSpades,
					dd_WestHearts = dd_WestHearts,
					dd_WestDiamonds = dd_WestDiamonds,
					dd_WestClubs = dd_WestClubs,
					dd_WestNoTrump = dd_WestNoTrump,
					Source = Source,
					CreateDate = CreateDate,
					ModifyDate = ModifyDate,
					Id = Id,
				};
			}
		}

		public override Object HashKey
		{
			get
			{
				// This is a value tuple, so keys compare by ScoringGroup_Id and BoardNumber alone:
				// group 3, board 5 gives (3, 5) whatever Id or holdings each record has.
				return (ScoringGroup_Id, BoardNumber);
			}
		}

		// ===================================================================================
		// Static Table Descriptor Methods
		// ===================================================================================
		public static IEnumerable<DbFieldsInformation> KeyFieldNamesList()
		{

			// Lists the three key fields in FieldRank order, as a new list on each call. Each
			// entry repeats the name in both arguments, and the methods below read only
			// DatabaseFieldName.
			return new List<DbFieldsInformation> {
				new DbFieldsInformation("Id", "Id"),
				new DbFieldsInformation("ScoringGroup_Id", "ScoringGroup_Id"),
				new DbFieldsInformation("BoardNumber", "BoardNumber"),
			};
		}

		public static string AllKeyFieldsEnumerationString()
		{

			// Joins the key column names with commas, passing "[" and "]" as the wrapping
			// arguments, the same pair DatabaseFieldInformation uses for FieldSqlName.
			return
				KeyFieldNamesList()
					.Select(keyfield => keyfield.DatabaseFieldName)
					.ToList().ToEnumerationString(",", "[", "]");
		}

		public static IEnumerable<DbFieldsInformation> AllFieldnamesList()
		{

			// Value fields come first, then Id, ScoringGroup_Id and BoardNumber. The two lists
			// share no names, so Union keeps all forty entries.
			return ValueFieldNamesList().Union(KeyFieldNamesList());
		}

		public static string AllFieldsEnumerationString()
		{

			// Builds the column list for all forty fields. It walks AllFieldnamesList in the same
			// way AllFieldValuesEnumerationString does, so the nth column and the nth parameter
			// name refer to the same field.
			return
				AllFieldnamesList()
					.Select(element => element.DatabaseFieldName)
					.ToList().ToEnumerationString(",", "[", "]");
		}

		public static string AllFieldValuesEnumerationString()
		{

			// Uses the same names in the same order, with "@" before each and nothing after. These
			// line up with the member names of the persistable objects, and Id is part of this
			// list too.
			return
				AllFieldnamesList()
					.Select(record => record.DatabaseFieldName)
					.ToList().ToEnumerationString(",", "@", "");
		}

		public static IEnumerable<DbFieldsInformation> ValueFieldNamesList()
		{
			// Lists thirty-seven value fields in FieldRank order 11 to 47: sixteen holdings, then
			// twenty trick counts, then Source.
			return new List<DbFieldsInformation> {
				new DbFieldsInformation("NorthSpades", "NorthSpades"),
				new DbFieldsInformation("NorthHearts", "NorthHearts"),
				new DbFieldsInformation("NorthDiamonds", "NorthDiamonds"),
				new DbFieldsInformation("NorthClubs", "NorthClubs"),
				new DbFieldsInformation("EastSpades", "EastSpades"),
				new DbFieldsInformation("EastHearts", "EastHearts"),
				new DbFieldsInformation("EastDiamonds", "EastDiamonds"),
				new DbFieldsInformation("EastClubs", "EastClubs"),
				new DbFieldsInformation("SouthSpades", "SouthSpades"),
				new DbFieldsInformation("SouthHearts", "SouthHearts"),
				new DbFieldsInformation("SouthDiamonds", "SouthDiamonds"),
				new DbFieldsInformation("SouthClubs", "SouthClubs"),
				new DbFieldsInformation("WestSpades", "WestSpades"),
				new DbFieldsInformation("WestHearts", "WestHearts"),
				new DbFieldsInformation("WestDiamonds", "WestDiamonds"),
				new DbFieldsInformation("WestClubs", "WestClubs"),
				new DbFieldsInformation("dd_NorthSpades", "dd_NorthSpades"),
				new DbFieldsInformation("dd_NorthHearts", "dd_NorthHearts"),
				new DbFieldsInformation("dd_NorthDiamonds", "dd_NorthDiamonds"),
				new DbFieldsInformation("dd_NorthClubs", "dd_NorthClubs"),
				new DbFieldsInformation("dd_NorthNoTrump", "dd_NorthNoTrump"),
				new DbFieldsInformation("dd_EastSpades", "dd_EastSpades"),
				new DbFieldsInformation("dd_EastHearts", "dd_EastHearts"),
				new DbFieldsInformation("dd_EastDiamonds", "dd_EastDiamonds"),
				new DbFieldsInformation("dd_EastClubs", "dd_EastClubs"),
				new DbFieldsInformation("dd_EastNoTrump", "dd_EastNoTrump"),
				new DbFieldsInformation("dd_SouthSpades", "dd_SouthSpades"),
				new DbFieldsInformation("dd_SouthHearts", "dd_SouthHearts"),
				new DbFieldsInformation("dd_SouthDiamonds", "dd_SouthDiamonds"),
				new DbFieldsInformation("dd_SouthClubs", "dd_SouthClubs"),
				new DbFieldsInformation("dd_SouthNoTrump", "dd_SouthNoTrump"),
				new DbFieldsInformation("dd_WestSpades", "dd_WestSpades"),
				new DbFieldsInformation("dd_WestHearts", "dd_WestHearts"),
				new DbFieldsInformation("dd_WestDiamonds", "dd_WestDiamonds"),
				new DbFieldsInformation("dd_WestClubs", "dd_WestClubs"),
				new DbFieldsInformation("dd_WestNoTrump", "dd_WestNoTrump"),
				new DbFieldsInformation("Source", "Source"),
			};
		}

		public string AllValueFieldsEnumerationString()
		{

			// An instance method, though it reads only the static ValueFieldNamesList. It lists
			// the value columns without the three keys, wrapped like the other column lists.
			return
				ValueFieldNamesList()
					.Select(element => element.DatabaseFieldName)
					.ToList().ToEnumerationString(",", "[", "]");
		}

		public override List<ConstraintDefinition> GetConstraints()
		{
			var constraints = new List<ConstraintDefinition>();

			// Defines one foreign key named fkscoringgroup, not unique, from ScoringGroup_Id to
			// ScoringGroup.Id. The last two arguments set CascadeDelete and then CascadeUpdate,
			// and both are true here.
			var constraintDefinition = new ConstraintDefinition("fkscoringgroup", true, false, new List<string> { "ScoringGroup_Id" },
				"ScoringGroup", new List<string> { "Id" }, true, true);
			constraints.Add(constraintDefinition);

			return constraints;
		}

		public override string GetTableName()
		{
			// Returns a bare name, without the brackets the column lists use.
			return "HandRecord";
		}
	}
}
