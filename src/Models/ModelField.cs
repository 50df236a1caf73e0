/*
 * Describes database columns and constraints for models: ColumnProperties tags a property with a
 * destination, rank and flags, DatabaseFieldInformation holds a column's name, type and flags and
 * maps the type name to a SQL type, and ConstraintDefinition records a unique or foreign key with
 * its referenced table and cascade flags.
 */
using System;
using System.Collections.Generic;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
	/// <summary>
	/// Only properties may carry this attribute. Any field left unset defaults to false, or to rank
	/// 0.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ColumnProperties : Attribute
	{
		public PropertyDbDestination PropertyDestination;
		public int FieldRank;
		public bool IsPrimaryKey;
		public bool IsAutoIncrement;
		public bool NotNull;
		public bool IsUnique;
		public bool DefaultValueNow;
	}

	//================================================================
	public class DatabaseFieldInformation
	{
		public string FieldSqlName;
		public string FieldName;
		public string FieldType;
		public int? FieldRank;
		public bool IsPrimary;
		public bool IsAutoIncrement;
		public bool NotNull;
		public bool IsUnique;
		public bool DefaultValueNow;

		public DatabaseFieldInformation(string fieldName, string fieldType, int? fieldRank, bool isPrimaryKey = false,
			bool isAutoIncrement = false, bool notNull = false, bool isUnique = false, bool defaultValueNow = false)
		{
			// Wraps the name in brackets, so Id becomes [Id].
			FieldSqlName = "[" + fieldName + "]";
			FieldName = fieldName;
			FieldType = fieldType;
			FieldRank = fieldRank;
			IsPrimary = isPrimaryKey;
			IsAutoIncrement = isAutoIncrement;
			NotNull = notNull;
			IsUnique = isUnique;
			DefaultValueNow = defaultValueNow;
		}

		/// <summary>
		/// Sets FieldName only, so FieldSqlName and FieldType stay null. ToString then gives the
		/// name plus a trailing space, and sqlFieldType falls through to INTEGER.
		/// </summary>
		public DatabaseFieldInformation(string fieldName)
		{
			FieldName = fieldName;
		}

		public override string ToString()
		{
			return FieldName + " " + FieldType;
		}

		public string sqlFieldType
		{
			get
			{
				// Anything not listed, such as Int32 or a null FieldType, maps to INTEGER.
				switch (FieldType)
				{
					case "Boolean":
						return "INTEGER";
					case "DateTime":
						return "DATETIME";
					case "String":
						return "STRING";
					default:
						return "INTEGER";
				}
			}
		}
	}

	//================================================================
	public class ConstraintDefinition
	{
		public string Name;
		public bool IsForeignKey;
		public bool IsUnique;
		public List<string> KeyFields;
		public string ReferenceTable;
		public List<string> ReferenceFields;
		public bool CascadeDelete;
		public bool CascadeUpdate;

		public ConstraintDefinition(string name, bool isForeignKey, bool isUnique, List<string> columnNames,
			string tableName = null, List<string> primaryKeyColumnNames = null, bool cascadeDelete = false, bool cascadeUpdate = false)
		{
			Name = name;
			IsForeignKey = isForeignKey;
			IsUnique = isUnique;
			KeyFields = columnNames;
			ReferenceTable = tableName;
			// A null reference-field list becomes an empty list, while KeyFields keeps whatever
			// list is passed in, null included.
			ReferenceFields = primaryKeyColumnNames ?? new List<string>();
			CascadeUpdate = cascadeUpdate;
			CascadeDelete = cascadeDelete;
		}
	}
}
