using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using BotApi;
using Newtonsoft.Json.Linq;
using Xunit;
using бот;

namespace Bot.Tests
{
    // Form1.BOT is static: one Form1, as Program creates it, talks to one Bot API stand-in for the whole run.
    public class BotFixture
    {
        public readonly BotApiServer Api;
        public readonly Form1 Form;

        public BotFixture()
        {
            // Binding port 0 lets the OS pick a free loopback port, and the probe is stopped so
            // that the HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Api = new BotApiServer(port);
            // TelegramBotClient reads BOT_API_URL only in its constructor, so the variable is set
            // before Form1, and any client it makes, is created.
            Environment.SetEnvironmentVariable("BOT_API_URL", "http://127.0.0.1:" + port);
            Form = new Form1();
            // The form is shown so that its controls are visible, because Button.PerformClick does
            // nothing on a control that cannot be selected.
            Form.Show();
        }
    }

    public class BotTests : IClassFixture<BotFixture>
    {
        /// <summary>
        /// Chat ids that the tests expect the bot to write to: one for new-user notices and one for
        /// submitted questions.
        /// </summary>
        const long Notices = 1050854374, Questions = 1240182890;
        static readonly string[][] MainKeyboard =
        {
            new[] { "Ваш вопрос", "Контакты" },
            new[] { "Услуги консультирования", "Информация" },
            new[] { "Стоимость услуги консультирования" }
        };
        readonly BotFixture bot;

        public BotTests(BotFixture bot) { this.bot = bot; }

        long Post(long chat, params string[] texts)
        {
            foreach (var text in texts)
                bot.Api.Post(chat, "user" + chat, "Last" + chat, text);
            return chat;
        }

        /// <summary>
        /// Throws TimeoutException, which fails the test, if the bot sends nothing to the chat
        /// within 15 seconds.
        /// </summary>
        JObject Reply(long chat) => bot.Api.Take(chat, TimeSpan.FromSeconds(15));

        /// <summary>
        /// Suits only steps that draw exactly one reply, since a second reply would stay queued and
        /// be taken by the chat's next Reply.
        /// </summary>
        string Ask(long chat, string text)
        {
            Post(chat, text);
            return (string)Reply(chat)["text"];
        }

        /// <summary>
        /// Turns reply_markup.keyboard into rows of button texts so they can be compared exactly; a
        /// reply without a keyboard throws here.
        /// </summary>
        static string[][] Keyboard(JObject message) =>
            message["reply_markup"]["keyboard"].Select(row => row.Select(button => (string)button["text"]).ToArray()).ToArray();

        [Fact]
        public void StartShowsTheBotIsRunning()
        {
            Assert.Equal("Чат бот работает", bot.Form.Controls["label1"].Text);
        }

        [Fact]
        public void StartGreetsTheUserAndTellsTheConsultant()
        {
            // /start is expected to write to the notices chat as well as greet the user; Take
            // filters by chat, so reading Notices first works whichever message the bot sends
            // first.
            Post(101, "/start");
            Assert.Equal("Новый учасник @user101", (string)Reply(Notices)["text"]);
            var greeting = Reply(101);
            Assert.StartsWith("Last101 , здравствуйте, Вас приветствует чат-бот", (string)greeting["text"]);
            Assert.Equal(MainKeyboard, Keyboard(greeting));
        }

        [Theory]
        [InlineData(102, "Контакты", "Е-mail: info@consultant.example")]
        [InlineData(103, "Услуги консультирования", "• Ведение бухгалтерского и налогового учета;")]
        [InlineData(104, "Информация", "Квалификационный аттестат налогового консультанта")]
        [InlineData(105, "Оплата в учреждении банка", "• Получателя платежа: ИП Петров Иван Сергеевич;")]
        [InlineData(106, "Оплата с помощью системы ЕРИП", "— УНП получателя – 000000000;")]
        [InlineData(107, "Оплата через qr-код", "Возможна оплата через qr-код")]
        public void ButtonsAnswerTheirText(long chat, string button, string part)
        {
            // Checks only that the reply contains the given fragment.
            Assert.Contains(part, Ask(chat, button));
        }

        [Fact]
        public void PriceOffersThePaymentMethods()
        {
            Post(108, "Стоимость услуги консультирования");
            var price = Reply(108);
            Assert.Equal("Стоимость услуги консультирования от 27 руб.", (string)price["text"]);
            Assert.Equal(new[]
            {
                new[] { "Оплата в учреждении банка" }, new[] { "Оплата с помощью системы ЕРИП" },
                new[] { "Оплата через qr-код" }, new[] { "К началу" }
            }, Keyboard(price));
        }

        [Fact]
        public void BackToStartGreetsAgain()
        {
            Post(109, "К началу");
            var greeting = Reply(109);
            // Unlike the /start greeting, this one is expected without the user's last name in
            // front.
            Assert.StartsWith("Здравствуйте, Вас приветствует чат-бот", (string)greeting["text"]);
            Assert.Equal(MainKeyboard, Keyboard(greeting));
        }

