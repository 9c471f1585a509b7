/*
 * Applies a language code to the app. FillLanguage records the code on VertexAppManager and merges
 * the theme dictionary in the right reading direction. For AR it also sets the ar-SA culture,
 * saves the choice and writes Arabic text for each key into the localization manager, which the
 * rest of the app reads with GetValue. Any other code changes only the theme dictionary and
 * ServerVersion here. App calls it at startup through SetSelectedLanguage.
 */
using System;
using System.Globalization;

namespace SyneTro.Models
{
    /// <summary>
    /// Has no state of its own; everything it changes lives in VertexAppManager, the localization
    /// manager, preferences and the application resources.
    /// </summary>
    public static class Languages
    {
        /// <summary>
        /// SelectedLanguage must not be null, since Equals is called on it, and the match is exact:
        /// AR in upper case selects Arabic, ar does not. ChangeWithApp false adds the login-form
        /// labels to the Arabic texts.
        /// </summary>
        public static void FillLanguage(string SelectedLanguage, bool ChangeWithApp = false, bool IsRestart = false)
        {
            // Recorded on the shared manager even for codes this method has no texts for.
            VertexAppManager.Instance.SelectedLanguage = SelectedLanguage;
            // Arabic reads right to left, so it takes the RTL twin of the theme; merged first,
            // because the ServerVersion line at the end reads AppName and Version from it.
            App.MergeThemeDictionary(SelectedLanguage.Equals("AR"));
            // Arabic branch: culture first, then the saved preference, then the text values.
            if (SelectedLanguage.Equals("AR"))
            {
                // Setting the culture lets the PropertyChanged handler from the App constructor
                // copy it into AppResources.Culture, so generated resource lookups switch to ar-SA
                // too.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.CurrentCulture = new CultureInfo("ar-SA");
                // Saved so the next start reads AR back in SetSelectedLanguage; saving the same
                // value again changes nothing.
                App.SavePreferences("SelectedLanguage", "AR");

                // Login-form labels, set only when ChangeWithApp is false, which is how App calls
                // it at startup; a caller passing true leaves these keys as they are.
                if (!ChangeWithApp)
                {
                    Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Name", "الاسم");
                    Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ID", "الهوية");
                    Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Enter_ID", "أدخل الهوية");
                    Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Enter_password", "أدخل كلمة المرور");
                    Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Enter_Name", "أدخل الاسم");
                    Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ValidId", "الرجاء إدخال رقم تعريف صحيح");
                }
                // Every key from here to the end of the branch is set on each Arabic call with the
                // same fixed values, so calling again rewrites identical text. This first group
                // labels tabs, filters, grouping and sorting.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Quotes", "الاقتباسات");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Chart", "الرسم البياني");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Portfolios", "المحافظ");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("SelectedFilter", "تصفية المحدد");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Grouping", "التجميع");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("SymbolGroup", "مجموعة الرموز");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("PortfolioGroup", "مجموعة المحفظة");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("AssetType", "نوع الأصل");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ResetSorting", "إعادة تعيين الفرز");
                // Labels for trade detail fields such as portfolio, symbol, comment and the open
                // and close prices.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Portfolio", "المحفظة");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Symbol", "رمز");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Comment", "تعليق");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OpenPrice", "فتح السعر");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ClosePrice", "سعر إغلاق");

                // Time-stamp labels for opening and closing a trade.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OpenTimeStamp", "وقت افتتاح الطابع الزمني");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("CloseTimeStamp", "اغلاق الطابع الزمني");


                // Conversion rate label, set on its own between the time-stamp and money groups.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ConversionRate", "سعر التحويل");

                // Money fields of a trade: gross profit in USD, commission, storage, purchase and
                // sale value.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("GrossProfitUSD", "الربح الإجمالي USD");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Commission", "عمولة");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Storage", "تخزين");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("PurchaseValue", "قيمة الشراء");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("SaleValue", "قيمة بيع");
                // Identifiers and size of a request: time, ticket, request ID, type, volume and
                // the volume-weighted open and close prices.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Time", "الوقت");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Ticket", "تذكرة");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("RequestID", "معرف الطلب");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Type", "يكتب");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Volume", "مجلد");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OpenVWAP", "أبن VWAP");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("CloseVWAP", "إغلاق VWAP");

                // Order fields: type, price, expiry, state, entry and exit price and time, profit
                // and balance movements.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OrderType", "نوع الطلب");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Price", "السعر");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Expiration", "انقضاء");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Canceled", "ألغيت");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Executed", "نفذ");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("EntryPrice", "سعر الدخول");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ExitPrice", "سعر الخروج");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ExitTime", "وقت الخروج");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("GrossNetProfit", "الربح الصافي الإجمالي");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Volume", "مجلد");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Deposit", "إيداع");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Credit", "قرض");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Profit", "الربح");
                // Chat texts; the quotation marks in the values are escaped, so they show
                // literally in the message.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("SystemChatMessage", "يُسمح للزملاء فقط بنشر \"الرسائل\" على القناة الخاصة.");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ModeratorChatMessage", "\"يُسمح للمشغلين والزملاء فقط بنشر \"\" رسالة \"\" على القناة الخاصة");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("EnterMessage", "أدخل رسالة ...");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Messages", "رسائل");
                // Connecting status and the logout question that NavigateToHomePage shows in its
                // Yes/No dialog.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Connecting", "جارى الاتصال...");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("LogoutConfirmation", "هل انت متأكد انك تريد تسجيل الخروج؟");
                // Empty-journal text and the approval state labels of an order.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("NoLogs", "لا توجد سجلات على الإطلاق.");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionApproved", "تم الموافقة عليه");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionRejected", "مرفوض");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionPending", "انتظار");
                // Order-type labels, all under keys that start with Option, covering market, limit
                // and stop types for buy and sell.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionMarket", "سوق");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionLimit", "حد");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionStopLimit", "لا تجاوز الحد الأقصى");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionStop", "قف");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionBuy", "اشتري");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionBuyLimit", "الحصول على حد");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionBuyStop", "شراء وقف");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionBuyStopLimit", "شراء وقف الحد");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionSellLimit", "بيع الحد");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionSellStop", "بيع وقف");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionSellStopLimit", "بيع وقف الحد");
                // Execution-mode labels: immediate-or-cancel, fill-or-kill, return and instant
                // deal.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionIOC", "الفوري أو الإلغاء");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionFOK", "أو إلغاء");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionReturn", "عودة");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OptionDeal", "التعامل الفوري");
                // Progress text while a trade request is placed, followed by refusal reasons from
                // the server.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("PlacingTradeRequest", "تقديم الطلب...");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ServerBusy", "الخادم مشغول");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("NoSufficientMoney", "أموال غير كافية");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("MonthlyLimitViolate", "غير كافية الحد الأقصى الشهري");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("DailyLimitViolate", "لا يكفي الحد اليومي");
                // Confirmation texts for orders placed, modified and deleted, and for successful
                // deals, modifications and deletions.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OrderPlaced", "تم وضع الطلب");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OrderModified", "الطلب المعدل");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OrderDeleted", "deleted تم الحذف");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("DealPlacedSuccessfully", "الصفقة تمت بنجاح");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ModificationSuccessfull", "التعديل ناجح");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("DeletionSuccessfull", "الحذف ناجح");
                // CheckConnection is the text HasInternetAsync shows in its toast when the device
                // is offline.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("CheckConnection", "الرجاء التحقق من اتصالك بالإنترنت");
                // The embedded newline splits this message over two lines.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ServerConnectionAttempt", "الرجاء التحقق من اتصالك بالإنترنت\nمحاولة الاتصال بالخادم");
                // Rejection reasons for an order: money, limits, liquidity, price, and custom or
                // price-difference refusals.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("RejectedNoMoney", "رفض - أموال غير كافية");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("MeqRejected", "Meq رفض");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("RejectedLimitReached", "رفض - تم الوصول إلى الحد الأقصى للمعاملات");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("RejectedDailyLimit", "رفض - الحد اليومي");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("RejectedMonthlyLimit", "رفض - الحد الشهري");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("NoLiquidity", "لا توجد السيولة");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("NoPrice", "بدون سعر");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("RejectedCustom", "رفضت الطلب");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("PriceDifferent", "الأسعار مختلفة");
                // Server error keys keep the error code names in Latin capitals as their values,
                // not an Arabic sentence.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ErrServerCommon", "ERR_SERVER_COMMON");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ErrServerBusy", "ERR_SERVER_BUSY");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ErrClientBadCode", "ERR_CLIENT_BAD_CODE");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ErrGeneral", "ERR_GENERAL");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ErrLogin", "ERR_LOGIN");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Err_LOGIN_SESSION_EXIST", "ERR_LOGIN_SESSION_EXIST");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ErrLoginVersion", "ERR_LOGIN_VERSION");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ErrSendMail", "ERR_SEND_MAIL");
                // Market-closed notice and the OK text.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("MarketClosed", "السوق مغلق");
                // OK labels the action of every toast from ToastMSGiOS and the button of both
                // AlertMSG overloads.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OK", "نعم");
                // Reminder to check a deal's status before placing another one.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("DealResultCheckStatus", "يرجى التحقق من حالة الصفقة قبل إجراء صفقة أخرى.");
                // Values ending in three dots are shown while a step is still running: sending,
                // receiving, subscribing, registering, one-time password requests, updating,
                // deleting and status checks.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Sending", "ارسال...");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Receiving", "تلقي...");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Subscribing", "الاشتراك...");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Registering", "تسجيل...");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ApplyForOTP", "طلب كلمة مرور لمرة واحدة...");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Updating", "التحديث...");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Deleting", "الحذف...");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("CheckingStatus", "التحقق من الحالة...");
                // Validation-code prompt texts.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ValidationCode", "رمز التحقق");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("EnterApplyCode", "أدخل الكود المستلم على");
                // Loading text and screen titles such as trade servers, trade history, settings
                // and the journal that SaveInJournal fills.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Loading", "تحميل...");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("TradeServers", "خوادم التجارة");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Currency", "عملة");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Quote", "اقتباس");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("TradeHistory", "سجل التداول");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Settings", "إعدادات");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Journal", "مجلة");
                // Activate and deactivate labels.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Activate", "تفعيل");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Deactivate", "إلغاء التفعيل");
                // Asset-class filter labels, from all objects through currencies, metals, indices,
                // crypto, bonds, stocks, shares and funds.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("AllObjects", "جميع الكائنات");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Currencies", "العملات");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Metals", "المعادن");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Indices", "فهارس");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Crypto", "العملة المشفرة");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Bonds", "سندات");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Stocks", "مخزون");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Shares", "حصص");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ETF", "صندوق المتداول في البورصة");
                // Top-N filter labels; the number in each key is kept as digits in its value.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Top10", "توب 10");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Top12", "توب 12");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Top20", "توب 20");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Top50", "توب 50");
                // List and search labels.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("All", "الكل");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Symbols", "الرموز");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Assets", "الأصول");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Search", "بحث");
                // Longer description texts for the settings sections.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("SequenceDescription", "شاشات الملء المسبق التي تظهر عادة عند بدء التشغيل مرة واحدة. خدمات إضافية متاحة للمستخدمين الذين لديهم طلب خاص. مكان لتخزين الرسوم المتحركة وشعار الشركة والتحذيرات المفروضة بموجب القانون.");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("BackendDescription", "تحديد ما إذا كان سيتم مشاركة مفاتيح الخطأ مع أجهزة تطوير التطبيق للمساعدة في حل المشكلة.");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("RulesDescription", "مجموعة من الإعدادات المطبقة على الصفحة بأكملها.");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("GroupsDescription", "لحماية الإجراءات المرغوبة من servers إلى مجموعات مختلفة.");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("SecurityDescription", "مجموعة من الإعدادات المرتبطة بقضايا الأمان في الصفحة .");
                // Connection, theme-mode and server-response messages, with a try-again label.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("InternetConnectionIssue", "رجاءا قم بالتحقق من اتصالك بالإنترنت");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ThemeMode", "سمات مظهر الجهاز");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ServerNotResponding", "الخادم لا يستجيب");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("TryAgain", "حاول مرة اخرى");
                // Money and portfolio labels, including the order and position tab titles.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Money", "المال");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("NoMoney", "لا فلوس");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("AllPortfolios", "جميع المحافظ");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Orders", "طلبات");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Positions", "مواقف");

                // Trading and application labels.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Trading", "التداول");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("APP", "تطبيق رقمي");

                // Settings toggles and their descriptions, under names that match preferences App
                // keeps, such as IsFingerprintEnabled, IsAlwaysOnDisplayEnabled,
                // IsAdvancedModeEnabled and AutoLogin.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("FingerprintEnabled", "مفعل");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("FingerprintEnabledDescription", "قم بتسجيل الدخول إلى التطبيق باستخدام بصمة الإصبع");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("AlwaysOnDisplay", "عرض دائمًا");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("AlwaysOnDisplayDescription", "إبقاء شاشة الجهاز قيد التشغيل طالما أنك تستخدم التطبيق");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Chat", "دردشة");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ChatAppDescription", "الدردشة مع الأصدقاء من خلال تطبيق المقنع");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Advanced", "متقدم");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("AdvancedDescription", "قم بتنشيط واجهة المستخدم المتقدمة لتطبيق الخاص بك");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("AutoLogin", "تسجيل الدخول التلقائي");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("AutoLoginDescription", "تذكر تفاصيل تسجيل الدخول الخاصة بك في المرة القادمة");
                // Symbol list, connection, trading information and disconnect-failure texts.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("AllSymbols", "جميع الرؤساء");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("NoInternetConnection", "لا يوجد اتصال بالإنترنت");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Information", "معلومات التداول");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("FailedDisconnect", "فشل في قطع اتصال العميل");
                // Module, country, trading-time and view-mode labels, with the user manual entry.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("NoModulesToShow", "لا توجد وحدات لعرضها");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("CountryZone", "البلد");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("TradingTime", "وقت التداول");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("TabularView", "عرض جدولي");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("GroupedView", "عرض مجمع");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("UserManual", "دليل المستخدم");
                // Account detail labels: phone, user name, e-mail, account, group, city and
                // country, plus the one-time password timeout message.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("PhoneNumber", "رقم الهاتف");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Username", "اسم المستخدم");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Email", "بريد إلكتروني");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Account", "حساب");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Group", "مجموعة");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("OTPTimedout", "لقد انتهت مهلة طلبك ، يرجى المحاولة مرة أخرى");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("AccountDetails", "تفاصيل الحساب");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("City", "مدينة");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Country", "دولة");
                // Saved-login list texts for adding, changing and switching logins.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("SavedLogins", "تسجيل الدخول المحفوظة");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("AddLogin", "إضافة تسجيل الدخول");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Change", "غير");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("Switch", "تحول");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("AddNewLogin", "أضف تسجيل دخول جديد");
                // Hint for scrolling the grid sideways to reach more columns.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ToolTapText", "حرك شريط التمرير داخل الشبكة من أجل مزيد من الأعمدة");
                // Theme switch labels for the three AppThemeMode choices: light, dark and system.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("SwitchTheme", "بدّل المظهر");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("LightTheme", "فاتح");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("DarkTheme", "مظلم");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("SystemTheme", "سمة النظام");
                // Chart trading toggle and description, named like the IsChartTradingEnabled
                // setting in App.
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ChartTrading", "رسم تداول");
                Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ChartTradingDescription", "يُسمح بتمكين أو تعطيل القيام بالصفقات من داخل نافذة الرسم البياني.");
            }
            // Track runs before CurrentVersion and CurrentBuild are read below.
            Xamarin.Essentials.VersionTracking.Track();
            // ServerVersion joins AppName and Version from the merged theme dictionary with the
            // app version and build. Example: AppName X, Version Y, version 2.1 and build 45 give
            // X Y 2.1.45. A theme without either key makes the indexer throw.
            Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.SetValue("ServerVersion", $"{Xamarin.Forms.Application.Current.Resources["AppName"].ToString()} {Xamarin.Forms.Application.Current.Resources["Version"].ToString()} {Xamarin.Essentials.VersionTracking.CurrentVersion}.{Xamarin.Essentials.VersionTracking.CurrentBuild}");
        }
    }
}
