namespace Polygon
{
    /// <summary>
    /// The viewer's scene: the battle's heroes (Default) or the lobby's prefabs (Lobby).
    /// </summary>
    public enum PolygonMode
    {
        Default,
        Lobby,
    }
}
