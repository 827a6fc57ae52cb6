/*
 * A SQLite table row for a saved address, keyed by Id.
 */
using SQLite;

namespace AlreVia.Pages.Settings
{
    public class MailAddress
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Digits { get; set; }
        public string FamilyName { get; set; }
    }
}
