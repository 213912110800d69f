/*
 * Runs a Telegram chat bot from a small Windows Forms window. The constructor starts long polling,
 * and every incoming message goes to one handler that compares its text with fixed button labels.
 * Most branches send a canned reply with a reply keyboard whose labels are themselves branch
 * conditions, so the keyboards form a menu tree: client type, then tax topic or tax system and
 * activity, then a question. Answers for each chat are kept in chatData under (chat id, field
 * name) keys, written by button branches and by the free-text fallback, and read back when the
 * question is forwarded to a fixed chat. Order matters: the fallback fills name, then phone, then
 * question, so the question button must clear those slots first.
 */
using System;
using System.Collections.Concurrent;
using System.Windows.Forms;
using Telegram;
using Telegram.Bot;
using Telegram.Bot.Args;
using Telegram.Bot.Types;
using Telegram.Bot.Types.Enums;
using Telegram.Bot.Types.ReplyMarkups;

namespace бот
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Static, so every Form1 instance shares one client; the constructor reassigns it each
        /// time a form is created.
        /// </summary>
        static TelegramBotClient BOT;
        string number = "";
        string Last_Name="";
        /// <summary>
        /// Public and read only by button1_Click, which copies it onto the button caption.
        /// </summary>
        public string text="no";
        string name = "";
        string clientKind = "";
        string tax = "";
        string activity = "";
        string question="";
        /// <summary>
        /// Answers for each chat, keyed by (chat id, field name). Tuple compares by value, so a new
        /// Tuple.Create with the same id and name finds the same entry. Entries are never removed
        /// and last as long as the form. ConcurrentDictionary lets overlapping handler runs read
        /// and write it without an explicit lock.
        /// </summary>
        private readonly ConcurrentDictionary<Tuple<long, string>, string> chatData = new ConcurrentDictionary<Tuple<long, string>, string>();
        /// <summary>
        /// Builds the designer controls first: label1 is set at the end of the constructor and
        /// would still be null before InitializeComponent.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            
            // Every send in the handler goes through this one static client.
            BOT = new TelegramBotClient("YOUR_BOT_TOKEN");
            // The handler is attached before polling starts, so it is in place when the first
            // update arrives.
            BOT.OnMessage += BotOnMessageReceived;
            // Asks only for message updates, so other update kinds, such as callback queries,
            // never reach the handler.
            BOT.StartReceiving(new[] { UpdateType.Message });
            // Replaces the designer caption once StartReceiving has returned.
            label1.Text = "Чат бот работает";
          
        }

        /// <summary>
        /// Wired to Load in the designer but does nothing; all startup work happens in the
        /// constructor.
        /// </summary>
        public void Form1_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Dispatches on the exact message text with case-sensitive string equality. The first
        /// matching branch wins, and any text that matches no label falls through to the free-text
        /// branch at the end. As async void, it is not waited on by the event source, so it returns
        /// at its first await and a later message can be handled while an earlier send is still
        /// pending.
        /// </summary>
        public async void BotOnMessageReceived(object sender, MessageEventArgs messageEventArgs)
        {
            // Every branch reads its Text and Chat from this one message.
            var msg = messageEventArgs.Message;
            // Instance field shared by all chats: after each message it holds the username of the
            // latest sender, from whichever chat that was.
            name = msg.Chat.Username;
            // The start command shows the main menu and tells a fixed chat that someone started
            // the bot.
            if (msg.Text== "/start")
            {
                // Main menu: each inner array is one keyboard row, here 2, 2 and 1 buttons. The
                // same layout is rebuilt in the send-question and back-to-start branches, so
                // changing a label means editing all three copies and the matching else-if
                // condition.
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Ваш вопрос"),
                    new KeyboardButton("Контакты")
                   
                  },
                    new[]
                    {
                        new KeyboardButton("Услуги консультирования"),
                        new KeyboardButton("Информация")
                    },
                    new[]
                   {
                    new KeyboardButton("Стоимость услуги консультирования"),
                   }
                };
                var keyboard = am;
                // Neither this send nor the next is awaited, so the handler ends without waiting
                // for them. A user with no username gives just "@", because concatenating a null
                // string adds nothing.
                BOT.SendTextMessageAsync(1050854374, "Новый учасник @" + msg.Chat.Username);
                // Greets by the chat's last name; when that is null the text starts with " , ".
                // The false, false, 0 arguments keep the library defaults for link preview,
                // notification and reply id, which lets the keyboard be passed in the reply-markup
                // position.
                BOT.SendTextMessageAsync(msg.Chat.Id, msg.Chat.LastName + " , здравствуйте, Вас приветствует чат-бот Налогового консультанта НК-Консалт Беларусь - Петрова Ивана Сергеевича. Мы поможем принять правильное для Вас решение по налоговым вопросам. Когда нужна консультация?" +
                     "\n• возникли вопросы необходимости расчет, уплаты или возврата налога;" + "\n• решили начать собственный бизнес;" + "\n• при ведении бухгалтерского или налогового учета;" + "\n• возникли разногласия по налоговым вопросам;" +
                    "\n• при независимой оценке соблюдения налогового законодательства.", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "Контакты")
            {
                // Plain text with no keyboard, so the keyboard the user already has stays on
                // screen.
                await BOT.SendTextMessageAsync(msg.Chat.Id, "\nТелефон:\n• +375-00-000-00-01\n• +375-00-000-00-02" +
                 "\n• +375-00-000-00-03 ( платная консультация on-line)" + "\nЕ-mail: info@consultant.example" +
                   "\nСайт: https://consultant.example/");
            }
            else if (msg.Text =="Услуги консультирования")
            {
                await BOT.SendTextMessageAsync(msg.Chat.Id, "• Консультирование клиентов по налоговым вопросам;" + 
                    "\n• Ведение бухгалтерского и налогового учета;" + "\n• Проведение независимой оценки соблюдения налогового законодательства;" +
                     "\n• Представительство от имени клиента по налоговым вопросам.");
        }
        else if (msg.Text == "Информация")
            {
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Петров Иван Сергеевич – квалифицированный налоговый консультант в Республике Беларусь." +
                  "\n\nОбладает знаниями в области налогообложения, бухгалтерского учета и юриспруденции, поможет своевременно принять правильное для вас решение по налоговым вопросам." +
                  "\n\nИП Петров Иван Сергеевич осуществляет свою деятельность с декабря 2004г." +
                 "Квалификационный аттестат налогового консультанта №0000000 от 10.05.2018г, выданный Министерством по налогам и сборам Республики Беларусь, подтверждает право на оказание услуг по налоговому консультированию. " +
                 "Деятельность консультанта застрахована.\n\nПодробнее вы можете узнать на сайте https://consultant.example/");
            }
            else if (msg.Text == "Оплата через qr-код")
            {
                // Reached from the payment keyboard that the price branch builds. Like the next
                // two payment branches, it only sends text.
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Возможна оплата через qr-код,который будет отправлен клиенту после оказания услуги.");
            }
            else if (msg.Text == "Оплата в учреждении банка")
            {
                // Fixed payment instructions. Nothing is stored for the chat, so these branches do
                // not affect the question flow.
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Для оплаты специалисту банка необходимо сообщить:" +
                 "\n• Получателя платежа: ИП Петров Иван Сергеевич;" +
                 "\n• Назначение платежа: Консультирование;" +
                 "\n• Номер счет-фактуры;" +
                 "\n• Банковские реквизиты получателя: расчетный счет BY00AKBB00000000000000000000"+
                 " в филиале ОАО «АСБ Беларусбанк», г. Минск, код AKBBBY2X, МФО 153001795."+
                 "\n• Данные Плательщика: Вашу Фамилию, имя, отчество и адрес;"+
                 "\n• Сумму платежа согласно счет-фактуры.");
            }
            else if (msg.Text == "Оплата с помощью системы ЕРИП")
            {
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Для оплаты услуги налогового консультирования в системе ЕРИП следуйте по следующим подразделам Дерева ЕРИП:" +
                  "\n\nСистема «Расчет» — > Прочие платежи — > Товары, работы и услуги — >  Могилёв — >  ИП Петров И.С. -> Консультационные услуги."+
                  "\nДалее Вам нужно будет ввести номер выставленной счет-фактуры, Данные платежа: Ф.И.О., адрес и сумму к оплате."+
                  "\n\nВозможно также произвести платеж в системе ЕРИП воспользовавшись поиском услуг, выбрав одну из нижеперечисленных позиций:"+
                  "\n\n— Название услуги – Консультационные услуги;"+
                  "\n— УНП получателя – 000000000;"+
                  "\n— Счет получателя – BY00AKBB00000000000000000000;"+
                  "\n— Название получателя – ИП Петров И.С.;"+ "\n— Номер услуги – 0000000.");
            }
            else if (msg.Text=="Стоимость услуги консультирования")
            {
                // Price submenu: one payment option per row, then a back-to-start row. Each label
                // matches a payment branch above or the reset branch below.
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Оплата в учреждении банка"),
   
                  },
                  new[]
                  {

                   new KeyboardButton("Оплата с помощью системы ЕРИП"),
                  },
                  new[]
                  {

                   new KeyboardButton("Оплата через qr-код"),
                  },
                  new[]
                  {

                   new KeyboardButton("К началу"),
                  }
                };
                var keyboard = am;
                // The price reply carries the payment keyboard, and that keyboard is how the
                // payment branches become reachable.
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Стоимость услуги консультирования от 27 руб.", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text =="Ваш вопрос")
            {

                // Starts the question flow by clearing name, phone and activity for this chat.
                // This re-arms the free-text fallback, so the next unmatched text becomes the
                // name. clientKind, tax and question are not cleared here and keep earlier values
                // until a later button or text overwrites them.
                SetChatValue(msg.Chat.Id, nameof(Last_Name), "");
                SetChatValue(msg.Chat.Id, nameof(number), "");
                SetChatValue(msg.Chat.Id, nameof(activity), "");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Подтвердить"),
                    new KeyboardButton("К началу"),
                  }
                };
                var keyboard = am;
                // Asks for a name. The user types it as free text, which the fallback stores, and
                // then taps the confirm button to go on.
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Как к вам обращаться", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "Подтвердить")
            {
                // Confirm step: asks for a phone number. The fallback stores the reply as number
                // only if a name was typed first; otherwise the phone text fills the name slot.
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Далее"),
                    new KeyboardButton("К началу"),

                  }
                };
                var keyboard = am;
                 await BOT.SendTextMessageAsync(msg.Chat.Id, "Введите ваш телефон для связи",Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "Далее")
            {
                // Client-type choice: three kinds in one row plus back to start. Each kind stores
                // clientKind and opens its own next keyboard.
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Физическим лицом"),
                    new KeyboardButton("Индивидуальным предпринимателем"),
                    new KeyboardButton("Юридическим лицом")
                  },
                  new[]
                  {

                   new KeyboardButton("К началу"),
                  },

                };
                var keyboard = am;
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Вы являетесь:", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);

            }
            else if (msg.Text == "Физическим лицом")
            {
                // Private person: stores the kind, then offers tax topics. Those branches store
                // the topic under the tax key and go straight to the question prompt, so no
                // activity is asked and activity stays as cleared by the question button.
                SetChatValue(msg.Chat.Id, nameof(clientKind), "Клинет является физическим лицом");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Подоходного налога"),
                    new KeyboardButton("Налога на недвижимость"),
                    new KeyboardButton("Земельного налога"),
                    new KeyboardButton("Другое"),
                  },
                  new[]
                  {

                   new KeyboardButton("К началу"),
                  },

                };
                var keyboard = am;
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Вы хотите получить консультацию по вопросу начисления и уплаты:",
                     Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);

            }
            else if (msg.Text == "Индивидуальным предпринимателем")
            {
                // Individual entrepreneur: stores the kind and offers five tax-system buttons.
                // Each is handled by a branch that stores the system under tax and then shows the
                // activity keyboard.
                SetChatValue(msg.Chat.Id, nameof(clientKind), "Клинет является индивидуальным предпренимателем");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Уплата единого налога"),
                    new KeyboardButton("Общая система (подоходный налог)"),
                  },
                  new[]
                  {
                    new KeyboardButton("УСН (без НДС)"),
                    new KeyboardButton("УСН (с НДС)")
                  },
                  new[]
                  {
                    new KeyboardButton("Прочее (ремесленник, самозанятый)")
                  },
                    new[]
                  {

                   new KeyboardButton("К началу"),
                  },

        };
                var keyboard = am;

                await BOT.SendTextMessageAsync(msg.Chat.Id, "Применяемая система налогообложения:",
                     Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);

            }
            else if (msg.Text == "Уплата единого налога")
            {
                // All five tax-system branches rebuild the same activity keyboard (two rows of
                // three plus back to start). A label change must be copied to all five and to the
                // six activity branches that match those labels.
                SetChatValue(msg.Chat.Id, nameof(tax), "Применяемая система налогообложения: уплата единого налога");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Производство"),
                    new KeyboardButton("Розничная торговля"),
                    new KeyboardButton("Оптовая торговля")
                  },
                  new[]
                  {
                    new KeyboardButton("Услуги"),
                    new KeyboardButton("Транспорт"),
                    new KeyboardButton("Прочее")
                  },
                  new[]
                {
                 new KeyboardButton("К началу"),
                },

                };
                var keyboard = am;
                // Not awaited, unlike most replies; the other four tax-system branches send the
                // same way.
                BOT.SendTextMessageAsync(msg.Chat.Id, "Укажите вид Вашей деятельности:", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);

            }
            else if (msg.Text == "Общая система (подоходный налог)")
            {
                // Also reached from the legal-entity keyboard, which reuses this label.
                SetChatValue(msg.Chat.Id, nameof(tax), "Применяемая система налогообложения: общая система (подоходный налог)");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Производство"),
                    new KeyboardButton("Розничная торговля"),
                    new KeyboardButton("Оптовая торговля")
                  },
                  new[]
                  {
                    new KeyboardButton("Услуги"),
                    new KeyboardButton("Транспорт"),
                    new KeyboardButton("Прочее")
                  },
                  new[]
                  {
                  new KeyboardButton("К началу"),
                  },

                };
                var keyboard = am;
                BOT.SendTextMessageAsync(msg.Chat.Id, "Укажите вид Вашей деятельности:", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "УСН (без НДС)")
            {
                SetChatValue(msg.Chat.Id, nameof(tax), "Применяемая система налогообложения: упрощенная система налогообложения (без НДС)");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Производство"),
                    new KeyboardButton("Розничная торговля"),
                    new KeyboardButton("Оптовая торговля")
                  },
                  new[]
                  {
                    new KeyboardButton("Услуги"),
                    new KeyboardButton("Транспорт"),
                    new KeyboardButton("Прочее")
                  },
                  new[]
                  {
                  new KeyboardButton("К началу"),
                  },
             
                };
                var keyboard = am;
                BOT.SendTextMessageAsync(msg.Chat.Id, "Укажите вид Вашей деятельности:", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "УСН (с НДС)")
            {
                SetChatValue(msg.Chat.Id, nameof(tax), "Применяемая система налогообложения: упрощенная система налогообложения (с НДС)");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Производство"),
                    new KeyboardButton("Розничная торговля"),
                    new KeyboardButton("Оптовая торговля")
                  },
                  new[]
                  {
                    new KeyboardButton("Услуги"),
                    new KeyboardButton("Транспорт"),
                    new KeyboardButton("Прочее")
                  },
                  new[]
                  {
                  new KeyboardButton("К началу"),
                  },

                };
                var keyboard = am;
                BOT.SendTextMessageAsync(msg.Chat.Id, "Укажите вид Вашей деятельности:", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "Прочее (ремесленник, самозанятый)")
            {
                // Only the entrepreneur keyboard has this label. The plain "Прочее" button on the
                // legal-entity keyboard matches the activity branch further down instead.
                SetChatValue(msg.Chat.Id, nameof(tax), "Применяемая система налогообложения : прочее ");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Производство"),
                    new KeyboardButton("Розничная торговля"),
                    new KeyboardButton("Оптовая торговля")
                  },
                  new[]
                  {
                    new KeyboardButton("Услуги"),
                    new KeyboardButton("Транспорт"),
                    new KeyboardButton("Прочее")
                  },
                  new[]
                  {
                  new KeyboardButton("К началу"),
                  },

                };
                var keyboard = am;
                BOT.SendTextMessageAsync(msg.Chat.Id, "Укажите вид Вашей деятельности:", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "Производство")
            {
                // Activity values begin with a newline because the forwarded summary appends
                // activity straight after tax, with no separator of its own.
                SetChatValue(msg.Chat.Id, nameof(activity), "\nВид деятельности : производство");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Отправить вопрос"),
                    new KeyboardButton("К началу"),

                  }
                };
                var keyboard = am;
                // Question prompt. The next unmatched text is stored as question only when name
                // and phone are both non-empty.
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Введите ваш вопросодним сообщением", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "Розничная торговля")
            {
                SetChatValue(msg.Chat.Id, nameof(activity), "\nВид деятельности : розничная торговля");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Отправить вопрос"),
                    new KeyboardButton("К началу"),

                  }
                };
                var keyboard = am;
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Введите ваш вопросодним сообщением", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "Оптовая торговля")
            {
                SetChatValue(msg.Chat.Id, nameof(activity), "\nВид деятельности : оптовая торговля");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Отправить вопрос"),
                    new KeyboardButton("К началу"),

                  }
                };
                var keyboard = am;
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Введите ваш вопросодним сообщением", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "Услуги")
            {
                SetChatValue(msg.Chat.Id, nameof(activity), "\nВид деятельности : услуги");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Отправить вопрос"),
                    new KeyboardButton("К началу"),

                  }
                };
                var keyboard = am;
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Введите ваш вопросодним сообщением", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "Транспорт")
            {
                SetChatValue(msg.Chat.Id, nameof(activity), "\nВид деятельности : транспорт");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Отправить вопрос"),
                    new KeyboardButton("К началу"),

                  }
                };
                var keyboard = am;
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Введите ваш вопросодним сообщением", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "Прочее")
            {
                // Shared label. When pressed on the legal-entity keyboard it lands here too: it
                // stores an activity and goes to the question prompt without setting tax, so tax
                // keeps whatever this chat stored before, or stays empty.
                SetChatValue(msg.Chat.Id, nameof(activity), "\nВид деятельности : прочее");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Отправить вопрос"),
                    new KeyboardButton("К началу"),

                  }
                };
                var keyboard = am;
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Введите ваш вопросодним сообщением", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "Юридическим лицом")
            {
                // Legal entity: stores the kind and offers tax systems under the entrepreneur
                // labels, so the same branches handle them.
                SetChatValue(msg.Chat.Id, nameof(clientKind), "Клинет является юридическим лицом");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Общая система (подоходный налог)"),
                    new KeyboardButton("УСН (без НДС)"),
                  },
                  new[]
                  {
                    new KeyboardButton("УСН (с НДС)"),
                    new KeyboardButton("Прочее"),
                  },
                  new[]
                  {
                  new KeyboardButton("К началу"),
                  },


                };
                var keyboard = am;
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Применяемая система налогообложения:", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);

            }
            else if (msg.Text == "Подоходного налога")
            {
                // A private person's topic goes under the tax key, the same key the tax-system
                // branches use, so it appears in the same place in the summary.
                SetChatValue(msg.Chat.Id, nameof(tax), "Клиент хочет консультацию по вопросу начисления и уплаты : подоходного налога");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Отправить вопрос"),
                    new KeyboardButton("К началу"),
                  },
               
                };
                var keyboard = am;
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Введите ваш вопрос одним сообщением", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "Налога на недвижимость")
            {
                SetChatValue(msg.Chat.Id, nameof(tax), "Клиент хочет консультацию по вопросу начисления и уплаты : налога на недвижимость");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Отправить вопрос"),
                    new KeyboardButton("К началу"),
                  },

                };
                var keyboard = am;
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Введите ваш вопрос одним сообщением", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "Земельного налога")
            {
                SetChatValue(msg.Chat.Id, nameof(tax), "Клиент хочет консультацию по вопросу начисления и уплаты : земельного налога");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Отправить вопрос"),
                    new KeyboardButton("К началу"),

                  },

                };
                var keyboard = am;
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Введите ваш вопрос одним сообщением", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "Другое")
            {
                // The catch-all topic; like the other topic branches it skips the activity step.
                SetChatValue(msg.Chat.Id, nameof(tax), "Клиент хочет консультацию по вопросу начисления и уплаты : чего то другого");
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Отправить вопрос"),
                    new KeyboardButton("К началу"),

                  }
                };
                var keyboard = am;
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Введите ваш вопрос одним сообщением", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else if (msg.Text == "Отправить вопрос")
            {
                

                // Forwards the collected answers to a fixed chat, then returns the user to the
                // main menu.
                long chatId = msg.Chat.Id;
                // Missing keys read as empty strings, so skipped steps give empty parts instead of
                // an error. Example: a private person picks the income-tax topic and types name A,
                // phone 123 and question Q. The summary is the kind line, the topic line with
                // nothing appended for the cleared activity, then question Q, @username, name A
                // and phone 123.
                await BOT.SendTextMessageAsync(1240182890,GetChatValue(chatId, nameof(clientKind))+"\n"+GetChatValue(chatId, nameof(tax)) + GetChatValue(chatId, nameof(activity)) + "\nВопрос клиента : "+GetChatValue(chatId, nameof(question))+ "\nКлиент : @" + msg.Chat.Username+"\nИмя клиента : "+GetChatValue(chatId, nameof(Last_Name))+"\nНомер телефона : "+GetChatValue(chatId, nameof(number)));
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Ваш вопрос"),
                    new KeyboardButton("Контакты")

                  },
                    new[]
                    {
                        new KeyboardButton("Услуги консультирования"),
                        new KeyboardButton("Информация")
                    },
                    new[]
                   {
                    new KeyboardButton("Стоимость услуги консультирования"),
                   }
                };
                var keyboard = am;
                // Not awaited. It repeats the start greeting and menu but sends no notice to the
                // fixed chat. The stored answers are not cleared after forwarding.
                BOT.SendTextMessageAsync(msg.Chat.Id, msg.Chat.LastName + " , здравствуйте, Вас приветствует чат-бот Налогового консультанта НК-Консалт Беларусь - Петрова Ивана Сергеевича. Мы поможем принять правильное для Вас решение по налоговым вопросам. Когда нужна консультация?" +
                 "\n• возникли вопросы необходимости расчет, уплаты или возврата налога;" + "\n• решили начать собственный бизнес;" + "\n• при ведении бухгалтерского или налогового учета;" + "\n• возникли разногласия по налоговым вопросам;" +
                "\n• при независимой оценке соблюдения налогового законодательства.", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);

            }
            else if (msg.Text =="К началу")
            {
                // Back to start: rebuilds the main menu and leaves stored answers as they are. A
                // fresh question flow depends on the question button to clear them.
                ReplyKeyboardMarkup am = new ReplyKeyboardMarkup();
                am.Keyboard = new[]
                {
                  new[]
                  {
                    new KeyboardButton("Ваш вопрос"),
                    new KeyboardButton("Контакты")

                  },
                    new[]
                    {
                        new KeyboardButton("Услуги консультирования"),
                        new KeyboardButton("Информация")
                    },
                    new[]
                   {
                    new KeyboardButton("Стоимость услуги консультирования"),
                   }
                };
                var keyboard = am;
                // Same greeting as the start command, but without the last name and without the
                // notice to the fixed chat.
                await BOT.SendTextMessageAsync(msg.Chat.Id, "Здравствуйте, Вас приветствует чат-бот Налогового консультанта НК-Консалт Беларусь - Петрова Ивана Сергеевича. Мы поможем принять правильное для Вас решение по налоговым вопросам. Когда нужна консультация?" +
                 "\n• возникли вопросы необходимости расчет, уплаты или возврата налога;" + "\n• решили начать собственный бизнес;" + "\n• при ведении бухгалтерского или налогового учета;" + "\n• возникли разногласия по налоговым вопросам;" +
                "\n• при независимой оценке соблюдения налогового законодательства.", Telegram.Bot.Types.Enums.ParseMode.Default, false, false, 0, keyboard);
            }
            else
            {
                // Free-text fallback: fills the first empty slot, name and then phone. Once both
                // are set, every further text overwrites question, so only the latest text before
                // sending is forwarded. Text that equals a button label never reaches this branch.
                long chatId = msg.Chat.Id;
                // Missing and null values both read as empty, so a new chat that never pressed the
                // question button also starts by filling the name. If Text is null, null is
                // stored, still reads as empty, and the slot stays open.
                if (GetChatValue(chatId, nameof(Last_Name)) =="")
                {
                    SetChatValue(chatId, nameof(Last_Name), msg.Text);
                }else
                {
                    if (GetChatValue(chatId, nameof(number))=="")
                    {
                        SetChatValue(chatId, nameof(number), msg.Text);
                    }else
                    {
                        // Overwrites rather than appends: a question split over several messages
                        // keeps only the last part.
                        SetChatValue(chatId, nameof(question), msg.Text);
                    }
                }
            }

        }
        /// <summary>
        /// Shows the public text field on the button, which is "no" unless other code changes it.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            button1.Text = text;
        }

        /// <summary>
        /// Returns "" both when the key is absent and when null was stored, so callers compare with
        /// "" and never get null.
        /// </summary>
        private string GetChatValue(long chatId, string key)
        {
            string value;
            return chatData.TryGetValue(Tuple.Create(chatId, key), out value) && value != null ? value : "";
        }

        private void SetChatValue(long chatId, string key, string value)
        {
            // The indexer adds or replaces, so pressing the same kind of button again overwrites
            // the earlier choice for that chat.
            chatData[Tuple.Create(chatId, key)] = value;
        }
    }
}
