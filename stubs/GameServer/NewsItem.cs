// Stands in for the game's server: one news item that the stand-in holds (news.json).
namespace GameServerStandIn {

	public class NewsItem {
		public string topic = string.Empty;
		public string content = string.Empty;
		public string secondaryContent = string.Empty;
		public int iconId;
	}
}
