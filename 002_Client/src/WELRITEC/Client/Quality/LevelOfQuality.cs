/*
 * Three quality levels; Low is 0, Medium 1, High 2.
 */
namespace WELRITEC.Client.Quality
{
    public enum LevelOfQuality
    {
        Low,
        Medium,
        High
    }
}
