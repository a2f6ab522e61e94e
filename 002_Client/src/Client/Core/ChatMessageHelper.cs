using System.Text.RegularExpressions;

namespace Client.Core
{
    /// <summary>
    /// The chat's text: the nicknames a message mentions ("@Name") are coloured.
    /// </summary>
    public static class ChatMessageHelper
    {
        private const string NickColor = "#FFC800";
        private static readonly Regex Nick = new Regex(@"@\w+");

        public static string ColorNicks(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return Nick.Replace(text, m => "<color=" + NickColor + ">" + m.Value + "</color>");
        }
    }
}
