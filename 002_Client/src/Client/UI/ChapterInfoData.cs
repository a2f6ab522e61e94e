/*
 * Plain data for one chapter cell. ChapterView reads it and writes IsSelected back whenever the
 * selection changes.
 */
namespace Client.UI {
    public class ChapterInfoData {
        public bool IsSelected;
        public bool IsEnabled;
        public int  StarsAchived;
        public int  StarsMax;

        public string ChapterName;
        public string ChapterUid;

        public bool IsChapterMastered;
        public bool IsRewardClaimed;
    }
}