        [Theory]
        [InlineData(110, "Физическим лицом", "Вы хотите получить консультацию по вопросу начисления и уплаты:", "Земельного налога", null,
            "Клинет является физическим лицом", "Клиент хочет консультацию по вопросу начисления и уплаты : земельного налога")]
        [InlineData(111, "Индивидуальным предпринимателем", "Применяемая система налогообложения:", "Уплата единого налога", "Производство",
            "Клинет является индивидуальным предпренимателем", "Применяемая система налогообложения: уплата единого налога\nВид деятельности : производство")]
        [InlineData(112, "Юридическим лицом", "Применяемая система налогообложения:", "УСН (без НДС)", "Услуги",
            "Клинет является юридическим лицом", "Применяемая система налогообложения: упрощенная система налогообложения (без НДС)\nВид деятельности : услуги")]
        public void QuestionReachesTheConsultant(long chat, string kind, string kindReply, string tax, string activity, string kindLine, string taxLine)
        {
            // Post returns the chat id, so its result feeds Reply directly.
            var ask = Reply(Post(chat, "Ваш вопрос"));
            Assert.Equal("Как к вам обращаться", (string)ask["text"]);
            Assert.Equal(new[] { new[] { "Подтвердить", "К началу" } }, Keyboard(ask));
            // Free text such as the name and the phone must draw no reply, or the next Ask would
            // take that reply instead of the expected prompt.
            Post(chat, "Иван");
            Assert.Equal("Введите ваш телефон для связи", Ask(chat, "Подтвердить"));
            Post(chat, "+375-29-000-00-00");
            var kinds = Reply(Post(chat, "Далее"));
            Assert.Equal("Вы являетесь:", (string)kinds["text"]);
            Assert.Equal(new[] { new[] { "Физическим лицом", "Индивидуальным предпринимателем", "Юридическим лицом" }, new[] { "К началу" } }, Keyboard(kinds));
            Assert.Equal(kindReply, Ask(chat, kind));
            if (activity != null)
            {
                var activities = Reply(Post(chat, tax));
                Assert.Equal("Укажите вид Вашей деятельности:", (string)activities["text"]);
                Assert.Equal(new[] { "Производство", "Розничная торговля", "Оптовая торговля" }, Keyboard(activities)[0]);
                tax = activity;
            }
            var question = Reply(Post(chat, tax));
            Assert.StartsWith("Введите ваш вопрос", (string)question["text"]);
            Assert.Equal(new[] { new[] { "Отправить вопрос", "К началу" } }, Keyboard(question));
            // The question text and the send button go in one call. The greeting taken at the end
            // is the chat's oldest reply, so the question text must draw no reply.
            Post(chat, "Как платить налог?", "Отправить вопрос");
            Assert.Equal(kindLine + "\n" + taxLine + "\nВопрос клиента : Как платить налог?\nКлиент : @user" + chat +
                "\nИмя клиента : Иван\nНомер телефона : +375-29-000-00-00", (string)Reply(Questions)["text"]);
            var greeting = Reply(chat);
            Assert.StartsWith("Last" + chat + " , здравствуйте", (string)greeting["text"]);
            Assert.Equal(MainKeyboard, Keyboard(greeting));
        }

        [Fact]
        public void YourQuestionClearsNamePhoneAndActivityButNotTheQuestion()
        {
            // Of these texts, only the later question reaches the consultant, and the name comes
            // from Пётр, posted after Ваш вопрос. The phone line and the kind and tax lines end up
            // empty. Replies to chat 113 are never taken, which affects nothing because no other
            // test reads that chat.
            Post(113, "Транспорт", "Иван", "+375", "Первый вопрос", "Второй вопрос", "Ваш вопрос", "Пётр", "Отправить вопрос");
            Assert.Equal("\n\nВопрос клиента : Второй вопрос\nКлиент : @user113\nИмя клиента : Пётр\nНомер телефона : ",
                (string)Reply(Questions)["text"]);
        }

        [Fact]
        public void QuestionWithNothingGivenStillReachesTheConsultant()
        {
            Post(114, "Отправить вопрос");
            // With nothing entered first, the kind and tax lines are empty, so the message starts
            // with two newlines.
            Assert.Equal("\n\nВопрос клиента : \nКлиент : @user114\nИмя клиента : \nНомер телефона : ", (string)Reply(Questions)["text"]);
        }

        [Fact]
        public void WindowButtonShowsTheFormText()
        {
            var button = (Button)bot.Form.Controls["button1"];
            // PerformClick runs the click handler synchronously on this thread, so the text can be
            // checked right after.
            button.PerformClick();
            Assert.Equal("no", button.Text);
        }
    }
}
