// Stand-in for Telegram's Bot API server, which can't be reached here: it serves getUpdates and
// sendMessage on loopback, queues what a user types as text messages of a private chat, and records
// and prints what the bot sends. Run with the port, then optionally the user's chat id, username and last name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace BotApi
{
    public class BotApiServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly List<JObject> updates = new List<JObject>();
        readonly List<JObject> sent = new List<JObject>();
        long lastUpdateId, lastMessageId;

        public BotApiServer(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    new Thread(() => Handle(context)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        static void Main(string[] args)
        {
            var server = new BotApiServer(args.Length > 0 ? int.Parse(args[0]) : 8081);
            long chatId = args.Length > 1 ? long.Parse(args[1]) : 1;
            string username = args.Length > 2 ? args[2] : "user", lastName = args.Length > 3 ? args[3] : "User";
            Console.WriteLine("Bot API stand-in listening; each line typed is a message from chat " + chatId);
            string line;
            while ((line = Console.ReadLine()) != null)
                server.Post(chatId, username, lastName, line);
        }

        // Queues a text message from a user's private chat, as getUpdates hands it on.
        public void Post(long chatId, string username, string lastName, string text)
        {
            lock (updates)
            {
                // Messages queued here have no sender (from) field, unlike Telegram's, which gives
                // one for every private-chat message.
                var chat = new JObject { ["id"] = chatId, ["type"] = "private", ["username"] = username, ["last_name"] = lastName };
                updates.Add(new JObject
                {
                    ["update_id"] = ++lastUpdateId,
                    ["message"] = NewMessage(chat, text)
                });
                Monitor.PulseAll(updates);
            }
        }

        // Takes the oldest message the bot sent to the chat (chat_id, text, reply_markup), waiting up to the limit.
        public JObject Take(long chatId, TimeSpan limit)
        {
            var until = DateTime.UtcNow + limit;
            lock (sent)
            {
                while (true)
                {
                    var message = sent.FirstOrDefault(m => (long)m["chat_id"] == chatId);
                    if (message != null)
                    {
                        sent.Remove(message);
                        return message;
                    }
                    var left = until - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !Monitor.Wait(sent, left))
                        throw new TimeoutException("Nothing was sent to chat " + chatId);
                }
            }
        }

        JObject NewMessage(JObject chat, string text)
        {
            return new JObject
            {
                ["message_id"] = Interlocked.Increment(ref lastMessageId),
                ["date"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                ["chat"] = chat,
                ["text"] = text
            };
        }

        void Handle(HttpListenerContext context)
        {
            var body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            var args = body.Length > 0 ? JObject.Parse(body) : new JObject();
            foreach (string key in context.Request.QueryString)
                args[key] = context.Request.QueryString[key];
            var method = context.Request.Url.AbsolutePath.Split('/').Last();
            JToken result;
            if (method == "getUpdates")
                result = GetUpdates((long?)args["offset"] ?? 0, (int?)args["timeout"] ?? 0);
            else if (method == "sendMessage")
                result = SendMessage(args);
            else
                result = null;
            var answer = result != null
                ? new JObject { ["ok"] = true, ["result"] = result }
                : new JObject { ["ok"] = false, ["error_code"] = 404, ["description"] = "Not Found" };
            var bytes = Encoding.UTF8.GetBytes(answer.ToString());
            context.Response.StatusCode = result != null ? 200 : 404;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Unlike Telegram's getUpdates, which returns at most 100 updates by default and honours
        /// allowed_updates, this stub ignores both and returns every queued update at or above
        /// offset.
        /// </summary>
        JArray GetUpdates(long offset, int timeout)
        {
            var until = DateTime.UtcNow.AddSeconds(timeout);
            lock (updates)
            {
                updates.RemoveAll(u => (long)u["update_id"] < offset);
                TimeSpan left;
                while (updates.Count == 0 && (left = until - DateTime.UtcNow) > TimeSpan.Zero)
                    Monitor.Wait(updates, left);
                return new JArray(updates);
            }
        }

        /// <summary>
        /// Unlike Telegram, which rejects an empty text or an unknown chat with an error, this stub
        /// accepts any arguments and answers with a message that has no sender and whose chat has
        /// only its id.
        /// </summary>
        JObject SendMessage(JObject args)
        {
            Console.WriteLine("To chat " + args["chat_id"] + ": " + args["text"]);
            foreach (var row in args.SelectTokens("reply_markup.keyboard[*]"))
                Console.WriteLine("  " + string.Join(" ", row.Select(button => "[" + button["text"] + "]")));
            lock (sent)
            {
                sent.Add(args);
                Monitor.PulseAll(sent);
            }
            return NewMessage(new JObject { ["id"] = args["chat_id"] }, (string)args["text"]);
        }
    }
}
