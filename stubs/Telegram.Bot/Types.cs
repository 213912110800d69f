// Stand-in for the Telegram.Bot package (14.x/15.x client API), which is not served here:
// the types and members that src/Form1.cs uses, named as the Bot API's JSON in snake case.
namespace Telegram.Bot.Types
{
    public class Chat
    {
        public long Id { get; set; }
        public string Username { get; set; }
        public string LastName { get; set; }
    }

    public class Message
    {
        public Chat Chat { get; set; }
        public string Text { get; set; }
    }
}

namespace Telegram.Bot.Types.Enums
{
    public enum UpdateType { Message }

    /// <summary>
    /// Only Default here; the package also has Markdown and Html.
    /// </summary>
    public enum ParseMode { Default }
}

namespace Telegram.Bot.Types.ReplyMarkups
{
    public class KeyboardButton
    {
        public KeyboardButton(string text) { Text = text; }

        public string Text { get; }
    }

    public class ReplyKeyboardMarkup
    {
        public KeyboardButton[][] Keyboard { get; set; }
    }
}

namespace Telegram.Bot.Args
{
    public class MessageEventArgs : System.EventArgs
    {
        public MessageEventArgs(Types.Message message) { Message = message; }

        public Types.Message Message { get; }
    }
}
