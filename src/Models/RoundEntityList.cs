/*
 * A collection of Round models, built from existing rounds or by grouping movements on round
 * number into one Round per group. GetRound looks up a round by its number.
 */
using System.Collections.Generic;
using System.Linq;


namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class RoundEntityList : ModelList<Round>
    {
        public RoundEntityList() { }

        public RoundEntityList(IEnumerable<Round> rounds) : base(rounds)
        {
        }
        /// <summary>
        /// Groups keep the order in which each round number first appears. For example, movements
        /// for rounds 2, 1, 2 give round 2 with two movements and round 1 with one.
        /// </summary>
        public RoundEntityList(IEnumerable<Movement> movements)
        {
            foreach ((int roundNumber, var movementsByRound) in movements.GroupBy(movement => movement.RoundNumber).Select(movementsByRound => (movementsByRound.Key, movementsByRound.ToList())))
            {
                // Section letter and table number come from the first movement in the group, and
                // the other movements' values are ignored.
                string sectionLetterId = movementsByRound.First().SectionLetterId;
                int tableNumber = movementsByRound.First().TableNumber;
                var round = new Round
                {
                    SectionLetterId = sectionLetterId,
                    TableNumber = tableNumber,
                    RoundNumber = roundNumber,
                    Movements = new MovementEntityList(movementsByRound)
                };
                Add(round);
            }
        }

        /// <summary>
        /// SingleOrDefault returns null when no round has this number, and throws when more than
        /// one round does.
        /// </summary>
        public Round? GetRound(int roundNumber) => this.SingleOrDefault(r => r.RoundNumber == roundNumber);
 
    }
}
