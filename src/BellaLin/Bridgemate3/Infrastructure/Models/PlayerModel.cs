namespace BellaLin.Bridgemate3.Infrastructure.Models
{
    /// <summary>
    /// A player as read from outside the event database.
    /// </summary>
    public class PlayerModel
    {
        public string PlayerNumberId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        /// <summary>
        /// The first word becomes the first name and the rest the last name; a single word is the
        /// last name.
        /// </summary>
        public void AssignFirstAndLastNames(string name)
        {
            var words = (name ?? string.Empty).Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            FirstName = words.Length > 1 ? words[0] : string.Empty;
            LastName = words.Length > 1 ? words[1] : words.FirstOrDefault() ?? string.Empty;
        }
    }
}
