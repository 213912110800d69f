// Stand-in for the Telegram.Bot package (14.x/15.x client API), which is not served here:
// the client that long-polls getUpdates and posts sendMessage to the Bot API over HTTP.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Telegram.Bot.Args;
using Telegram.Bot.Types;
using Telegram.Bot.Types.Enums;
using Telegram.Bot.Types.ReplyMarkups;

namespace Telegram.Bot
{
    public class TelegramBotClient
    {
        static readonly HttpClient Http = new HttpClient();
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() },
            NullValueHandling = NullValueHandling.Ignore
        };
        readonly string baseUrl;

        public TelegramBotClient(string token)
        {
            // Unlike the package, which reads no environment variable, this stub takes the server
            // address from BOT_API_URL when that variable is set.
            baseUrl = (Environment.GetEnvironmentVariable("BOT_API_URL") ?? "https://api.telegram.org") + "/bot" + token + "/";
        }

        public event EventHandler<MessageEventArgs> OnMessage;

        public void StartReceiving(UpdateType[] allowedUpdates)
        {
            var allowed = allowedUpdates.Select(u => u.ToString().ToLowerInvariant()).ToArray();
            Task.Run(async () =>
            {
                long offset = 0;
                while (true)
                {
                    try
                    {
                        var updates = await CallAsync("getUpdates", new Dictionary<string, object>
                        {
                            ["offset"] = offset, ["timeout"] = 10, ["allowed_updates"] = allowed
                        });
                        foreach (var update in updates)
                        {
                            offset = (long)update["update_id"] + 1;
                            if (update["message"] != null)
                                OnMessage?.Invoke(this, new MessageEventArgs(update["message"].ToObject<Message>(JsonSerializer.Create(Settings))));
                        }
                    }
                    catch (Exception)
                    {
                        await Task.Delay(1000);
                    }
                }
            });
        }

        /// <summary>
        /// This stub ignores parseMode, which the package sends as parse_mode; a call that the
        /// server answers with ok false throws a plain Exception here, where the package throws
        /// ApiRequestException.
        /// </summary>
        public async Task<Message> SendTextMessageAsync(long chatId, string text, ParseMode parseMode = ParseMode.Default,
            bool disableWebPagePreview = false, bool disableNotification = false, int replyToMessageId = 0,
            ReplyKeyboardMarkup replyMarkup = null)
        {
            var body = new Dictionary<string, object> { ["chat_id"] = chatId, ["text"] = text };
            if (disableWebPagePreview) body["disable_web_page_preview"] = true;
            if (disableNotification) body["disable_notification"] = true;
            if (replyToMessageId != 0) body["reply_to_message_id"] = replyToMessageId;
            if (replyMarkup != null) body["reply_markup"] = replyMarkup;
            return (await CallAsync("sendMessage", body)).ToObject<Message>(JsonSerializer.Create(Settings));
        }

        async Task<JToken> CallAsync(string method, Dictionary<string, object> body)
        {
            var content = new StringContent(JsonConvert.SerializeObject(body, Settings), Encoding.UTF8, "application/json");
            var response = await Http.PostAsync(baseUrl + method, content);
            var answer = JObject.Parse(await response.Content.ReadAsStringAsync());
            if (!(bool)answer["ok"])
                throw new Exception((string)answer["description"]);
            return answer["result"];
        }
    }
}
