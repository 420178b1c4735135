/*
 * One entry in a file's option menu and the command it triggers.
 */
namespace WeltaRa.Gamma.Models
{
    public class OptionItem
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public OptionCommand Command { get; set; }
    }
}
