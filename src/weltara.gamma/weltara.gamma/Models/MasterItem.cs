/*
 * Describes an entry with a title, icon text and one of four MasterItemEnum identifiers.
 */
namespace WeltaRa.Gamma.Models
{
    public enum MasterItemEnum
    {
        Home,
        Purchase,
        Explore,
        Rate
    }

    public class MasterItem
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public MasterItemEnum Id { get; set; }
    }
}
