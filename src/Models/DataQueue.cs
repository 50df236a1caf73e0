/*
 * Represents one queue entry that names a record by Record_Id, its IdType and its source, with a
 * Processed value, stored in the DataQueue table under an auto-increment Id. The query-builder
 * constructor is the only one, so every instance is created with one.
 */
using BM3Infrastructure.Enums;
using System.Collections.Generic;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
   public class DataQueue : Model, ITableDefinition
   {
      private int _id;
      private IdType _type;
      private B3I_Source _source;
      private int _record_id;
      private int _processed;

      public DataQueue(IQueryBuilder queryBuilder)
         : base(queryBuilder)
      {
      }

      [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 1, IsPrimaryKey = true, IsAutoIncrement = true)]
      public int Id { get => _id; set => _id = value; }

      [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 11)]
      public IdType Type { get => _type; set => _type = value; }

      [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 12)]
      public B3I_Source Source { get => _source; set => _source = value; }

      [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 13)]
      public int Record_Id { get => _record_id; set => _record_id = value; }

      [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, FieldRank = 14)]
      public int Processed { get => _processed; set => _processed = value; }

      /// <summary>
      /// An entry whose Id has not been set has HashKey 0, the same as any other unset entry.
      /// </summary>
      public override object HashKey => Id;

      /// <summary>
      /// The unique Id constraint.
      /// </summary>
      public override List<ConstraintDefinition> GetConstraints()
      {
         List<ConstraintDefinition> constraints = new List<ConstraintDefinition>();
         // The key list holds Id alone, and the name and the empty second list are passed as fixed
         // values.
         ConstraintDefinition constraintDefinition = new ConstraintDefinition("unq_dataqueue_id", false, true, new List<string>() { nameof(Id) },
            null, new List<string>(), false, false);
         constraints.Add(constraintDefinition);
         return constraints;
      }

      public override string GetTableName()
      {
         return "DataQueue";
      }

   }
}
