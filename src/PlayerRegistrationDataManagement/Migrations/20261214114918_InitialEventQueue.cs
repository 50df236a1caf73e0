/*
 * Creates and drops the EventQueueRecords table that holds the event-queue log in
 * ExternalRegistrationContext's SQLite file. Up declares one column per EventQueueRecord property,
 * with Id as an autoincrementing INTEGER primary key; Down drops the table and every record in it.
 * Enum and bool columns are INTEGER and DateTime columns are TEXT, since SQLite has no separate
 * types for them. Only ItemType and OpponentArtificialResult accept NULL, matching the two
 * nullable properties of the entity.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace PlayerRegistrationDataManagement.Migrations
{
    /// <inheritdoc />
    public partial class InitialEventQueue : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Enums are stored by number: a SetPlayerData item gives ItemType 3 (SaveBoardResult
            // 0, DeleteBoardResult 1, SetPlayerNumber 2, SetPlayerData 3), and a removal mark
            // gives Kind 1. Every TEXT column is NOT NULL. The entity gives string.Empty defaults
            // to the player, address and hand-record strings, but not to EventGuid, SessionGuid or
            // SectionLetters, so a record saved with one of those null is rejected. The
            // Sqlite:Autoincrement annotation makes SQLite hand out ever larger ids and never
            // reuse one, even after ClearEventQueue deletes rows, so ordering by Id keeps insert
            // order.
            migrationBuilder.CreateTable(
                name: "EventQueueRecords",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CreateDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    EventGuid = table.Column<string>(type: "TEXT", nullable: false),
                    SessionGuid = table.Column<string>(type: "TEXT", nullable: false),
                    Kind = table.Column<int>(type: "INTEGER", nullable: false),
                    ItemType = table.Column<int>(type: "INTEGER", nullable: true),
                    ServerId = table.Column<int>(type: "INTEGER", nullable: false),
                    Source = table.Column<int>(type: "INTEGER", nullable: false),
                    TimeStamp = table.Column<DateTime>(type: "TEXT", nullable: false),
                    SectionLetters = table.Column<string>(type: "TEXT", nullable: false),
                    TableNumber = table.Column<int>(type: "INTEGER", nullable: false),
                    RoundNumber = table.Column<int>(type: "INTEGER", nullable: false),
                    BoardNumber = table.Column<int>(type: "INTEGER", nullable: false),
                    PairNS = table.Column<int>(type: "INTEGER", nullable: false),
                    PairEW = table.Column<int>(type: "INTEGER", nullable: false),
                    North = table.Column<int>(type: "INTEGER", nullable: false),
                    East = table.Column<int>(type: "INTEGER", nullable: false),
                    South = table.Column<int>(type: "INTEGER", nullable: false),
                    West = table.Column<int>(type: "INTEGER", nullable: false),
                    IsSwitched = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsIntermediate = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsBackupScore = table.Column<bool>(type: "INTEGER", nullable: false),
                    Level = table.Column<int>(type: "INTEGER", nullable: false),
                    OpponentArtificialResult = table.Column<int>(type: "INTEGER", nullable: true),
                    Denomination = table.Column<int>(type: "INTEGER", nullable: false),
                    Stake = table.Column<int>(type: "INTEGER", nullable: false),
                    Tricks = table.Column<int>(type: "INTEGER", nullable: false),
                    DeclarerDirection = table.Column<int>(type: "INTEGER", nullable: false),
                    LeadCardSuit = table.Column<int>(type: "INTEGER", nullable: false),
                    LeadCardRank = table.Column<int>(type: "INTEGER", nullable: false),
                    Erased = table.Column<bool>(type: "INTEGER", nullable: false),
                    BridgemateMacAddress = table.Column<string>(type: "TEXT", nullable: false),
                    BridgemateConnected = table.Column<bool>(type: "INTEGER", nullable: false),
                    ForceConnectBridgemate = table.Column<bool>(type: "INTEGER", nullable: false),
                    EraseReplacedBridgemateResult = table.Column<bool>(type: "INTEGER", nullable: false),
                    Moment = table.Column<int>(type: "INTEGER", nullable: false),
                    PlayerDirection = table.Column<int>(type: "INTEGER", nullable: false),
                    PlayerNumber = table.Column<string>(type: "TEXT", nullable: false),
                    PlayerFirstName = table.Column<string>(type: "TEXT", nullable: false),
                    PlayerLastName = table.Column<string>(type: "TEXT", nullable: false),
                    Scope = table.Column<int>(type: "INTEGER", nullable: false),
                    ScoringSide = table.Column<int>(type: "INTEGER", nullable: false),
                    SwapPlayersInSubsequentRoundsOnly = table.Column<bool>(type: "INTEGER", nullable: false),
                    ScoringGroupId = table.Column<int>(type: "INTEGER", nullable: false),
                    Handrecord = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Id is the only key or index; no index is created on EventGuid, so the reads
                    // and deletes that filter on it scan the table.
                    table.PrimaryKey("PK_EventQueueRecords", x => x.Id);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling this migration back deletes the whole log, not just the schema.
            migrationBuilder.DropTable(
                name: "EventQueueRecords");
        }
    }
}
