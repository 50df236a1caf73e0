/*
 * Models one event row, identified in memory by its Guid string and in the database by an
 * auto-increment Id, and holds the sections that belong to it. SetSections links sections loaded
 * elsewhere by matching their Event_Id to Id and copying Guid onto them, so both should be set
 * first. Only the query-builder constructor creates Sections; the other constructors leave it null
 * until SetSections runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaLin.Framework.Net5.Extensions;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
   public class Event : Model, ITableDefinition
   {
      public static readonly DateTime MinEventDate = new DateTime(2000, 6, 21);

      public static string SqlAlias = "BridgeEvent";

      private int _id;
      private string _guid;
      private string _eventName;
      private int _date;
      private DateTime _startTime;
      private bool _showInApp;

      /// <summary>
      /// Converts the Guid with ToUpperCaseUndashedString and passes the resulting string to the
      /// string constructor.
      /// </summary>
      public Event(Guid guid, string name)
         : this(guid.ToUpperCaseUndashedString(), name)
      {
      }

      public Event(string guid, string name)
         : this()
      {
         Guid = guid;
         EventName = name;
      }

      public Event()
      {
      }

      public Event(IQueryBuilder queryBuilder)
         : base(queryBuilder)
      {
         Sections = new SectionEntityList();
      }

      public override object HashKey => Guid;

      [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 1, IsPrimaryKey = true, IsAutoIncrement = true)]
      public int Id
      {
         get => _id;
         set => _id = value;
      }

      [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 11, NotNull = true, IsUnique = true)]
      public string Guid
      {
         get => _guid;
         // Null is stored as an empty string, so once assigned, Guid and HashKey never read null.
         set
         {
            if (value == null)
               value = string.Empty;

            _guid = value;
         }
      }

      [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 12)]
      public string EventName
      {
         get => _eventName;
         set => _eventName = value;
      }

      [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 13)]
      public int Date
      {
         get => _date;
         set => _date = value;
      }

      [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 14)]
      public DateTime StartTime
      {
         get => _startTime;
         set => _startTime = value;
      }

      [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 15)]
      public bool ShowInApp
      {
         get => _showInApp;
         set => _showInApp = value;
      }

      public SectionEntityList Sections { get; set; }

      /// <summary>
      /// Keeps only sections whose Event_Id matches, and gives them this event's Guid. Set Id
      /// before calling, or no section is kept.
      /// </summary>
      public void SetSections(List<Section> sections)
      {
         // With Id 5 and sections whose Event_Id values are 5, 5 and 7, the first two get this
         // Guid and the third is left unchanged.
         foreach (var section in sections.Where(s => s.Event_Id == Id).ToList())
         {
            section.EventGuid = Guid;
         }

         // The same filter runs again, so the new list holds exactly the sections stamped above.
         Sections = new SectionEntityList(sections.Where(s => s.Event_Id == Id));
      }

      public override List<ConstraintDefinition> GetConstraints()
      {
         // Returns an empty list, so Event declares no constraint.
         return new List<ConstraintDefinition>();
      }

      public override string GetTableName()
      {
         return "Event";
      }
   }

   public class EventEntityList : ModelList<Event>
   {
      public EventEntityList()
      {
      }

      public EventEntityList(IEnumerable<Event> events)
         : base(events)

      {
      }
   }
}
