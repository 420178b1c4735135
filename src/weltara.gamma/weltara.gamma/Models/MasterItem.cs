namespace WeltaRa.Gamma.Models
{
    public enum MasterItemEnum
    {
        Home,
        Purchase,
        Explore,
        Rate
    }
}
