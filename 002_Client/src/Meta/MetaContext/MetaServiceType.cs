/*
 * Names each kind of meta service, with Default as the zero value.
 */
namespace Meta.MetaContext
{
    public enum MetaServiceType
    {
        Default,
        Chat,
        League,
        Mail,
        AvatarFrames,
        BattleItems,
        ReportManager,
        Offers,
        Sparks
    }
}
