/*
 * Source page kinds, with Other as the zero default.
 */
namespace Client.UI
{
    public enum FromPage
    {
        Other,
        News,
        DailyEvent,
        HeroLevelUp,
        Post
    }
}
