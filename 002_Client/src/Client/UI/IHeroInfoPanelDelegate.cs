namespace Client.UI
{
    /// <summary>
    /// The delegate the hero info panels share; each panel's delegate (runes, skins, summary,
    /// equipment, battle items) extends it. No file calls a member of it of its own.
    /// </summary>
    public interface IHeroInfoPanelDelegate
    {
    }
}
