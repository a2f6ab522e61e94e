namespace Client.UI
{
    /// <summary>
    /// What the mission info screen is opened with: the uid of the mission shown.
    /// </summary>
    public class MissionInfoContext : MainMenuScreenContext
    {
        public string missionUid;
    }
}
