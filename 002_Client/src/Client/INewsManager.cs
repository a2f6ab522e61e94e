/*
 * The news feed as the screens see it: loading and checking it, the items, whether any is unread,
 * and marking one read.
 */
namespace Client
{
	public interface INewsManager
	{
		IReadOnlyBindType<bool> HasUnreadNews { get; }
		void Init();
		void LoadNewsData();
		void CheckNews();
		NewsData[] GetNews();
		void SetNewsAsRead(int timeStamp);
	}
}
