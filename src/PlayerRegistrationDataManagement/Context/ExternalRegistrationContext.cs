using BellaLin.Bridgemate3.Infrastructure.Models.EventQueue;
using Microsoft.EntityFrameworkCore;
using PlayerRegistrationDataManagement.Entities;

namespace PlayerRegistrationDataManagement.Context
{
    /// <summary>
    /// The event-queue log, kept in the SQLite file that DatabaseFilePath names.
    /// </summary>
    public class ExternalRegistrationContext : DbContext
    {
        /// <summary>
        /// The log's file; a relative path is taken from the working folder.
        /// </summary>
        public static string DatabaseFilePath { get; set; } = "ExternalRegistration.db";

        public DbSet<EventQueueRecord> EventQueueRecords { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
            => optionsBuilder.UseSqlite($"Data Source={DatabaseFilePath}");

        /// <summary>
        /// Stores the records, each stamped with the current time as CreateDate.
        /// </summary>
        public async Task AddEventQueueRecords(List<EventQueueRecord> records)
        {
            var now = DateTime.Now;
            records.ForEach(record => record.CreateDate = now);
            EventQueueRecords.AddRange(records);
            await SaveChangesAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// The event's records of the given item types, and its movement updates when asked, in
        /// stored order.
        /// </summary>
        public Task<List<EventQueueRecord>> GetEventQueueRecords(string eventGuid, EventQueueItemType[] types,
            bool includeMovementUpdates)
        {
            var itemTypes = types.Cast<EventQueueItemType?>().ToList();
            return EventQueueRecords
                .Where(record => record.EventGuid == eventGuid)
                .Where(record => record.Kind == EventQueueRecordKind.MovementUpdate
                    ? includeMovementUpdates
                    : itemTypes.Contains(record.ItemType))
                .OrderBy(record => record.Id)
                .ToListAsync();
        }

        /// <summary>
        /// Deletes every record of the event.
        /// </summary>
        public async Task<bool> ClearEventQueue(string eventGuid)
        {
            await EventQueueRecords.Where(record => record.EventGuid == eventGuid).ExecuteDeleteAsync()
                .ConfigureAwait(false);
            return true;
        }
    }
}
