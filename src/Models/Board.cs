/*
 * Models a Board row keyed by section id, table, round and board number. It maps to table "Board"
 * with one constraint over those four columns and another linking to the matching Round row.
 * Besides the stored keys it holds in memory a section letter, a list of board numbers and the
 * board results. The results can be regrouped per board number, and HashKey identifies the
 * instance by letter, table and round only.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BellaLin.Framework.Net5;
using BellaLin.Framework.Net5.Extensions;
using Dapper;
using Microsoft.EntityFrameworkCore;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models;

public class Board : Model,ITableDefinition
{
    private int _section_id;

    #region constructors

    public Board(string sectionLetter, int tableNumber, int roundNumber, IEnumerable<int>? boardNumbers) : this()
    {
        // A null list becomes empty so BoardIds is never null, and ToList then takes its own copy
        // of the given sequence.
        boardNumbers ??= new List<int>();
        SectionLetterId = sectionLetter;
        TableNumber = tableNumber;
        RoundNumber = roundNumber;
        BoardIds = boardNumbers.ToList();
    }

    public Board()
    {
    }

    public Board(IQueryBuilder queryBuilder) : base(queryBuilder)
    {
        
    }

    #endregion constructors

    public string? SectionLetterId { get; set; }
    
    #region primary key

    [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 1)]
    public int Section_Id
    {
        get => _section_id;
        set => _section_id = value;
    } 

    [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 2)]
    public int TableNumber { get; set; }

    [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 3)]
    public int RoundNumber { get; set; }

    [ColumnProperties(PropertyDestination = PropertyDbDestination.KeyField, FieldRank = 4)]
    public int BoardNumber { get; set; }

    #endregion primary key

    public List<int> BoardIds { get; set; } = new();
    public BoardResultEntityList BoardResults { get; set; } = new();

    /// <summary>
    /// BoardNumber is left out, so Boards that differ only in board number share one key.
    /// </summary>
    public override object HashKey => (SectionLetterId, TableNumber, RoundNumber);

    /// <summary>
    /// Groups results by BoardNumber and wraps each group in a fresh list; results on boards 1, 1
    /// and 2 give key 1 with two entries and key 2 with one, and empty results give an empty
    /// dictionary.
    /// </summary>
    public Dictionary<int, BoardResultEntityList> GetBoardResultsByBoard() =>
        BoardResults.GroupBy(boardResult => boardResult.BoardNumber)
            .ToDictionary(grp => grp.Key, grp => new BoardResultEntityList(grp));

    public override string ToString() =>
        $"Section \'{SectionLetterId}\', table {TableNumber}, round {RoundNumber}, boards: {string.Join(",", BoardIds.Select(id => id.ToString()))}";
    
    public override List<ConstraintDefinition> GetConstraints() =>
        new()
        {
            new ConstraintDefinition("unqboards",false,true,
                columnNames:new List<string>(){"Section_Id","TableNumber","RoundNumber","BoardNumber"},
                tableName:null,primaryKeyColumnNames:new List<string>(), false, false),
            new ConstraintDefinition("boardround",true,false,
                columnNames:new List<string>(){"Section_Id","TableNumber","RoundNumber"},
                tableName:"Round",
                primaryKeyColumnNames:new List<string>(){"Section_Id","TableNumber","RoundNumber"}, true, true)
        };

    public override string GetTableName() => "Board";
}
