/*
 * Keeps one TCP session to the trading server, logs in on it and exchanges token-tagged text
 * messages, one request at a time. The constructor fills LocalTokensDictionary, which maps each
 * wire token to a TokensEnum id and the ServerResult type that handles it, and then starts
 * connecting; OnConnected sends the login request. The request methods build a parameter list and
 * pass a ClientRequest to the public SendToServer, which sends at once when nothing is queued or
 * awaited and otherwise queues it. OnReceived joins incoming chunks until one ends with the row
 * terminator, then GenerateServerMessage and ReceiveFromServer match each message's token and run
 * its handler. A plain result, a no-rows reply or the last row of a counted table ends the awaited
 * request, clears IsWaiting and sends the next queued request, so IsWaiting, Queue and
 * CurrentClientRequest are state shared by the sending callers and the receiving side.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using VFXConnections;
using SyneTro.Responses;
using SyneTro.ServerMessages;
using SyneTro.ViewModels;
using SyneTro.ViewsModels;
using SyneTro.Views;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro
{
    /// <summary>
    /// Extends the library TcpClient and overrides its OnError, OnConnected, OnDisconnected and
    /// OnReceived callbacks. The rest of the class builds requests from the client and account ids
    /// kept in its fields, and reacts to the server's replies and pushes.
    /// </summary>
    public class ClientSession : VFXConnections.TcpClient
    {
        public const string PARAMETER_DEFAULT = "1&NS&I";
        public const string SID_END = "&h,";

        public const string CELL_END = "R,0";
        public const string INVALID_PARAMETER = "X$#INVALID";
        /// <summary>
        /// Separates the parameters of a message. GetParametersString skips exactly three
        /// characters after the first separator it finds, which equals this constant's length, so
        /// changing the separator's length means changing that offset too.
        /// </summary>
        public const string ParamSep = "G)_";
        /// <summary>
        /// Marks the end of one message. OnReceived holds back any chunk that does not end with
        /// this marker, splits complete text on it and puts it back on each piece before dispatch,
        /// and GetParametersString uses its first occurrence as the end of the parameters.
        /// </summary>
        public const string m_SROWEND = "+3!";
        /// <summary>
        /// Ends the token part of a message. GenerateServerMessage takes everything before the
        /// first occurrence as the dictionary key and ignores a message that does not contain it.
        /// </summary>
        public const string TKN_END = "s?<";
        /// <summary>
        /// Turned on by a RESULT_COUNT reply with a count above zero. While it is on, each RESULT
        /// message adds one row to ResultList instead of finishing the request, and it is turned
        /// off again when WaitingResultCount reaches zero or Logout runs.
        /// </summary>
        public bool ReceiveTableMode = false;
        public bool RequestAllData = false;
        public bool WaitForSwitchUser = false;
        public bool isSilentLogin { get; set; }
        /// <summary>
        /// Session id passed to every ClientRequest built here, except the login request, which
        /// passes 0.
        /// </summary>
        public long SID;
        /// <summary>
        /// Row count announced by the last RESULT_COUNT message. It is kept alongside
        /// WaitingResultCount, which is the counter that actually drives the table mode; Logout
        /// resets both to 0.
        /// </summary>
        public long ResultCount;
        /// <summary>
        /// Rows still expected for the current table reply. It starts at the announced count and
        /// drops by one per RESULT row, and the handler runs when it hits zero; for example, a
        /// count of 3 finishes on the third row.
        /// </summary>
        public long WaitingResultCount;
        /// <summary>
        /// Id of the logged-in user, sent in many requests (mails, accounts, departments, orders).
        /// Logout sets it to -1.
        /// </summary>
        public long LoginClientID;
        /// <summary>
        /// Account the trade and history requests act on. 0 means no account: GetOpenPositions
        /// returns at once for 0 and GetAccountHistory for anything below 1. SelectAccount sets it
        /// and Logout resets it to 0.
        /// </summary>
        public long SelectedAccountID;
        /// <summary>
        /// Client owning the selected account, copied from CurrentAccount.ClientId in SelectAccount
        /// before any of that method's requests are built. Logout sets it to -1.
        /// </summary>
        public long SelectedClientID;
        /// <summary>
        /// Read together with the base IsConnected before anything is sent; both must be true or
        /// requests other than login are dropped. OnDisconnected and Logout clear it.
        /// </summary>
        public bool IsConnectedToServer { get; set; } = false;
        /// <summary>
        /// True from the moment a request is sent until its reply completes. While it is true, new
        /// requests go into Queue instead of out to the socket, which keeps one request outstanding
        /// at a time.
        /// </summary>
        public bool IsWaiting { get; set; } = false;
        /// <summary>
        /// Starts true. While it is true, ReceiveFromServer discards every message that is not a
        /// result, row count, no-rows or routing reply. SendAuthentication and ChangeLogin set it
        /// back to true, and the default branch of OnError sets it false.
        /// </summary>
        public bool IsBusy = true;
        public int Port { get; set; }
        public int HandShakeTaskDelay { get; set; }
        public string Address { get; set; }
        public string Username { get; set; }
        public string FCMToken { get; set; }
        public string Password { get; set; }
        public bool IsHiddenLogin { get; set; }
        public string UserType { get; set; }
        public string WLID { get; set; }
        /// <summary>
        /// Lookup from wire token string to VFXToken. It is built per session in the constructor,
        /// handed to each ClientRequest and searched by GenerateServerMessage for each incoming
        /// message.
        /// </summary>
        public ConcurrentDictionary<string, VFXToken> LocalTokensDictionary { get; set; }

        /// <summary>
        /// Holds received text that has not yet been closed by m_SROWEND, so that a message split
        /// across several reads is dispatched whole. Logout empties it.
        /// </summary>
        private string vBuffer = "";

        /// <summary>
        /// Requests waiting for the outstanding one to finish, sent first in, first out by the
        /// private SendToServer. SendAuthentication replaces it with a new empty queue, so requests
        /// pending from an earlier connection are discarded at login.
        /// </summary>
        public Queue<ClientRequest> Queue { get; set; } = new Queue<ClientRequest>();
        /// <summary>
        /// Guards the check-then-send step in both SendToServer overloads so that the queue test,
        /// the IsWaiting test and the send happen as one step.
        /// </summary>
        private readonly object queueLock = new object();

        /// <summary>
        /// Collected rows of a counted table reply; each entry is the second parameter of one
        /// RESULT message. RESULT_COUNT and NO_ROWS clear it before a new reply fills it.
        /// </summary>
        public List<string> ResultList = new List<string>();
        /// <summary>
        /// The request whose reply is awaited. For RESULT and NO_ROWS messages the handler type and
        /// the view model callback come from this request, not from the incoming token, so it must
        /// stay set until the reply completes.
        /// </summary>
        public ClientRequest CurrentClientRequest { get; private set; }

        public CancellationTokenSource TimeOutCancellationToken = new CancellationTokenSource();

        public LoginViewModel LoginViewModel { get; private set; }

        /// <summary>
        /// Despite its name, this is set to the device's local DateTime.Now each time a chunk
        /// arrives in OnReceived, on the session held by VertexAppManager.Instance.ClientService.
        /// </summary>
        public DateTime ServerTime { get; internal set; }
        public bool IsLogining { get; internal set; }
        public bool AccountSwitched { get; set; } = false;

        /// <summary>
        /// Registers the token table, stores the connection settings and credentials, resolves the
        /// selected server and, only when one is found, starts connecting. Login itself is sent
        /// later from OnConnected, so the dictionary is already filled when the first reply
        /// arrives.
        /// </summary>
        public ClientSession(string ip, int port, string username, string password, string WLID, LoginViewModel parent, string FcmToken, bool _isSilentLogin = false) : base(ip, port)
        {
            // A new dictionary for every session, so tokens registered here never leak between
            // sessions.
            LocalTokensDictionary = new ConcurrentDictionary<string, VFXToken>();
            // Each entry pairs a wire token key with a VFXToken holding a TokensEnum id, a token
            // string, a label, a number and a handler type. Incoming messages are matched on the
            // key alone. TryAdd returns false and keeps the existing entry when a key repeats, so
            // a later entry with an existing key would be ignored without any error.
            LocalTokensDictionary.TryAdd("&&fBI++0%_OR4JbcDpb(X_.FD9", new VFXToken(TokensEnum.LOGIN_TOKEN, "&&fBI++0%_OR4JbcDpb(X_.FD9", "New Login", 3, typeof(HandleLoginRequest)));
            LocalTokensDictionary.TryAdd("S?OFS%Q3usxjEgx70^Z>]**:DR", new VFXToken(TokensEnum.NEW_ORDER_TOKEN, "S?OFS%Q3usxjEgx70^Z>]**:DR", "New market order", 11, typeof(HandleNewMarketRequest)));
            LocalTokensDictionary.TryAdd("9E?vNTI#B-Z.2B)W^GF>^3$n$I", new VFXToken(TokensEnum.NEW_LIMIT_ORDER_TOKEN, "9E?vNTI#B-Z.2B)W^GF>^3$n$I", "New limit/stop order", 15, typeof(HandleNewLimitRequest)));
            LocalTokensDictionary.TryAdd(".YVlA%M%AH;v^ZWO#`<w:A=@5U", new VFXToken(TokensEnum.NEW_SL_TP_TOKEN, ".YVlA%M%AH;v^ZWO#`<w:A=@5U", "New SL/TP order", 13, typeof(HandleNewSLTPRequest)));
            // For RESULT_TOKEN and NO_ROWS_TOKEN the handler type registered here is not the one
            // that runs: ReceiveFromServer builds the handler from
            // CurrentClientRequest.VFXToken.ResponseType instead. RESULT_COUNT_TOKEN creates no
            // handler at all; it only sets up the row counters.
            LocalTokensDictionary.TryAdd("m\\(;OX^:;E?YZCJ<csR,7nZ?C?", new VFXToken(TokensEnum.RESULT_TOKEN, "m\\(;OX^:;E?YZCJ<csR,7nZ?C?", "Result", 0, typeof(HandleDummyRequest)));
            LocalTokensDictionary.TryAdd("DaCGK3.kCB33ts':!0eAa@!F2v", new VFXToken(TokensEnum.NO_ROWS_TOKEN, "DaCGK3.kCB33ts':!0eAa@!F2v", "No results", 0, typeof(HandleDummyRequest)));
            LocalTokensDictionary.TryAdd("<S5m<@g\\WMEo!N.X1a[51h.Hm*", new VFXToken(TokensEnum.SESSION_LOGGED_ON_TOKEN, "<S5m<@g\\WMEo!N.X1a[51h.Hm*", "New session", 12, typeof(HandleDummyRequest)));
            // These and most other entries are not replies to a request; a message carrying one of
            // them takes the last branch of ReceiveFromServer, where its handler runs without
            // touching IsWaiting but is skipped entirely while IsBusy is true.
            LocalTokensDictionary.TryAdd("N=f-OxrVgBBYfH?HCg&3ZW''`c", new VFXToken(TokensEnum.SESSION_LOGGED_OFF_TOKEN, "N=f-OxrVgBBYfH?HCg&3ZW''`c", "Remove session", 6, typeof(HandleDisconnected)));
            LocalTokensDictionary.TryAdd("I@?`9P1Eonfmpr]Cxq-ro!i>RT", new VFXToken(TokensEnum.DISCONNECT_TOKEN, "I@?`9P1Eonfmpr]Cxq-ro!i>RT", "Disconnect", 0, typeof(DisconnectSessionResponse)));
            // HandleSummaryChanged is also registered for GET_SUMMARIES_TOKEN further down, so the
            // requested summary and a pushed summary change are processed by the same handler
            // type.
            LocalTokensDictionary.TryAdd("Kf^ADW]7Dgh*ECLw6_;K4X1'v)", new VFXToken(TokensEnum.SUMMARIES_CHANGED_TOKEN, "Kf^ADW]7Dgh*ECLw6_;K4X1'v)", "Summaries is changed", 0, typeof(HandleSummaryChanged)));
            LocalTokensDictionary.TryAdd("Zp5tkGLdjB2=E.W)3]M1xJ!F:c", new VFXToken(TokensEnum.GET_ACCOUNTS_TOKEN, "Zp5tkGLdjB2=E.W)3]M1xJ!F:c", "Requesting accounts info", 1, typeof(HandleAccountsRequest)));
            LocalTokensDictionary.TryAdd(".su6s+wXUps6l'2c6BCO8T3'o*", new VFXToken(TokensEnum.GET_ALL_SYMBOLS_TOKEN, ".su6s+wXUps6l'2c6BCO8T3'o*", "Requesting symbols info", 3, typeof(HandleSymbolsRequest)));
            LocalTokensDictionary.TryAdd(".su6ssu6sps6l'2c6BCsu6s3'o*", new VFXToken(TokensEnum.REFRESH_IS_USED_TOKEN, ".su6s+wXUps6l'2c6BCO8T3'o*", "Requesting symbols info", 3, typeof(HandleRefreshIsUsedRequest)));
            LocalTokensDictionary.TryAdd("Iq],%4_m\\?57omJ+VUe:=xO=L:", new VFXToken(TokensEnum.GET_FLOATING_STATUS_TOKEN, "Iq],%4_m\\?57omJ+VUe:=xO=L:", "Requesting floating status", 5, typeof(HandleDummyRequest)));
            LocalTokensDictionary.TryAdd("LYa6T>1wvWP.At0T@HUj9m(Bjn", new VFXToken(TokensEnum.RESULT_COUNT_TOKEN, "LYa6T>1wvWP.At0T@HUj9m(Bjn", "COUNT", 0, typeof(HandleDummyRequest)));
            LocalTokensDictionary.TryAdd("oV!Xw/&H`T*\\0!c9$XH\\Xl*!$Z", new VFXToken(TokensEnum.GET_TRANS_LOG_TOKEN, "oV!Xw/&H`T*\\0!c9$XH\\Xl*!$Z", "Requesting transactions log", 1, typeof(HandleDummyRequest)));
            LocalTokensDictionary.TryAdd(",naEvRY^mk.E84Sc\\u\\c#*mJ4d", new VFXToken(TokensEnum.TRANS_LOG_TOKEN, ",naEvRY^mk.E84Sc\\u\\c#*mJ4d", "New transaction log", 0, typeof(HandleDummyRequest)));
            // The same HandlePositionsRequest type is registered for NEW_OPEN_POSITION_TOKEN two
            // entries below, so the requested open trades and a newly opened position share one
            // handler type.
            LocalTokensDictionary.TryAdd("wg^Ea9@GtxY?*A'GuPLv4=C9M-", new VFXToken(TokensEnum.GETOPENPOS_TOKEN, "wg^Ea9@GtxY?*A'GuPLv4=C9M-", "Requesting open trades", 2, typeof(HandlePositionsRequest)));
            LocalTokensDictionary.TryAdd("$Zp>+Fd@EbG`M09(w9W;l=f0;'", new VFXToken(TokensEnum.CLOSE_POS_ORDER_TOKEN, "$Zp>+Fd@EbG`M09(w9W;l=f0;'", "Close market order", 14, typeof(HandleClosePositionRefliction)));
            LocalTokensDictionary.TryAdd("$P#)r2=SZrbek(4caQ1sEi6E;E", new VFXToken(TokensEnum.NEW_OPEN_POSITION_TOKEN, "$P#)r2=SZrbek(4caQ1sEi6E;E", "New open position", 12, typeof(HandlePositionsRequest)));
            LocalTokensDictionary.TryAdd("ClTrN>m770?!bj9^DhbG'E>_<g", new VFXToken(TokensEnum.START_MARKET_TOKEN, "ClTrN>m770?!bj9^DhbG'E>_<g", "Begin sending prices", 0, typeof(HandleDummyRequest)));
            // Market data messages carry this token of their own, so they are dispatched through
            // the last branch of ReceiveFromServer and are dropped while IsBusy is true.
            LocalTokensDictionary.TryAdd("G7;Rh@QGU'C/pot[&X?r3_mA([", new VFXToken(TokensEnum.MARKET_DATA_TOKEN, "G7;Rh@QGU'C/pot[&X?r3_mA([", "Market Data", 1, typeof(MarketDataReflection)));
            LocalTokensDictionary.TryAdd("I\\],%L_m\\?57omJLVUe:=HO=L:", new VFXToken(TokensEnum.GET_CLIENTS_TOKEN, "I\\],%L_m\\?57omJLVUe:=HO=L:", "Requesting clients", 1, typeof(HandleClientsRequest)));
            LocalTokensDictionary.TryAdd(".YVlA%M%AH;vAZWO#`<w:A=@5U", new VFXToken(TokensEnum.GET_ACCOUNT_COMPLEMENT_DATA_TOKEN, ".YVlA%M%AH;vAZWO#`<w:A=@5U", "Requesting Account Remaining Data", 2, typeof(HandleGetComplementData)));

            LocalTokensDictionary.TryAdd("DSdTZhEg`^a1e'6ti415r77_[e", new VFXToken(TokensEnum.GET_PENDING_ORDERS_TOKEN, "DSdTZhEg`^a1e'6ti415r77_[e", "Requesting Pending Orders", 2, typeof(HandleOrdersRequest)));
            LocalTokensDictionary.TryAdd("FUB&*--c8-$]kNgwO&X=9]DB3n", new VFXToken(TokensEnum.GET_ACCOUNT_HISTORY_TOKEN, "FUB&*--c8-$]kNgwO&X=9]DB3n", "Requesting Account History", 6, typeof(HandleAccountHisotry)));
            LocalTokensDictionary.TryAdd("FUB&*--c-$]dsadsasdajjhB3n", new VFXToken(TokensEnum.GET_ACCOUNT_ANALYTICS_HISTORY_TOKEN, "FUB&*--c8-$]kNgwO&X=9]DB3n", "Requesting Account History", 6, typeof(HandleAccountAnalytics)));
            LocalTokensDictionary.TryAdd("Q_g_\\0*teVf50p_9e,6=s#^dMh", new VFXToken(TokensEnum.NEW_PENDING_ORDER_TOKEN, "Q_g_\\0*teVf50p_9e,6=s#^dMh", "New Pending Order", 14, typeof(HandleNewOrderRequest)));
            LocalTokensDictionary.TryAdd("Ei0*!.B1wmTa-7#ief>H3gR23A", new VFXToken(TokensEnum.GET_SUMMARIES_TOKEN, "Ei0*!.B1wmTa-7#ief>H3gR23A", "Get Account Summary", 2, typeof(HandleSummaryChanged)));
            LocalTokensDictionary.TryAdd("'!!wS'4::Uq_b:uLrKC>5;vc^v", new VFXToken(TokensEnum.GET_UNITS_TOKEN, "'!!wS'4::Uq_b:uLrKC>5;vc^v", "Requesting units", 0, typeof(HandleUnitsRequest)));
            LocalTokensDictionary.TryAdd("+Cgi15@/D,@F)mqRI[%n]j?o2k", new VFXToken(TokensEnum.DELETE_PENDING_ORDER_TOKEN, "+Cgi15@/D,@F)mqRI[%n]j?o2k", "Delete pending order", 15, typeof(HandleDeletePendingOrderResponse)));
            LocalTokensDictionary.TryAdd("AJ'5#8aOi&^]2JejoH7?dl0E<@", new VFXToken(TokensEnum.UPDATE_SL_TP_ORDER_TOKEN, "AJ'5#8aOi&^]2JejoH7?dl0E<@", "Update SL/TP order", 13, typeof(HandleUpdateSLTPOrderResponse)));
            LocalTokensDictionary.TryAdd("wcTV8Mfl)PE'H^LDtwUOW(19).", new VFXToken(TokensEnum.ACCEPT_ORDER_TOKEN, "wcTV8Mfl)PE'H^LDtwUOW(19).", "Client accepted order", 5, typeof(HandleAcceptOrderResult)));
            LocalTokensDictionary.TryAdd("EQRe$D&<VNU>qdSFa/&6ct?]f$", new VFXToken(TokensEnum.REJECT_ORDER_TOKEN, "EQRe$D&<VNU>qdSFa/&6ct?]f$", "Client rejected order", 3, typeof(HandleRejectOrder)));
            LocalTokensDictionary.TryAdd("fK3UptZ?[u!t':Th$%R<EMaH='", new VFXToken(TokensEnum.TIMER_EXPIRED_TOKEN, "fK3UptZ?[u!t':Th$%R<EMaH='", "Order expired", 3, typeof(HandleDummyRequest)));
            LocalTokensDictionary.TryAdd("aHU#=,=cXuiQV1p=Ued_]c7QMR", new VFXToken(TokensEnum.GET_ONE_POS_TOKEN, "aHU#=,=cXuiQV1p=Ued_]c7QMR", "Requesting position info", 2, typeof(HandleDummyRequest)));
            LocalTokensDictionary.TryAdd("aci3JmiEI?shPPX(77&9u=Y@A=", new VFXToken(TokensEnum.UPDATE_LIMIT_ORDER_TOKEN, "aci3JmiEI?shPPX(77&9u=Y@A=", "Update limit/stop order", 15, typeof(HandleUpdateLimitRequest)));
            LocalTokensDictionary.TryAdd("23FW6]TV'$.6DT:jpOC!7/Yw<6", new VFXToken(TokensEnum.DELETE_LIMIT_ORDER_TOKEN, "23FW6]TV'$.6DT:jpOC!7/Yw<6", "Delete limit/stop order", 7, typeof(HandleDeleteLimitOrderRequest)));
            LocalTokensDictionary.TryAdd("n,SVV^k)Ci8\\CjGj4ap4wumOZI", new VFXToken(TokensEnum.GET_SL_TP_TOKEN, "n,SVV^k)Ci8\\CjGj4ap4wumOZI", "Requesting SL/TP order", 3, typeof(HandleDummyRequest)));
            LocalTokensDictionary.TryAdd("&E+-<xV9EJ&IGt90M?NC7&YAQn", new VFXToken(TokensEnum.DELETE_SL_TP_ORDER_TOKEN, "&E+-<xV9EJ&IGt90M?NC7&YAQn", "Delete SL/TP order", 7, typeof(HandleDeleteSLTPOrderRequest)));
            LocalTokensDictionary.TryAdd("1g?!iut6;5>cwhu2v`io:38(@?", new VFXToken(TokensEnum.DELETE_OPEN_POSITION_TOKEN, "1g?!iut6;5>cwhu2v`io:38(@?", "Delete open position", 3, typeof(HandleDeleteOpenPosition)));
            LocalTokensDictionary.TryAdd("7D<CpTTC_v6/C4r-_i]H=ZISi`", new VFXToken(TokensEnum.UPDATE_OPEN_POSITION_TOKEN, "7D<CpTTC_v6/C4r-_i]H=ZISi`", "Update open position", 3, typeof(HandleUpdatePosition)));
            LocalTokensDictionary.TryAdd("7'hg>realPesasdasdKmp!?567sfms", new VFXToken(TokensEnum.FREEZE_POSITION_TOKEN, "7'hg>realPesasdasdKmp!?567sfms", "Freeze open position", 3, typeof(HandleFreezOpenPosition)));
            LocalTokensDictionary.TryAdd("![r)e$ux(]00v^n,.1#=p6^f(F", new VFXToken(TokensEnum.GET_DELIVERY_ITEMS_TOKEN, "![r)e$ux(]00v^n,.1#=p6^f(F", "Requesting delivery items", 1, typeof(HandleGetDeliveryItemsResponse)));
            LocalTokensDictionary.TryAdd("DVSYg$5aRawaBnmVneiHrRAC^8", new VFXToken(TokensEnum.GET_ALL_DELIVERY_ITEM, "DVSYg$5aRawaBnmVneiHrRAC^8", "Get all delivery items", 0, typeof(GetDeliveryItemsResponse)));

            LocalTokensDictionary.TryAdd("e7)2_Un['JWYn/L>a9h^7jOXF^", new VFXToken(TokensEnum.CLOSE_OPEN_POSITION_TOKEN, "e7)2_Un['JWYn/L>a9h^7jOXF^", "Requesting delivery items", 22, typeof(HandleCloseRequest)));

            LocalTokensDictionary.TryAdd("fS'ERV0f^X+4pgJhAou6\\I#t$1", new VFXToken(TokensEnum.CHANGE_CLIENT_PARAM_TOKEN, "fS'ERV0f^X+4pgJhAou6\\I#t$1", "Update client parameter", 5, typeof(HandleChangeClinetParamResponse)));
            LocalTokensDictionary.TryAdd("un7.$R\\]=;o$INYk0;`Le$'xm9", new VFXToken(TokensEnum.CLIENT_PARAMETERS_TOKEN, "un7.$R\\]=;o$INYk0;`Le$'xm9", "Client parameters", 0, typeof(HandleChangeClinetParamResponse)));

            LocalTokensDictionary.TryAdd("T!XO-:&QAu4g_x4b8B/r3MsF7e", new VFXToken(TokensEnum.NEW_ACCOUNT_HISTORY_TOKEN, "T!XO-:&QAu4g_x4b8B/r3MsF7e", "New account history", 10, typeof(HandleNewAccountHistoryReflection)));
            LocalTokensDictionary.TryAdd("':tMoMR)&Cr72IN9p4r9Lw-)s4", new VFXToken(TokensEnum.ORDER_AUDIT_TOKEN, "':tMoMR)&Cr72IN9p4r9Lw-)s4", "Order status changed", 30, typeof(HandleOrderHitResponse)));
            LocalTokensDictionary.TryAdd("4>9Ku[jJ=mU>Q#nHR/1U'xsolt", new VFXToken(TokensEnum.UPDATE_CLIENT_INFO_TOKEN, "4>9Ku[jJ=mU>Q#nHR/1U'xsolt", "Update client info", 18, typeof(UpdateClientResponse)));
            LocalTokensDictionary.TryAdd("1aM6+\\./#04LZaI=aEJ1e7.X4j", new VFXToken(TokensEnum.UPDATE_ACCOUNT_TOKEN, "1aM6+\\./#04LZaI=aEJ1e7.X4j", "Update account", 10, typeof(UpdateAccountInfoResponse)));
            LocalTokensDictionary.TryAdd("Kf^aDW]7agh*E$Lw6_;KwX1'W)", new VFXToken(TokensEnum.TRANSFER_CLIENT_TOKEN, "Kf^aDW]7agh*E$Lw6_;KwX1'W)", "Move client", 2, typeof(TransferClientResponse)));
            LocalTokensDictionary.TryAdd(")KH+R>FoFK(mrvk)twcb)S3uu^", new VFXToken(TokensEnum.ACCOUNT_LIQUIDATED_TOKEN, ")KH+R>FoFK(mrvk)twcb)S3uu^", "Account is liquidated", 2, typeof(AccountLiqResponse)));
            LocalTokensDictionary.TryAdd("BaU^w=noNVU<bXW1VoSDt-2TJW", new VFXToken(TokensEnum.DELETE_ACCOUNT_HISTORY_TOKEN, "BaU^w=noNVU<bXW1VoSDt-2TJW", "Delete account history", 0, typeof(DeleteAccountHistoryResponse)));
            LocalTokensDictionary.TryAdd("Zb+wY>s&%K_?X[SadXnL^B-D2L", new VFXToken(TokensEnum.CHANGE_SYMBOL_FACTORS_TOKEN, "Zb+wY>s&%K_?X[SadXnL^B-D2L", "Change symbol settings", 54, typeof(ChangeSymbolSettingsResponse)));

            LocalTokensDictionary.TryAdd("UlQvAX-b_mi[8HU'+t7nS2m3<%", new VFXToken(TokensEnum.NEW_CLIENT_TOKEN, "UlQvAX-b_mi[8HU'+t7nS2m3<%", "Create client", 18, typeof(CreateNewClientResponse)));
            LocalTokensDictionary.TryAdd("H>sAsa&?BS6!E9r_^K=g&)^4Ad", new VFXToken(TokensEnum.GET_CLIENT_INFO_TOKEN, "H>sAsa&?BS6!E9r_^K=g&)^4Ad", "Requesting client info", 1, typeof(GetClientInfoResponse)));
            LocalTokensDictionary.TryAdd("BjaHkiXE-[,!;T?MQ:3G4Aw>@v", new VFXToken(TokensEnum.NEW_OFFICE_TOKEN, "BjaHkiXE-[,!;T?MQ:3G4Aw>@v", "Create office", 19, typeof(CreateNewOfficeResponse)));
            LocalTokensDictionary.TryAdd(";85[OsHT<0(hJH?%uU9J>j_n3*", new VFXToken(TokensEnum.GET_OFFICE_INFO_TOKEN, ";85[OsHT<0(hJH?%uU9J>j_n3*", "Requesting office info", 1, typeof(GetOfficeInfoResponse)));
            LocalTokensDictionary.TryAdd("J+.Lj\\e%5Uwe0VZrMOCKhpWu.o", new VFXToken(TokensEnum.UPDATE_OFFICE_INFO_TOKEN, "J+.Lj\\e%5Uwe0VZrMOCKhpWu.o", "Update office info", 18, typeof(UpdateOfficeResponse)));
            LocalTokensDictionary.TryAdd("sBvD]SBLb\\O!Zo>IpOI1R5Nb%Q", new VFXToken(TokensEnum.DELETE_CLIENT_TOKEN, "sBvD]SBLb\\O!Zo>IpOI1R5Nb%Q", "Delete client", 2, typeof(DeleteClientResponse)));
            LocalTokensDictionary.TryAdd("HN7Y>Yj>7+h@S7Do=4(;t#r24W", new VFXToken(TokensEnum.NEW_ACCOUNT_TOKEN, "HN7Y>Yj>7+h@S7Do=4(;t#r24W", "Create account", 11, typeof(CreateNewAccountResponse)));

            LocalTokensDictionary.TryAdd("J*`i@/^Yoh4oj,((64'UL;VuI(", new VFXToken(TokensEnum.DELETE_ACCOUNT_TOKEN, "J*`i@/^Yoh4oj,((64'UL;VuI(", "Delete account", 3, typeof(DeleteAccountResponse)));

            LocalTokensDictionary.TryAdd(".wG2^<k)!\\'V'u(5H7/Ep+.s/,", new VFXToken(TokensEnum.DELETE_POS_LIQ_TOKEN, ".wG2^<k)!\\'V'u(5H7/Ep+.s/,", "Delete close position", 0, typeof(HandleDeleteAccountHistoryRow)));
            LocalTokensDictionary.TryAdd("dr%i59%pw8P?32,VTl(2XI:j<v", new VFXToken(TokensEnum.CLOSE_HEDGE_TOKEN, "dr%i59%pw8P?32,VTl(2XI:j<v", "Close by hedge", 10, typeof(HandleCloseByHedgeRequest)));
            LocalTokensDictionary.TryAdd("D2VsJcu,L50eq)GZNipXbpWk8-", new VFXToken(TokensEnum.GET_ALL_MAILS_TOKEN, "D2VsJcu,L50eq)GZNipXbpWk8-", "Requesting mails", 3, typeof(HandleMailsRequest)));
            LocalTokensDictionary.TryAdd("XT&LfToh]S&+WP5a[wBzheP79)", new VFXToken(TokensEnum.GET_MAIL_TOKEN, "XT&LfToh]S&+WP5a[wBzheP79)", "Requesting mail", 3, typeof(HandleMailBodyRequest)));
            LocalTokensDictionary.TryAdd("[g&ctIfZ1.gXMdJA?>ccWD)@3]", new VFXToken(TokensEnum.DELETE_MAIL_TOKEN, "[g&ctIfZ1.gXMdJA?>ccWD)@3]", "Delete Mail", 3, typeof(HandleDeleteMailRequest)));
            LocalTokensDictionary.TryAdd("F#uq#0o4uaeYc^]59MC#M=dYUF", new VFXToken(TokensEnum.MAIL_DELETED_TOKEN, "F#uq#0o4uaeYc^]59MC#M=dYUF", " Mail Deleted", 3, typeof(HandleDeleteMailRequest)));

            LocalTokensDictionary.TryAdd("Z!cNlr\\t18lub&>6#)c\\q,q[e6", new VFXToken(TokensEnum.SEND_MAIL_TO_UN_TOKEN, "Z!cNlr\\t18lub&>6#)c\\q,q[e6", "Send Mail  to un", 7, typeof(HandleSendMailRequest)));
            LocalTokensDictionary.TryAdd("DfQWc1KWc4Z#@1ADcgB^7Y", new VFXToken(TokensEnum.SEND_MAIL_TO_DEP_TOKEN, "DfQWc1KWc4Z#@1ADcgB^7Y", "Send Mail  to department", 7, typeof(HandleSendMailRequest)));
            LocalTokensDictionary.TryAdd("*q7n9_1Fr1ej>:d9'+C;S2[3tw", new VFXToken(TokensEnum.NEW_MAIL_TOKEN, "*q7n9_1Fr1ej>:d9'+C;S2[3tw", "new mail", 7, typeof(HandleNewMailResult)));
            LocalTokensDictionary.TryAdd("34MWV)sEURr7Q$hJQB-a4399=", new VFXToken(TokensEnum.GET_CHART_DATA_TOKEN, "34MWV)sEURr7Q$hJQB-a4399=", "Requesting symbol chart history", 4, typeof(HandleGetChartHistory)));
            LocalTokensDictionary.TryAdd("Fb+GiSd:'WM]@X/pAh/L#bj:FN", new VFXToken(TokensEnum.GET_SYMBOL_HALF_TICK_TOKEN, "Fb+GiSd:'WM]@X/pAh/L#bj:FN", "Requesting symbol half tick", 3, typeof(HandleGetHalfTick)));

            LocalTokensDictionary.TryAdd("e[qjeeJaR/<JomBuMwHe<'nSlh", new VFXToken(TokensEnum.GET_NEWS_HEADLINES_TOKEN, "e[qjeeJaR/<JomBuMwHe<'nSlh", "Requesting news headlines", 0, typeof(HandleGetNewsHeadlines)));
            LocalTokensDictionary.TryAdd("Jymvn45RFGeds/u&tyGF3", new VFXToken(TokensEnum.NEWS_TOKEN, "Jymvn45RFGeds/u&tyGF3", "New News", 3, typeof(HandleNewNews)));
            LocalTokensDictionary.TryAdd("pcY\\]^Tyhggf#wdbbmnED/", new VFXToken(TokensEnum.GET_NEWS_BODY_TOKEN, "pcY\\]^Tyhggf#wdbbmnED/", "Requesting news body", 1, typeof(HandleGetNewsDetails)));

            LocalTokensDictionary.TryAdd("DIQWcsKWc45#@1ADcVB^7Y", new VFXToken(TokensEnum.GET_DEPARTMENTS_TOKEN, "DIQWcsKWc45#@1ADcVB^7Y", "Requesting departments", 1, typeof(HandleDepartmentsRequest)));
            LocalTokensDictionary.TryAdd("3'aq<Qz%Ax<.qAfQ?uC;4eo*Qx", new VFXToken(TokensEnum.ACCEPT_TERMS_TOKEN, "3'aq<Qz%Ax<.qAfQ?uC;4eo*Qx", "Accept risk warning terms", 1, typeof(HandleDummyRequest)));
            LocalTokensDictionary.TryAdd("a]l(1s%W((40vcnn!Wbnne1#=", new VFXToken(TokensEnum.ONLINE_PAYMENT_TRANS_TOKEN, "a]l(1s%W((40vcnn!Wbnne1#=", "Online Payment Transaction", 5, typeof(HandleOnlinePaymentRequest)));
            LocalTokensDictionary.TryAdd("WEqjeeJaR-<JomBuMwHe<'nSlh", new VFXToken(TokensEnum.CHANGE_PASSWORD_TOKEN, "WEqjeeJaR-<JomBuMwHe<'nSlh", "Change Password", 4, typeof(HandleChangePassword)));
            LocalTokensDictionary.TryAdd("uepcZ$@u_22_jq!X6@lhct$_%B", new VFXToken(TokensEnum.NEW_HIGH_LOW_TOKEN, "uepcZ$@u_22_jq!X6@lhct$_%B", "High/Low", 4, typeof(HandleNewHighLow)));
            LocalTokensDictionary.TryAdd("5$!C)>g7vS`h[\\*fQiKK9Bgga#", new VFXToken(TokensEnum.NEW_SERVER_TICK_TOKEN, "5$!C)>g7vS`h[\\*fQiKK9Bgga#", "New Candle", 11, typeof(HandleNewCanlde)));

            LocalTokensDictionary.TryAdd("cML6RlIYf0`F!+FvX[\\f`$lPjl", new VFXToken(TokensEnum.UPDATE_UNIT_TOKEN, "cML6RlIYf0`F!+FvX[\\f`$lPjl", "Update unit", 3, typeof(HandleUpdateUnit)));

            LocalTokensDictionary.TryAdd("iL\\K1,e<I3)vtWN&nI787W8slI", new VFXToken(TokensEnum.UPDATE_OTHER_CLIENT_TOKEN, "iL\\K1,e<I3)vtWN&nI787W8slI", "Update unit", 3, typeof(HandleUpdateOtherClient)));

            // A message with this token runs HandleTimeToken, while the ServerTime property is
            // separately overwritten with the local clock at the top of every OnReceived call.
            LocalTokensDictionary.TryAdd("rk/HS2KU(b6!%lcT6^2QXx:YM(", new VFXToken(TokensEnum.TIME_TOKEN, "rk/HS2KU(b6!%lcT6^2QXx:YM(", "Server Time", 0, typeof(HandleTimeToken)));
            LocalTokensDictionary.TryAdd("e&E,+?9%[sx]]x@ZkvZtE:(_J2", new VFXToken(TokensEnum.NEW_ALERT_TOKEN, "e&E,+?9%[sx]]x@ZkvZtE:(_J2", "New Alert", 6, typeof(HandleNewAlert)));
            LocalTokensDictionary.TryAdd("oi0*!.B1wmTa-7#ief>HQgR23A", new VFXToken(TokensEnum.GET_ALL_ALERTS_TOKEN, "oi0*!.B1wmTa-7#ief>HQgR23A", "Request All Alerts", 2, typeof(HandleRequestAlerts)));
            LocalTokensDictionary.TryAdd("05er:4(KK<19Tl+lLqcmiOCiZ5", new VFXToken(TokensEnum.UPDATE_ALERT_TOKEN, "05er:4(KK<19Tl+lLqcmiOCiZ5", "Update Alert", 8, typeof(HandleUpdateAlerts)));
            LocalTokensDictionary.TryAdd("v>[hY6EBbmwOuIEthcJa?vYK$k", new VFXToken(TokensEnum.DELETE_ALERT_TOKEN, "v>[hY6EBbmwOuIEthcJa?vYK$k", "Delete alert", 5, typeof(HandleDeleteAlerts)));
            LocalTokensDictionary.TryAdd("a2r^qw2w4d4d5d4rew./mP=$bl", new VFXToken(TokensEnum.ALERT_HIT_TOKEN, "a2r^qw2w4d4d5d4rew./mP=$bl", "Alert status changed", 8, typeof(HandleAlertHit)));
            LocalTokensDictionary.TryAdd("a+R4O.<bmW[Sq.AiC+78xEIg,O", new VFXToken(TokensEnum.MESSAGE_TOKEN, "a+R4O.<bmW[Sq.AiC+78xEIg,O", "Brodacast Message Received", 8, typeof(HandleBroadcastMessage)));

            LocalTokensDictionary.TryAdd("LNHHg$9aRaBmBnmVneirHRAC^8", new VFXToken(TokensEnum.GET_SYM_DEL_ITEM, "LNHHg$9aRaBmBnmVneirHRAC^8", "get Symbol Delivery Items", 1, typeof(HandleGetSymbolDeliveryItemsResponse)));

            LocalTokensDictionary.TryAdd("b3s&8ye{FKhlIoeoel./mP=$bl", new VFXToken(TokensEnum.GET_FIXED_ORDER, "b3s&8ye{FKhlIoeoel./mP=$bl", "Request Fixed orders", 2, typeof(HandleFixedOrdersRequest)));
            LocalTokensDictionary.TryAdd("3<tdrSwaZacFLBznei!grRAC<5", new VFXToken(TokensEnum.NEW_FIXED_ORDER_TOKEN, "3<tdrSwaZacFLBznei!grRAC<5", "New Fixed order", 11, typeof(HandleNewFixedOrderRequest)));
            LocalTokensDictionary.TryAdd("6?fgyrwiDeSFLBznei!grRAC<5", new VFXToken(TokensEnum.NEW_FIXED_TOKEN, "6?fgyrwiDeSFLBznei!grRAC<5", "New Fixed order", 11, typeof(HandleNewFixedOrderRefliction)));
            LocalTokensDictionary.TryAdd("FRWvb$orZtilmizerd!duOAC*9", new VFXToken(TokensEnum.SENT_DELIVERY_TOKEN, "FRWvb$orZtilmizerd!duOAC*9", "Send Delivery", 18, typeof(HandleDeliveryOrder)));
            LocalTokensDictionary.TryAdd("BFSYH$5aZacdklznei!HrRAC^8", new VFXToken(TokensEnum.GET_ALL_PROVIDER, "BFSYH$5aZacdklznei!HrRAC^8", "GET ALL PROVIDER", 0, typeof(HandleProviderRequest)));
            LocalTokensDictionary.TryAdd("K3z^qw7w3d5d6d5rew./mP=%NL", new VFXToken(TokensEnum.ADD_PROVIDER_TOKEN, "K3z^qw7w3d5d6d5rew./mP=%NL", "add new provider", 0, typeof(HandleNewProviderRequest)));
            LocalTokensDictionary.TryAdd("8<RMH$EaZacdklznei!grTBD>6", new VFXToken(TokensEnum.UPDATE_PROVIDER_TOKEN, "8<RMH$EaZacdklznei!grTBD>6", "delete provider", 7, typeof(HandleUpdateProviderRequest)));
            LocalTokensDictionary.TryAdd("9RSYH$EaZacdklznei!grRAC/5", new VFXToken(TokensEnum.DELETE_PROVIDER_TOKEN, "9RSYH$EaZacdklznei!grRAC/5", "update provider", 1, typeof(HandleDeleteProviderRequest)));
            LocalTokensDictionary.TryAdd("9>JNI$EaZacdklznei!grRAC<5", new VFXToken(TokensEnum.UPDATE_DELIVERY_TOKEN, "9>JNI$EaZacdklznei!grRAC<5", "update Delivery Item", 8, typeof(HandleUpdateDeliveryItemRequest)));
            LocalTokensDictionary.TryAdd("1svYR.EaGacdkMznripgrfAC*D", new VFXToken(TokensEnum.DELETE_DELIVERY_TOKEN, "1svYR.EaGacdkMznripgrfAC*D", "update Delivery Item", 1, typeof(HandleDeleteDeliveryItemRequest)));
            LocalTokensDictionary.TryAdd("G5c*qw7w3d5d6d5rew./mL.$MO", new VFXToken(TokensEnum.DELETE_DELIVERY_TOKEN, "G5c*qw7w3d5d6d5rew./mL.$MO", "New Delivery Item", 8, typeof(HandleNewDeliveryItemRequest)));

            LocalTokensDictionary.TryAdd(".DVQa+=!er;4t1E@=wSO,p#f`6", new VFXToken(TokensEnum.GET_STMT_ACCOUNTS_TOKEN, ".DVQa+=!er;4t1E@=wSO,p#f`6", "Get Account Statement", 4, typeof(HandleStatementReport)));
            LocalTokensDictionary.TryAdd("sJ`C5VQIZd&.)%Qu4?oK5k',uj", new VFXToken(TokensEnum.GET_STMT_ACC_TRANS_TOKEN, "sJ`C5VQIZd&.)%Qu4?oK5k',uj", "Get History statement", 4, typeof(HandleTransStatementReport)));
            LocalTokensDictionary.TryAdd("ix2[XvF%n/6VaOq&udfcSH%$@E", new VFXToken(TokensEnum.GET_STMT_ACC_POS_TOKEN, "ix2[XvF%n/6VaOq&udfcSH%$@E", "Get statement open trades", 4, typeof(HandlePosStatementReport)));

            LocalTokensDictionary.TryAdd("gnYJfHagnmtfFbiser.hdr6ACe1", new VFXToken(TokensEnum.SUBMIT_OTP_TOKEN, "gnYJfHagnmtfFbiser.hdr6ACe1", "Submit otp", 1, typeof(HandleSubmitOTP)));
            LocalTokensDictionary.TryAdd("HRJ9Hagnmtilmi$er.oduOAC*0", new VFXToken(TokensEnum.SEND_OTP, "HRJ9Hagnmtilmi$er.oduOAC*0", "resend otp", 1, typeof(HandleResendOTPRequest)));

            // The handshake token has no branch of its own in ReceiveFromServer, so a handshake
            // message is dropped while IsBusy is true like any other pushed message.
            LocalTokensDictionary.TryAdd("ZQ+wY<s&%K_?x[SadXnL^B-D2L", new VFXToken(TokensEnum.CONNECT_HANDCHAKE_TOKEN, "ZQ+wY<s&%K_?x[SadXnL^B-D2L", "Handshake", 1, typeof(HandleShakeMessage)));
            // The routing token is the one pushed message handled even while IsBusy is true:
            // ReceiveFromServer gives it its own branch, runs its handler and leaves IsWaiting and
            // the queue untouched.
            LocalTokensDictionary.TryAdd("/eC*J5)u1N7itLb8$-8S`L4kfw", new VFXToken(TokensEnum.ROUT_SERVER_TOKEN, "/eC*J5)u1N7itLb8$-8S`L4kfw", "server routing", 2, typeof(HandleRoutingResult)));
            LoginViewModel = parent;
            Address = ip;
            Port = port;
            // The username is stored upper-cased and is sent that way in the login parameters and
            // in the mail requests; ChangeLogin upper-cases the new user's name the same way.
            Username = username.ToUpper();
            Password = password;
            isSilentLogin = _isSilentLogin;
            UserType = "CLIENT";
            this.WLID = WLID;
            FCMToken = FcmToken;
            // Replaces SelectedServer with the first entry of the server list whose CompanyName
            // equals the current selection's CompanyName; FirstOrDefault yields null when no entry
            // matches.
            VertexAppManager.Instance.SelectedServer = (VertexAppManager.Instance.Servers.ServersList.Where(a => a.CompanyName == VertexAppManager.Instance.SelectedServer.CompanyName)).FirstOrDefault();
            // With no matching server the constructor tells the user, hides the loading dialog and
            // returns without calling ConnectAsync, leaving a session object that never connects.
            if (VertexAppManager.Instance.SelectedServer == null)
            {
                App.ToastMSG("Unable to find server");
                UserDialogs.Instance.HideLoading();
                LoginViewModel.Loading = false;
                return;
            }
            // Starts the connection; the base class reports success through OnConnected, which
            // sends the login, and failure through OnError.
            ConnectAsync();
        }

        /// <summary>
        /// Sorts socket errors into three groups. Refusal, reset, abort, shutdown and timeout reset
        /// the login UI and return to a login page; an unreachable network always swaps in a new
        /// login page; any other error tries a fresh reconnect on a background task.
        /// </summary>
        protected override void OnError(SocketError Err)
        {
            switch (Err)
            {
                case SocketError.ConnectionAborted:
                case SocketError.ConnectionRefused:
                case SocketError.ConnectionReset:
                case SocketError.Shutdown:
                case SocketError.TimedOut:
                    // Clears the quote view model and ends the login spinner so the login screen
                    // is usable again after the failed connection.
                    VertexAppManager.Instance.QuoteViewModel = null;
                    VertexAppManager.Instance.LoginViewModel.Loading = false;
                    VertexAppManager.Instance.QuoteViewModel = null;
                    UserDialogs.Instance.HideLoading();
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("ServerUnreachable"));
                    // Records the failure in the app journal as well as showing a toast.
                    App.SaveInJournal("Cannot login, server unreachable");
                    // Page changes must run on the UI thread, and this callback comes from the
                    // socket side, so the check and the page swap are posted to the main thread.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        try
                        {
                            // Reads the type of the top page; with an empty stack lastIndex is -1,
                            // the indexer throws, and the catch returns so nothing is replaced.
                            int lastIndex = Application.Current.MainPage.Navigation.NavigationStack.Count - 1;
                            Type currentPageType = VertexAppManager.Instance.Navigation.NavigationStack[lastIndex].GetType();
                            LoginPage loginPage = VertexAppManager.Instance.LoginViewModel.page;
                            // Without a login page recorded on the login view model there is
                            // nothing to compare with, and the current page is kept.
                            if (loginPage == null)
                                return;
                            // When the top page is already a login page, no second one is created.
                            if (currentPageType == loginPage.GetType())
                                return;
                        }
                        catch (Exception)
                        {
                            return;
                        }
                        // Reached only when the top page was read without error and is not a login
                        // page; the whole navigation stack is replaced by a new one rooted at a
                        // login page.
                        Application.Current.MainPage = new NavigationPage(new LoginPage());
                    });
                    break;
                case SocketError.NetworkUnreachable:
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // Unlike the branch above, this swaps in a new login page without first
                        // checking what is on screen.
                        Application.Current.MainPage = new NavigationPage(new LoginPage());
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("CheckConnection"));
                        UserDialogs.Instance.HideLoading();
                        return;
                    });
                    break;
                default:
                    // Runs the reconnect attempt on a thread-pool task so the socket callback
                    // returns at once.
                    System.Threading.Tasks.Task.Run(async () =>
                    {
                        // Clears IsBusy on the session held by VertexAppManager before deciding
                        // whether to reconnect.
                        VertexAppManager.Instance.ClientService.IsBusy = false;
                        // Without internet access the task ends here and no reconnect is
                        // attempted.
                        if (Xamarin.Essentials.Connectivity.NetworkAccess != NetworkAccess.Internet)
                        {
                            return;
                        }
                        else if (VertexAppManager.Instance.ClientService.IsBusy && VertexAppManager.Instance.ClientService.IsConnectedToServer)
                        {
                            // A session that is busy and still marked as connected is left alone.
                            return;
                        }
                        // Logout clears the queue, the waiting state and the ids and disconnects;
                        // ChangeLogin then reconnects with the stored UserInfo credentials and the
                        // first server whose CompanyName equals the user's ServerName.
                        VertexAppManager.Instance.ClientService.Logout();
                        var server = VertexAppManager.Instance.Servers.ServersList.Where(a => a.CompanyName == VertexAppManager.Instance.LoginViewModel.UserInfo.ServerName).FirstOrDefault();
                        VertexAppManager.Instance.ClientService.ChangeLogin(VertexAppManager.Instance.LoginViewModel.UserInfo, server);
                    });
                    break;
            }
        }

        /// <summary>
        /// Sends the login from a thread-pool task instead of from inside the connect callback.
        /// </summary>
        protected override void OnConnected()
        {
            Task.Run(() =>
            {
                SendAuthentication();
            });
        }

        /// <summary>
        /// Only the connected flag is cleared here; the queue, IsWaiting and the ids stay as they
        /// are until Logout or a new login resets them.
        /// </summary>
        protected override void OnDisconnected()
        {

            IsConnectedToServer = false;
        }

        /// <summary>
        /// Turns each received chunk into whole messages. Text is appended to vBuffer until a chunk
        /// ends with m_SROWEND, and then all buffered text is split into messages that are
        /// dispatched in order.
        /// </summary>
        protected override void OnReceived(byte[] buffer, long offset, long size)
        {
            if (VertexAppManager.Instance.ClientService != null)
                VertexAppManager.Instance.ClientService.ServerTime = DateTime.Now;
            App.HideWaiting();
            base.OnReceived(buffer, offset, size);
            string retString = Encoding.UTF8.GetString(buffer, (int)offset, (int)size);

            // A chunk that does not end with the terminator is kept and nothing is dispatched. For
            // example, "A" + m_SROWEND + "B" is held whole, and a following "C" + m_SROWEND gives
            // "A" + m_SROWEND + "BC" + m_SROWEND, which holds two messages.
            if (!retString.EndsWith(m_SROWEND))
            {
                vBuffer += retString;
                return;
            }
            else
            {
                // When nothing was held back, the chunk is processed on its own; otherwise the
                // buffered text and this chunk are joined and the buffer is emptied.
                if (vBuffer.Length > 0)
                {
                    vBuffer += retString;
                    retString = vBuffer;
                    vBuffer = "";
                }
            }
            // Splitting with StringSplitOptions.None leaves an empty last element, because the
            // text ends with the separator: "X" + m_SROWEND + "Y" + m_SROWEND splits into "X", "Y"
            // and "".
            var list = new List<string>(retString.Split(new string[] { m_SROWEND }, StringSplitOptions.None));
            // The terminator is put back on each piece because GetParametersString needs it to
            // find where the parameters end; the trailing empty piece becomes the bare terminator,
            // which has no TKN_END and is ignored by GenerateServerMessage.
            list.ForEach(x => GenerateServerMessage(x + m_SROWEND));
        }
        /// <summary>
        /// Makes an account current: it persists the choice, sets the ids, rebuilds the user's full
        /// name, clears the account's cached data on the UI thread, and then queues the requests
        /// that reload it. The ids must be set before the requests, since every request reads
        /// SelectedClientID and SelectedAccountID when it is built.
        /// </summary>
        internal void SelectAccount(long accountId)
        {
            if (!IsConnected || !IsConnectedToServer)
            {
                // Offline, nothing changes except that the account-loading flag is cleared so
                // callers waiting on it stop.
                VertexAppManager.Instance.DataBuffer.isLoadingAccount = false;
                return;
            }

            VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID = accountId;
            // Rewrites the stored UserInfo table from the login view model's full list so the new
            // AccountID is saved with the rest.
            VertexAppManager.Instance.DBConn.db.DeleteAll<UserInfo>();
            VertexAppManager.Instance.DBConn.db.InsertAll(VertexAppManager.Instance.ClientService.LoginViewModel.AllUsersInfoList, typeof(UserInfo));

            VertexAppManager.Instance.DataBuffer.AccountSummary.LabelsVisibility = false;
            VertexAppManager.Instance.DataBuffer.SelectedAccountChanged = true;
            // Takes the first account in AccountsBuffer with the requested id; the journal line
            // and the rest of the method read from this object.
            VertexAppManager.Instance.DataBuffer.CurrentAccount = VertexAppManager.Instance.DataBuffer.AccountsBuffer.Where(x => x.AccountId == accountId).FirstOrDefault();
            App.SaveInJournal($"Client {VertexAppManager.Instance.DataBuffer.CurrentAccount.username}: {VertexAppManager.Instance.DataBuffer.CurrentAccount.AccountId} is Selected Under {VertexAppManager.Instance.LoginViewModel.UserInfo.ServerName} Server.");

            // The previous saved account for this login is removed before inserting, so each
            // login keeps one stored selection.
            VertexAppManager.Instance.DBConn.DeleteSelectedAccount(VertexAppManager.Instance.DataBuffer.CurrentAccount.LoginId);
            VertexAppManager.Instance.DBConn.db.Insert(VertexAppManager.Instance.DataBuffer.CurrentAccount);
            VertexAppManager.Instance.DBConn.db.Commit();

            // Both ids are set here, before RefreshIsUsed, GetComplementData and GetAlerts build
            // their parameter lists below.
            SelectedAccountID = accountId;
            SelectedClientID = VertexAppManager.Instance.DataBuffer.CurrentAccount.ClientId;

            VertexAppManager.Instance.DataBuffer.AccountSummary.SelectedAccount = VertexAppManager.Instance.DataBuffer.CurrentAccount;
            VertexAppManager.Instance.SelectedAccount = accountId;
            // Builds the display name from FirstName and each non-empty further name part,
            // separated by single spaces; for example FirstName "A", SecondName empty, ThirdName
            // "B" and LastName "C" give "A B C".
            VertexAppManager.Instance.LoginViewModel.UserInfo.FullName = VertexAppManager.Instance.DataBuffer.CurrentAccount.FirstName;
            if (!string.IsNullOrEmpty(VertexAppManager.Instance.DataBuffer.CurrentAccount.SecondName))
                VertexAppManager.Instance.LoginViewModel.UserInfo.FullName += " " + VertexAppManager.Instance.DataBuffer.CurrentAccount.SecondName;
            if (!string.IsNullOrEmpty(VertexAppManager.Instance.DataBuffer.CurrentAccount.ThirdName))
                VertexAppManager.Instance.LoginViewModel.UserInfo.FullName += " " + VertexAppManager.Instance.DataBuffer.CurrentAccount.ThirdName;
            if (!string.IsNullOrEmpty(VertexAppManager.Instance.DataBuffer.CurrentAccount.LastName))
                VertexAppManager.Instance.LoginViewModel.UserInfo.FullName += " " + VertexAppManager.Instance.DataBuffer.CurrentAccount.LastName;

            // Buffers bound to the UI are cleared on the main thread: at once when called there,
            // so the replies to the requests below are not cleared away.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Empties every per-account list and the summary so nothing from the previous
                // account stays on screen.
                VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Clear();
                VertexAppManager.Instance.DataBuffer.ProvidersBuffer.Clear();
                VertexAppManager.Instance.DataBuffer.FixedOrdersBuffer.Clear();
                if (VertexAppManager.Instance.DataBuffer.HistoryBuffer != null)
                    VertexAppManager.Instance.DataBuffer.HistoryBuffer.Clear();
                VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer.Clear();
                VertexAppManager.Instance.DataBuffer.NetTradeBuffer.Clear();
                VertexAppManager.Instance.DataBuffer.PositionsBuffer.Clear();
                VertexAppManager.Instance.DataBuffer.AlertsBuffers.Clear();
                VertexAppManager.Instance.DataBuffer.AccountSummary.ClearData();
                // Puts the new account's name in the flyout menu, and in the users view when both
                // its view model and page exist.
                VertexAppManager.Instance.FlyoutPage1Flyout.SetUsername(VertexAppManager.Instance.DataBuffer.CurrentAccount);
                if (VertexAppManager.Instance.UsersViewModel != null && VertexAppManager.Instance.UsersPage != null)
                    VertexAppManager.Instance.UsersViewModel.SetUsername(VertexAppManager.Instance.DataBuffer.CurrentAccount);

            });

            // Shows a loading dialog with empty text while the requests below are answered.
            UserDialogs.Instance.ShowLoading("");

            // RefreshIsUsed is sent first; GetComplementData and GetAlerts then queue behind it,
            // because only one request is outstanding at a time.
            RefreshIsUsed(SelectedClientID.ToString());
            // Forces a blocking collection of all generations after the cached lists were dropped.
            GC.Collect(2, GCCollectionMode.Forced);

            GetComplementData(SelectedAccountID);
            VertexAppManager.Instance.DataBuffer.Handeshakerecieved = false;
            GetAlerts();
            // Lets the history page know the account changed, when that page exists.
            if (VertexAppManager.Instance.HistoryPage != null)
                VertexAppManager.Instance.HistoryPage.SelectedAccountChanged = true;
        }

        internal void StartSendPrices()
        {
            // Sends no parameters; it uses only the token and the session id.
            SendToServer(new ClientRequest(this, TokensEnum.START_MARKET_TOKEN, null, "Start Sending Prices", LocalTokensDictionary, SID));
        }

        internal void GetSymbolsUnits()
        {
            SendToServer(new ClientRequest(this, TokensEnum.GET_UNITS_TOKEN, null, "Requesting Units", LocalTokensDictionary, SID));
        }

        /// <summary>
        /// Reads globals from a comma-separated string, of which at least four fields are needed.
        /// Field 3 is parsed as a long and stored as its absolute value, field 2 as an int:
        /// "a,b,5,-2" gives ValidLotsLocation 2 and RequoteTimer 5. Fewer fields throw
        /// IndexOutOfRangeException, and non-numeric fields throw FormatException.
        /// </summary>
        internal void SetGlobals(string v)
        {

            var list = v.Split(',');
            VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ValidLotsLocation = Math.Abs(long.Parse(list[3]));
            VertexAppManager.Instance.DataBuffer.GlobalsBuffer.RequoteTimer = int.Parse(list[2]);


        }

        internal void GetComplementData(long AccountID)
        {
            // Uses the current SelectedClientID together with the account id passed in, so
            // SelectedClientID must already belong to that account.
            List<string> pList = new List<string>() { SelectedClientID.ToString(), AccountID.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.GET_ACCOUNT_COMPLEMENT_DATA_TOKEN, pList, "Get Complement Data", LocalTokensDictionary, SID));
        }

        internal void GetPrivs()
        {
            List<string> pList = new List<string>() { SelectedClientID.ToString(), "CLIENT" };
            SendToServer(new ClientRequest(this, TokensEnum.GET_PRIVS_TOKEN, pList, "Get Privs", LocalTokensDictionary, SID));
        }

        internal void GetOpenPositions()
        {
            // Without a selected account (0) no request is sent.
            if (SelectedAccountID == 0)
                return;
            List<string> pList = new List<string>() { SelectedClientID.ToString(), SelectedAccountID.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.GETOPENPOS_TOKEN, pList, "Get Open Positions", LocalTokensDictionary, SID));
        }

        internal void GetOrders()
        {

            List<string> pList = new List<string>() { SelectedClientID.ToString(), SelectedAccountID.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.GET_PENDING_ORDERS_TOKEN, pList, "Get Pending Orders", LocalTokensDictionary, SID));
        }

        internal void GetFixedOrders()
        {

            List<string> pList = new List<string>() { SelectedClientID.ToString(), SelectedAccountID.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.GET_FIXED_ORDER, pList, "Get Fixed Orders", LocalTokensDictionary, SID));
        }

        internal void GetALLProvider()
        {
            List<string> pList = new List<string>() { };
            SendToServer(new ClientRequest(this, TokensEnum.GET_ALL_PROVIDER, pList, "Get all Provider", LocalTokensDictionary, SID));
        }

        internal void GetMails()
        {
            // Mail requests use LoginClientID, the logged-in user, rather than the selected
            // client; "0" fills the mail id slot that GetMailBody and DeleteMail fill with a real
            // id.
            List<string> pList = new List<string> { "2", LoginClientID.ToString(), "0" };
            SendToServer(new ClientRequest(this, TokensEnum.GET_ALL_MAILS_TOKEN, pList, "Requesting mails", LocalTokensDictionary, SID));
        }

        internal void GetNews()
        {
            // Headlines are requested only when news is enabled in DataBuffer.
            if(VertexAppManager.Instance.DataBuffer.EnableNews)
                 SendToServer(new ClientRequest(this, TokensEnum.GET_NEWS_HEADLINES_TOKEN, null, "Requesting News", LocalTokensDictionary, SID));
        }

        internal void GetNews(string ID)
        {
            List<string> pList = new List<string> { ID };
            SendToServer(new ClientRequest(this, TokensEnum.GET_NEWS_BODY_TOKEN, pList, "Requesting News Details", LocalTokensDictionary, SID));
        }

        /// <summary>
        /// Points the session at another server and user and reconnects with a silent login. IsBusy
        /// is set so pushed messages are dropped during the switch. If parsing the address or port
        /// throws, the catch still sets the server and calls ConnectAsync, so the connect uses
        /// whatever Address, Port and Endpoint had been assigned before the exception.
        /// </summary>
        public void ChangeLogin(UserInfo newUser, Responses.Server server)
        {
            try
            {
                VertexAppManager.Instance.DataBuffer.Handeshakerecieved = false;
                IsBusy = true;
                Address = server.ip;
                // The port is parsed from the server entry's text and the address with
                // IPAddress.Parse, so the entry must hold a literal IP address and a numeric port,
                // otherwise the catch below runs.
                Port = int.Parse(server.port);
                Endpoint = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(Address), Port);

                Username = newUser.Username.ToUpper();
                Password = newUser.Password;
                // A login started here is always silent, whatever the constructor was given.
                isSilentLogin = true;
                WLID = server.WLID;

                VertexAppManager.Instance.ClientService.IsLogining = true;
                VertexAppManager.Instance.SelectedServer = server;
                // Reconnects; the base class then calls OnConnected, which sends a login with the
                // credentials set above.
                ConnectAsync();

            }
            catch (Exception e)
            {

                // Runs only after an exception above; the error is reported after the connect has
                // been started.
                VertexAppManager.Instance.SelectedServer = server;
                ConnectAsync();
                VertexAppManager.Instance.TrackError(e);
            }
        }

        internal void GetMailBody(string MailID)
        {
            // Same slot layout as GetMails, with the mail id in the third slot.
            List<string> pList = new List<string> { "2", LoginClientID.ToString(), MailID };
            SendToServer(new ClientRequest(this, TokensEnum.GET_MAIL_TOKEN, pList, "Requesting mail", LocalTokensDictionary, SID));
        }

        internal void GetAllSymbolsDelivryItems()
        {
            // Delegates to the single request for all delivery items.
            GetALLDeliveryItems();
        }
        internal void GetAllSymbolsDelivryItems2()
        {
            // Sends one GetDeliveryItems request per symbol flagged IsDelivery; all but the first
            // queue behind each other and are answered one at a time.
            foreach (var symbol in VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values)
            {
                if (symbol.IsDelivery)
                    GetDeliveryItems(symbol.Id);
            }
        }

        internal void DeleteMail(string MailID)
        {
            List<string> pList = new List<string> { "2", LoginClientID.ToString(), MailID };
            SendToServer(new ClientRequest(this, TokensEnum.DELETE_MAIL_TOKEN, pList, "Delete mail", LocalTokensDictionary, SID));
        }

        internal void SendMailToDept(string TO, string subject, string message)
        {
            // The message text is wrapped in HEAD and paragraph tags before sending; the text
            // itself is inserted as given.
            message = "<HEAD><p>" + message + "</p></HEAD>";
            // TO is the third parameter here and an empty string closes the list, whereas
            // SendMailToUN puts a literal "2" third and TO fourth.
            List<string> pList = new List<string> { "2", LoginClientID.ToString(), TO, subject, message, Username, "" };
            SendToServer(new ClientRequest(this, TokensEnum.SEND_MAIL_TO_DEP_TOKEN, pList, "Send mail", LocalTokensDictionary, SID));
        }

        internal void SendMailToUN(string TO, string subject, string message)
        {
            message = "<HEAD><p>" + message + "</p></HEAD>";
            List<string> pList = new List<string> { "2", LoginClientID.ToString(), "2", TO, subject, message, Username };
            SendToServer(new ClientRequest(this, TokensEnum.SEND_MAIL_TO_UN_TOKEN, pList, "Send mail", LocalTokensDictionary, SID));
        }

        internal void GetAccountHistory(string v1, string v2, int lastDays)
        {
            // With no account selected the history page is marked empty and no request is sent.
            if (SelectedAccountID < 1)
            {
                VertexAppManager.Instance.HistoryPageViewModel.IsDisplayListEmpty = true;
                return;
            }

            // The third slot is sent empty; lastDays and the two caller strings follow in that
            // order.
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), "", lastDays.ToString(), v1, v2 };
            SendToServer(new ClientRequest(this, TokensEnum.GET_ACCOUNT_HISTORY_TOKEN, pList, "Get Account History", LocalTokensDictionary, SID));
            // SendToServer has already dropped the request when offline; marking the list empty
            // here keeps the page from showing stale data.
            if (!IsConnectedToServer || !IsConnected)
            {
                VertexAppManager.Instance.HistoryPageViewModel.IsDisplayListEmpty = true;
            }
        }
        internal void GetAccountAnaltyicsHistory(int lastDays, VertexAnalyticsViewModel vertexAnalyticsViewModel)
        {
            // No analytics request while DataBuffer.Relogging is set.
            if (VertexAppManager.Instance.DataBuffer.Relogging)
                return;
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), "", lastDays.ToString(), "", "" };
            // The view model is attached to the request, and ReceiveFromServer calls its
            // OnCallBack after the handler for the completed reply has run.
            SendToServer(new ClientRequest(this, TokensEnum.GET_ACCOUNT_ANALYTICS_HISTORY_TOKEN, pList, "Get Account History", LocalTokensDictionary, SID, vertexAnalyticsViewModel));
        }
        internal void GetAccountAnaltyicsHistoryInChart(int lastDays, AnalyticsViewModel analyticsviewmodel)
        {
            if (VertexAppManager.Instance.DataBuffer.Relogging)
                return;
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), "", lastDays.ToString(), "", "" };
            SendToServer(new ClientRequest(this, TokensEnum.GET_ACCOUNT_ANALYTICS_HISTORY_TOKEN, pList, "Get Account History", LocalTokensDictionary, SID, analyticsviewmodel));
        }


        internal void GetChartHistory(long symbolid, int period, string fromdate, string todate, WebChartViewModel webchartviewmodel, bool getHalfTick)
        {

            if (VertexAppManager.Instance.DataBuffer.Relogging)
                return;
            // The full chart request carries the symbol, period and both dates; the half-tick
            // request reuses only the symbol, period and end date.
            List<string> pList = new List<string> { symbolid.ToString(), period.ToString(), fromdate, todate };
            // With getHalfTick two requests go out in sequence and the view model is attached only
            // to the second, so its callback runs once, after the half-tick reply; requests are
            // answered one at a time in queue order.
            if (getHalfTick)
            {
                SendToServer(new ClientRequest(this, TokensEnum.GET_CHART_DATA_TOKEN, pList, "Get Chart History", LocalTokensDictionary, SID));
                pList = new List<string> { symbolid.ToString(), period.ToString(), todate };
                SendToServer(new ClientRequest(this, TokensEnum.GET_SYMBOL_HALF_TICK_TOKEN, pList, "Requesting symbol half tick", LocalTokensDictionary, SID, webchartviewmodel));
            }
            else
            {
                SendToServer(new ClientRequest(this, TokensEnum.GET_CHART_DATA_TOKEN, pList, "Get Chart History", LocalTokensDictionary, SID, webchartviewmodel));
            }
            // Offline, both sends were dropped, so the callback is invoked directly to release the
            // waiting chart.
            if (!IsConnectedToServer || !IsConnected)
            {
                if (webchartviewmodel != null)
                    webchartviewmodel.OnCallBack();
            }

        }
        internal void GetHalfTick(long symbolid, int period, string todate, WebChartViewModel webchartviewmodel)
        {
            if (VertexAppManager.Instance.DataBuffer.Relogging)
                return;
            List<string> pList = new List<string> { symbolid.ToString(), period.ToString(), todate };
            // Sends only the half-tick request, with the view model attached for the callback.
            SendToServer(new ClientRequest(this, TokensEnum.GET_SYMBOL_HALF_TICK_TOKEN, pList, "Requesting symbol half tick", LocalTokensDictionary, SID, webchartviewmodel));
            // Offline the request was dropped, so the chart's callback is run at once instead of
            // waiting for a reply.
            if (!IsConnectedToServer || !IsConnected)
            {
                if (webchartviewmodel != null)
                    webchartviewmodel.OnCallBack();
            }

        }
        internal void GetChartHistory(long symbolid)
        {

            if (VertexAppManager.Instance.DataBuffer.Relogging)
                return;
            // This overload sends fixed literal values with the symbol id and attaches no view
            // model.
            List<string> pList = new List<string> { symbolid.ToString(), "4","01/01/5555 00:00", "20" };
            SendToServer(new ClientRequest(this, TokensEnum.GET_SYMBOL_HISTORY_SCROLL_TOKEN, pList, "Requesting symbol scroll history", LocalTokensDictionary, SID));
        }

        internal void getAccounts()
        {
            List<string> pList = new List<string> { LoginClientID.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.GET_ACCOUNTS_TOKEN, pList, "Get Accounts", LocalTokensDictionary, SID));
        }

        internal void getDepartments()
        {
            // Departments are requested only while the cached list is empty; once filled, later
            // calls send nothing.
            if (VertexAppManager.Instance.DataBuffer.DepartmentsBuffer.Count > 0)
                return;
            List<string> pList = new List<string> { LoginClientID.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.GET_DEPARTMENTS_TOKEN, pList, "Get Departments", LocalTokensDictionary, SID));
        }
        internal void SubmitOTP(string OTP)
        {
            List<string> pList = new List<string> { OTP };
            // The OTP is sent as the only parameter.
            SendToServer(new ClientRequest(this, TokensEnum.SUBMIT_OTP_TOKEN, pList, "Submit OTP", LocalTokensDictionary, SID));
        }
        internal void ResendOTP()
        {
            List<string> pList = new List<string> { LoginClientID.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.SEND_OTP, pList, "resend OTP", LocalTokensDictionary, SID));
        }

        internal void getClients()
        {
            List<string> pList = new List<string> { LoginClientID.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.GET_CLIENTS_TOKEN, pList, "Get Clients", LocalTokensDictionary, SID));
        }

        /// <summary>
        /// Places a stop-loss/take-profit order after three local checks: the client is not
        /// read-only, the account is not locked, and the lot size is a whole multiple of the
        /// symbol's MinAmountPerDeal.
        /// </summary>
        internal void NewManageSLTP(string key, string symID, string lots, string TP, string SL, string LastQuoteTime)
        {
            if (VertexAppManager.Instance.DataBuffer.ReadOnly)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientReadOnly"));
                App.SaveInJournal($"Client is Read Only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                UserDialogs.Instance.HideLoading();
                return;
            }

            else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.isLocked)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsLocked"));
                App.SaveInJournal($"Account is locked, Please contact your Administrator for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                UserDialogs.Instance.HideLoading();
                return;
            }
            VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(long.Parse(symID), out MWSymbol symbol);
            // The multiple check uses decimal arithmetic, which is exact in base ten: with
            // MinAmountPerDeal 0.1, lots "0.3" gives 0.3 % 0.1 = 0 and passes, while "0.25" leaves
            // 0.05 and is refused. decimal.Parse uses the current culture's number format.
            if (decimal.Parse(lots) % symbol.MinAmountPerDeal != 0)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }

            // SL is placed before TP in the list although the method takes TP before SL; the
            // server reads by position.
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), key, symID, lots, SL, TP,
                "2", LoginClientID.ToString(), "0" , VertexAppManager.Instance.DataBuffer.LastTickTime, LastQuoteTime, ""};
            SendToServer(new ClientRequest(this, TokensEnum.NEW_SL_TP_TOKEN, pList, "new SLTP order", LocalTokensDictionary, SID));
        }

        internal void UpdateManageSLTP(string key, string symID, string lots, string TP, string SL, string LastQuoteTime)
        {
            // Updates are not sent while DataBuffer.Relogging is set.
            if (VertexAppManager.Instance.DataBuffer.Relogging)
                return;

            if (VertexAppManager.Instance.DataBuffer.ReadOnly)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientReadOnly"));
                App.SaveInJournal($"Client is Read Only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                UserDialogs.Instance.HideLoading();
                return;
            }

            else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.isLocked)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsLocked"));
                App.SaveInJournal($"Account is locked, Please contact your Administrator for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                UserDialogs.Instance.HideLoading();
                return;
            }
            VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(long.Parse(symID), out MWSymbol symbol);
            if (decimal.Parse(lots) % symbol.MinAmountPerDeal != 0)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }

            // Compared with a new SL/TP order, a "0" follows lots here and the last fixed slot
            // moves: "2" and LoginClientID come right after TP, before the tick and quote times.
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), key, symID, lots, "0", SL, TP,
                "2", LoginClientID.ToString(),VertexAppManager.Instance.DataBuffer.LastTickTime, LastQuoteTime,"" };
            SendToServer(new ClientRequest(this, TokensEnum.UPDATE_SL_TP_ORDER_TOKEN, pList, "Update SLTP order", LocalTokensDictionary, SID));
        }

        /// <summary>
        /// Closes all or part of one open position. Refusals for read-only or locked state also
        /// take the ticket out of InversePositions; after that the free margin is worked out, the
        /// position is looked up, and the amount must be a whole multiple of the symbol's minimum
        /// and lie between its minimum and maximum.
        /// </summary>
        internal void CloseOrder(long selectedAccount, string amount, long key, string TransTag = "")
        {

            if (VertexAppManager.Instance.DataBuffer.ReadOnly)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientReadOnly"));
                App.SaveInJournal($"Client is Read Only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                UserDialogs.Instance.HideLoading();
                // A refused close is no inverse: the position's id leaves InversePositions.
                VertexAppManager.Instance.DataBuffer.InversePositions.Remove(key);
                return;
            }

            else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.isLocked)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsLocked"));
                App.SaveInJournal($"Account is locked, Please contact your Administrator for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                UserDialogs.Instance.HideLoading();
                VertexAppManager.Instance.DataBuffer.InversePositions.Remove(key);
                return;
            }
            decimal FreeMargin;
            // Margin accounts send the summary's FreeMargin; other accounts send Balance + Credit
            // - ReqMargin, for example 1000 + 200 - 300 = 900.
            if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount)
            {
                FreeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin;
            }
            else
            {
                FreeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance +
                    VertexAppManager.Instance.DataBuffer.AccountSummary.Credit - VertexAppManager.Instance.DataBuffer.AccountSummary.ReqMargin;
            }
            OpenPosition Position = VertexAppManager.Instance.DataBuffer.GetOpenPosition(key);


            // An unknown ticket stops here with a toast and a journal entry.
            if (Position == null)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidTicketID"));
                App.SaveInJournal($"Invalid Ticket ID for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                UserDialogs.Instance.HideLoading();
                return;
            }
            if (decimal.Parse(amount) % Position.PosSymbol.MinAmountPerDeal != 0)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                UserDialogs.Instance.HideLoading();
                return;
            }
            // The range check comes after the multiple check: with minimum 1 and maximum 100, an
            // amount of 0 passes 0 % 1 = 0 but fails here for being below 1, and 150 fails for
            // being above 100.
            if (decimal.Parse(amount) > Position.PosSymbol.MaxAmountPerDeal || decimal.Parse(amount) < Position.PosSymbol.MinAmountPerDeal)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                UserDialogs.Instance.HideLoading();
                return;
            }

            // Prices and margin are turned into text with decimal.ToString, which uses the current
            // culture. The reference ask goes sixth and the reference bid last, after TransTag.
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), key.ToString(), Position.SymbolId.ToString(),
                Position.CurrentPrice.ToString(), Position.PosSymbol.ReferenceSymbol.AskWithSpread.ToString(), amount,
                LoginClientID.ToString(), FreeMargin.ToString(),"0",
                VertexAppManager.Instance.DataBuffer.LastTickTime, Position.PosSymbol.LastQuoteTime, TransTag,Position.PosSymbol.ReferenceSymbol.BidWithSpread.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.CLOSE_POS_ORDER_TOKEN, pList, "Close Position", LocalTokensDictionary, SID));
        }

        /// <summary>
        /// Closes several positions at once from strings the caller has already joined. Only the
        /// read-only and locked checks run here; the amounts and tickets go to the server as given,
        /// under the same token as a single close.
        /// </summary>
        internal void CloseSelectedOrders(string TicketIds, string SymbIds, string prices, string RefAskPrcies,
            string Lots, string lastQuoteTime, string transTag, string RefBidPrcies)
        {
            if (VertexAppManager.Instance.DataBuffer.ReadOnly)
            {
                // The trade view's busy indicator is cleared only when the refused batch is the
                // one the trade view is tracking.
                if (TicketIds == VertexAppManager.Instance.TradeViewModel.TicketIDs)
                    VertexAppManager.Instance.TradeViewModel.BusyIndicatorVisible = false;
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientReadOnly"));
                App.SaveInJournal($"Client is Read Only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                UserDialogs.Instance.HideLoading();
                return;
            }

            else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.isLocked)
            {
                if (TicketIds == VertexAppManager.Instance.TradeViewModel.TicketIDs)
                    VertexAppManager.Instance.TradeViewModel.BusyIndicatorVisible = false;
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsLocked"));
                App.SaveInJournal($"Account is locked, Please contact your Administrator for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }


            decimal FreeMargin;
            if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount)
            {
                FreeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin;
            }
            else
            {
                FreeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance +
                    VertexAppManager.Instance.DataBuffer.AccountSummary.Credit - VertexAppManager.Instance.DataBuffer.AccountSummary.ReqMargin;
            }

            // Same slot layout as CloseOrder, with joined ticket, symbol, price and lot strings in
            // place of single values.
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), TicketIds, SymbIds,prices,RefAskPrcies,Lots,
                LoginClientID.ToString(), FreeMargin.ToString(),"0",
                VertexAppManager.Instance.DataBuffer.LastTickTime, lastQuoteTime, transTag, RefBidPrcies };
            SendToServer(new ClientRequest(this, TokensEnum.CLOSE_POS_ORDER_TOKEN, pList, "Close Position", LocalTokensDictionary, SID));
        }

        internal void CancelSelectedLimits(string TicketIds)
        {
            // The orders busy indicator is shown before the checks and is hidden again on refusal.
            VertexAppManager.Instance.TradeViewModel.BusyIndicatorOrdersVisible = true;
            if (VertexAppManager.Instance.DataBuffer.ReadOnly)
            {
                VertexAppManager.Instance.TradeViewModel.SelectedOrderIDs = "";
                // Limit and SL/TP cancellations share one indicator, so on refusal it is hidden
                // only when no SL/TP cancellation is pending, that is when SelectedManagedIDs is
                // empty.
                if (VertexAppManager.Instance.TradeViewModel.SelectedManagedIDs == "")
                    VertexAppManager.Instance.TradeViewModel.BusyIndicatorOrdersVisible = false;
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientReadOnly"));
                App.SaveInJournal($"Client is Read Only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }

            else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.isLocked)
            {
                VertexAppManager.Instance.TradeViewModel.SelectedOrderIDs = "";
                if (VertexAppManager.Instance.TradeViewModel.SelectedManagedIDs == "")
                    VertexAppManager.Instance.TradeViewModel.BusyIndicatorOrdersVisible = false;
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsLocked"));
                App.SaveInJournal($"Account is locked, Please contact your Administrator for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            // The indicator is switched on again just before sending.
            VertexAppManager.Instance.TradeViewModel.BusyIndicatorOrdersVisible = true;
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), TicketIds,
                "2", LoginClientID.ToString(), "0", ""};
            SendToServer(new ClientRequest(this, TokensEnum.DELETE_LIMIT_ORDER_TOKEN, pList, "Delete stop order", LocalTokensDictionary, SID));

        }


        /// <summary>
        /// Mirror of CancelSelectedLimits for SL/TP orders: on refusal it clears SelectedManagedIDs
        /// and hides the shared indicator only when SelectedOrderIDs is empty.
        /// </summary>
        internal void CancelSelectedManages(string TicketIds)
        {
            VertexAppManager.Instance.TradeViewModel.BusyIndicatorOrdersVisible = true;
            if (VertexAppManager.Instance.DataBuffer.ReadOnly)
            {
                VertexAppManager.Instance.TradeViewModel.SelectedManagedIDs = "";
                if (VertexAppManager.Instance.TradeViewModel.SelectedOrderIDs == "")
                    VertexAppManager.Instance.TradeViewModel.BusyIndicatorOrdersVisible = false;
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientReadOnly"));
                App.SaveInJournal($"Client is Read Only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }

            else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.isLocked)
            {
                VertexAppManager.Instance.TradeViewModel.SelectedManagedIDs = "";
                if (VertexAppManager.Instance.TradeViewModel.SelectedOrderIDs == "")
                    VertexAppManager.Instance.TradeViewModel.BusyIndicatorOrdersVisible = false;
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsLocked"));
                App.SaveInJournal($"Account is locked, Please contact your Administrator for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), TicketIds,
                "2", LoginClientID.ToString(), "0", ""};
            SendToServer(new ClientRequest(this, TokensEnum.DELETE_SL_TP_ORDER_TOKEN, pList, "Delete stop order", LocalTokensDictionary, SID));

        }

        internal void GetSymbols()
        {
            // Symbols are requested for DataBuffer.SelectedClient rather than for
            // SelectedClientID.
            List<string> pList = new List<string> { VertexAppManager.Instance.DataBuffer.SelectedClient.ToString(), "CLIENT", LoginClientID.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.GET_ALL_SYMBOLS_TOKEN, pList, "Get Symbols", LocalTokensDictionary, SID));
        }

        internal void RefreshIsUsed(string ClientID)
        {
            // The client id comes from the caller; SelectAccount passes the newly selected client.
            List<string> pList = new List<string> { ClientID, "CLIENT", LoginClientID.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.REFRESH_IS_USED_TOKEN, pList, "Get Symbols", LocalTokensDictionary, SID));
            // After a dropped send the account-loading flag is cleared so the account switch does
            // not wait forever.
            if (!IsConnected || !IsConnectedToServer)
            {
                VertexAppManager.Instance.DataBuffer.isLoadingAccount = false;
                return;
            }
        }

        /// <summary>
        /// Sends a market sell after checks in this order: the symbol is not close-only, not
        /// buy-only and not fixing-only, the client is not read-only, the account is not locked,
        /// the symbol is visible, and the lots are a multiple of MinAmountPerDeal. The direction is
        /// sent as the literal "-1".
        /// </summary>
        internal void newSellOrder(long SymID, int BuySell, decimal lots, decimal Price,
            decimal EffMargin, string LastTickTime, string ClientLastQuoteTime, string TransTag,
            string Comment, string delveryItem, long ticket, long DealerDeptID, string ClientFullName, string ParentName)
        {
            VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(SymID, out MWSymbol symbol);
            if (symbol.JustClose)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("SymbolJustClose"));
                App.SaveInJournal($"Cannot place new trade, Symbol is just Close only mode for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            if (symbol.BuyOnly)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("BuyOnly"));
                App.SaveInJournal($"Cannot place sell position, Symbol is on buy only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            // Fixing symbols cannot be sold here; NewBuyOrder diverts them to NewFixedOrder
            // instead.
            if (symbol.TradingType == MWSymbol.TrdaingTypeEnum.Fixing)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("FixingOnly"));
                App.SaveInJournal($"Cannot place sell position, Symbol is on Fixing only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            if (VertexAppManager.Instance.DataBuffer.ReadOnly)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientReadOnly"));
                App.SaveInJournal($"Client is Read Only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }

            else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.isLocked)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsLocked"));
                App.SaveInJournal($"Account is locked, Please contact your Administrator for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }

            if (!symbol.IsVisible)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("UnableTradeSymbol"));
                App.SaveInJournal($"Unable to trade on this symbols for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                UserDialogs.Instance.HideLoading();
                return;
            }
            if (lots % symbol.MinAmountPerDeal != 0)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }

            // The fourth slot holds the direction, "-1" for sell; NewBuyOrder builds the same list
            // with "1".
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), SymID.ToString(), "-1",
                lots.ToString(), Price.ToString(), LoginClientID.ToString(), EffMargin.ToString(),
                LastTickTime, ClientLastQuoteTime, TransTag, Comment,delveryItem,ticket.ToString(),
                DealerDeptID.ToString(),ClientFullName,ParentName};
            SendToServer(new ClientRequest(this, TokensEnum.NEW_ORDER_TOKEN, pList, "New Order", LocalTokensDictionary, SID));
        }

        /// <summary>
        /// Sends a market buy. Account checks run before symbol checks, there is no buy-only check,
        /// and symbols traded by fixing are sent as fixed orders instead.
        /// </summary>
        internal void NewBuyOrder(long SymID, int BuySell, decimal lots, decimal Price,
            decimal EffMargin, string LastTickTime, string ClientLastQuoteTime, string TransTag,
            string Comment, string delveryItem, long ticket, long DealerDeptID, string ClientFullName, string ParentName)
        {
            if (VertexAppManager.Instance.DataBuffer.ReadOnly)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientReadOnly"));
                App.SaveInJournal($"Client is Read Only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }

            else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.isLocked)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsLocked"));
                App.SaveInJournal($"Account is locked, Please contact your Administrator for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }

            VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(SymID, out MWSymbol symbol);
            if (symbol.JustClose)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("JustClose"));
                App.SaveInJournal($"Cannot place new trade, Symbol is just Close only mode for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                UserDialogs.Instance.HideLoading();
                return;
            }
            if (lots % symbol.MinAmountPerDeal != 0)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                UserDialogs.Instance.HideLoading();
                return;
            }
            if (!symbol.IsVisible)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("UnableTradeSymbol"));
                App.SaveInJournal($"Unable to trade on this symbols for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                UserDialogs.Instance.HideLoading();
                return;
            }
            // For fixing symbols the order goes through NewFixedOrder with the symbol's
            // AskWithSpread as price, DealerDeptID -1 and empty names; the caller's price,
            // TransTag, delivery item and ticket are not passed on.
            if (symbol.TradingType == MWSymbol.TrdaingTypeEnum.Fixing)
            {
                VertexAppManager.Instance.ClientService.NewFixedOrder(symbol.Id, lots, symbol.AskWithSpread,
            EffMargin, VertexAppManager.Instance.DataBuffer.LastTickTime, symbol.LastQuoteTime, Comment,-1,"","");
                return;
            }
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), SymID.ToString(), "1",
                lots.ToString(), Price.ToString(), LoginClientID.ToString(), EffMargin.ToString(),
                LastTickTime, ClientLastQuoteTime, TransTag, Comment,delveryItem,ticket.ToString(),
                DealerDeptID.ToString(),ClientFullName,ParentName};
            SendToServer(new ClientRequest(this, TokensEnum.NEW_ORDER_TOKEN, pList, "New Order", LocalTokensDictionary, SID));
        }
        /// <summary>
        /// Places a fixed order with the same account and symbol checks as a market buy, but
        /// without journal entries.
        /// </summary>
        internal void NewFixedOrder(long SymID, decimal lots, decimal Price,
            decimal EffMargin, string LastTickTime, string ClientLastQuoteTime, string Comment,long DealerDeptID,string ClientFullName,string ParentName)
        {
            if (VertexAppManager.Instance.DataBuffer.ReadOnly)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientReadOnly"));
                return;
            }

            else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.isLocked)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsLocked"));
                return;
            }
            VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(SymID, out MWSymbol symbol);
            if (symbol.JustClose)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("JustClose"));
                UserDialogs.Instance.HideLoading();
                return;
            }
            if (lots % symbol.MinAmountPerDeal != 0)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                UserDialogs.Instance.HideLoading();
                return;
            }
            if (!symbol.IsVisible)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("UnableTradeSymbol"));
                UserDialogs.Instance.HideLoading();
                return;
            }

            // No direction slot here; a literal "2" closes the list.
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), SymID.ToString(),
                lots.ToString(), Price.ToString(), LoginClientID.ToString(), EffMargin.ToString(),
                LastTickTime, ClientLastQuoteTime, Comment,"2"};
            SendToServer(new ClientRequest(this, TokensEnum.NEW_FIXED_ORDER_TOKEN, pList, "New Fix", LocalTokensDictionary, SID));
        }


        /// <summary>
        /// Sends a delivery order under its own token. Only the read-only, locked and close-only
        /// checks run, with no lot or visibility check, and isFixed and MainTicket are appended
        /// after the fields a market order carries.
        /// </summary>
        internal void SendDeliveryOrder(long SymID, int BuySell, decimal lots, decimal Price,
            decimal EffMargin, string LastTickTime, string ClientLastQuoteTime, string TransTag,
            string Comment, string delveryItem, long ticket, long DealerDeptID, string ClientFullName, string ParentName,int isFixed,
            long MainTicket)
        {
            if (VertexAppManager.Instance.DataBuffer.ReadOnly)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientReadOnly"));
                return;
            }

            else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.isLocked)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsLocked"));
                return;
            }
            VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(SymID, out MWSymbol symbol);
            if (symbol.JustClose)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("JustClose"));
                return;
            }

            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), SymID.ToString(), "1",
                lots.ToString(), Price.ToString(), LoginClientID.ToString(), EffMargin.ToString(),
                LastTickTime, ClientLastQuoteTime, TransTag, Comment,delveryItem,ticket.ToString(),
                DealerDeptID.ToString(),ClientFullName,ParentName,isFixed.ToString(),MainTicket.ToString()};
            SendToServer(new ClientRequest(this, TokensEnum.SENT_DELIVERY_TOKEN, pList, "New Order", LocalTokensDictionary, SID));
        }
        /// <summary>
        /// Sends a delivery order as an ordinary market buy: the list matches NewBuyOrder's with
        /// direction "1" and the delivery item in its slot, but without the lot and visibility
        /// checks.
        /// </summary>
        internal void NewDeliveryOrder(long SymID, int BuySell, decimal lots, decimal Price,
            decimal EffMargin, string LastTickTime, string ClientLastQuoteTime, string TransTag,
            string Comment, string delveryItem, long ticket, long DealerDeptID, string ClientFullName, string ParentName)
        {
            if (VertexAppManager.Instance.DataBuffer.ReadOnly)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientReadOnly"));
                App.SaveInJournal($"Client is Read Only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }

            else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.isLocked)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsLocked"));
                App.SaveInJournal($"Account is locked, Please contact your Administrator for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(SymID, out MWSymbol symbol);
            if (symbol.JustClose)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("JustClose"));
                App.SaveInJournal($"Cannot place new trade, Symbol is just Close only mode for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }

            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), SymID.ToString(), "1",
                lots.ToString(), Price.ToString(), LoginClientID.ToString(), EffMargin.ToString(),
                LastTickTime, ClientLastQuoteTime, TransTag, Comment,delveryItem,ticket.ToString(),
                DealerDeptID.ToString(),ClientFullName,ParentName};
            SendToServer(new ClientRequest(this, TokensEnum.NEW_ORDER_TOKEN, pList, "New Order", LocalTokensDictionary, SID));
        }

        internal void GetDeliveryItems(long SymId)
        {
            List<string> pList = new List<string>() { SymId.ToString() };
            // One symbol per request; GetAllSymbolsDelivryItems2 calls this once per delivery
            // symbol.
            SendToServer(new ClientRequest(this, TokensEnum.GET_DELIVERY_ITEMS_TOKEN, pList, "Get Delivery Items", LocalTokensDictionary, SID));
        }
        internal void GetSymbolDeliveryItems(long SymId)
        {
            List<string> pList = new List<string>() { SymId.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.GET_SYM_DEL_ITEM, pList, "Get Symbol Delivery Items", LocalTokensDictionary, SID));
        }
        internal void GetALLDeliveryItems()
        {
            List<string> pList = new List<string>() { };
            // An empty parameter list; only the token and session id are sent.
            SendToServer(new ClientRequest(this, TokensEnum.GET_ALL_DELIVERY_ITEM, pList, "Get all Delivery Items", LocalTokensDictionary, SID));
        }

        internal void ChangePassword(string OldPW, string NewPW)
        {
            // Old and new passwords are sent as plain parameters after the user type and
            // LoginClientID.
            List<string> pList = new List<string> { "CLIENT", LoginClientID.ToString(), OldPW, NewPW };
            SendToServer(new ClientRequest(this, TokensEnum.CHANGE_PASSWORD_TOKEN, pList, "Change Password", LocalTokensDictionary, SID));
        }

        internal void AcceptTerms()
        {
            List<string> pList = new List<string> { LoginClientID.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.ACCEPT_TERMS_TOKEN, pList, "Accept risk warning terms", LocalTokensDictionary, SID));
        }


        /// <summary>
        /// Places a pending limit or stop order. The lot multiple is checked before the close-only
        /// and buy-only checks, and BuySell values -1 and -2 count as sell sides for the buy-only
        /// refusal.
        /// </summary>
        internal void newLimitOrder(long SymID, int BuySell, string lots, string Price, string SL, string TP, string LastTickTime,
            string lastQuoteTime, string TransTag, string Comment)
        {
            if (VertexAppManager.Instance.DataBuffer.ReadOnly)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientReadOnly"));
                App.SaveInJournal($"Client is Read Only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }

            else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.isLocked)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsLocked"));
                App.SaveInJournal($"Account is locked, Please contact your Administrator for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(SymID, out MWSymbol symbol);
            if (decimal.Parse(lots) % symbol.MinAmountPerDeal != 0)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            if (symbol.JustClose)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("JustClose"));
                App.SaveInJournal($"Cannot place new trade, Symbol is just Close only mode for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            if (symbol.BuyOnly && (BuySell == -1 || BuySell == -2))
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("BuyOnly"));
                App.SaveInJournal($"Cannot place sell position, Symbol is on buy only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            // Unlike market orders, lots and price come before the direction here, followed by SL
            // then TP.
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), SymID.ToString(), lots, Price,
                BuySell.ToString(), SL, TP, "2", LoginClientID.ToString(), "0" , LastTickTime, lastQuoteTime, TransTag, Comment };
            SendToServer(new ClientRequest(this, TokensEnum.NEW_LIMIT_ORDER_TOKEN, pList, "New Limit Order"
                , LocalTokensDictionary, SID));
        }

        /// <summary>
        /// Changes a pending order with the same checks as newLimitOrder. In the list, the order id
        /// comes before the symbol, a "0" sits after the price, and lots move after LoginClientID.
        /// </summary>
        internal void UpdateLimitOrder(long SymID, long orderID, long BuySell, string lots, string Price, string SL, string TP, string LastTickTime,
            string lastQuoteTime, string TransTag, string Comment)
        {
            if (VertexAppManager.Instance.DataBuffer.ReadOnly)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientReadOnly"));
                App.SaveInJournal($"Client is Read Only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }

            else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.isLocked)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsLocked"));
                App.SaveInJournal($"Account is locked, Please contact your Administrator for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(SymID, out MWSymbol symbol);
            if (decimal.Parse(lots) % symbol.MinAmountPerDeal != 0)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            if (symbol.JustClose)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("JustClose"));
                App.SaveInJournal($"Cannot place new trade, Symbol is just Close only mode for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            if (symbol.BuyOnly && (BuySell == -1 || BuySell == -2))
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("BuyOnly"));
                App.SaveInJournal($"Cannot place sell position, Symbol is on buy only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), orderID.ToString(),
                SymID.ToString(), Price,"0", SL, TP, "2", LoginClientID.ToString(),lots, LastTickTime, lastQuoteTime, TransTag, Comment };
            SendToServer(new ClientRequest(this, TokensEnum.UPDATE_LIMIT_ORDER_TOKEN, pList, "Update Limit order", LocalTokensDictionary, SID));
        }

        internal void AcceptRequotedOrder(string OrderID, string oldPrice, string NewPrice)
        {
            if (VertexAppManager.Instance.DataBuffer.ReadOnly)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientReadOnly"));
                App.SaveInJournal($"Client is Read Only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }

            else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.isLocked)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsLocked"));
                App.SaveInJournal($"Account is locked, Please contact your Administrator for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            // SelectedClientID fills both the first and the last slot, with the order id and new
            // price between.
            List<string> pList = new List<string>() { SelectedClientID.ToString(), SelectedAccountID.ToString(), OrderID, NewPrice, SelectedClientID.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.ACCEPT_ORDER_TOKEN, pList, "Accept Order", LocalTokensDictionary, SID));
        }

        internal void RejectRequotedOrder(string OrderID)
        {
            if (VertexAppManager.Instance.DataBuffer.ReadOnly)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientReadOnly"));
                App.SaveInJournal($"Client is Read Only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }

            else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.isLocked)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsLocked"));
                App.SaveInJournal($"Account is locked, Please contact your Administrator for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            // Only the ids and the order id are sent.
            List<string> pList = new List<string>() { SelectedClientID.ToString(), SelectedAccountID.ToString(), OrderID };
            SendToServer(new ClientRequest(this, TokensEnum.REJECT_ORDER_TOKEN, pList, "Reject Order", LocalTokensDictionary, SID));
        }

        /// <summary>
        /// Closes two opposite tickets against each other; the reference prices are formatted with
        /// the current culture by decimal.ToString.
        /// </summary>
        internal void CloseByHedge(string Ticket1ID, string Ticket2ID, string lots, decimal RefAskPrice, decimal RefBidPrice)
        {
            if (VertexAppManager.Instance.DataBuffer.ReadOnly)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientReadOnly"));
                App.SaveInJournal($"Client is Read Only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }

            else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.isLocked)
            {
                UserDialogs.Instance.HideLoading();
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsLocked"));
                App.SaveInJournal($"Account is locked, Please contact your Administrator for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            // The reference ask follows lots, and the reference bid is the last slot.
            List<string> pList = new List<string>() { SelectedClientID.ToString(), SelectedAccountID.ToString(), Ticket1ID, Ticket2ID, lots
                , RefAskPrice.ToString(),"2", LoginClientID.ToString(), "0",RefBidPrice.ToString()  };
            SendToServer(new ClientRequest(this, TokensEnum.CLOSE_HEDGE_TOKEN, pList, "Close By Hedge", LocalTokensDictionary, SID));

        }


        internal void OnlinePayment(string Amount)
        {
            // The amount is sent as given, with no local validation.
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), Amount };
            SendToServer(new ClientRequest(this, TokensEnum.ONLINE_PAYMENT_TRANS_TOKEN, pList, "Online Payment Transaction", LocalTokensDictionary, SID));
        }

        internal void GetAccountSummary()
        {
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.GET_SUMMARIES_TOKEN, pList, "Get Summary", LocalTokensDictionary, SID));
        }


        /// <summary>
        /// Sends the login right after connecting. It sets IsBusy, discards any queued requests by
        /// replacing the queue, and sends the credentials with a platform code that is "2" on iOS,
        /// "3" on Android and "1" elsewhere; the session id slot is 0.
        /// </summary>
        private async void SendAuthentication()
        {

            IsBusy = true;
            Queue.Clear();
            Queue = new Queue<ClientRequest>();
            List<string> pList;
            if (Device.RuntimePlatform == "iOS")
                pList = new List<string> { Username, Password, "CLIENT-L", WLID, FCMToken, "2" };
            else if (Device.RuntimePlatform == "Android")
                pList = new List<string> { Username, Password, "CLIENT-L", WLID, FCMToken, "3" };
            else
                pList = new List<string> { Username, Password, "CLIENT-L", WLID, FCMToken, "1" };
            // LOGIN_TOKEN is the one request SendToServer lets through while IsConnectedToServer
            // is still false.
            SendToServer(new ClientRequest(this, TokensEnum.LOGIN_TOKEN, pList, "Authentication", LocalTokensDictionary, 0));

        }
        /// <summary>
        /// Resets all request and reply state before disconnecting so the next login starts with no
        /// queued request, no outstanding wait and no half-received message. Any exception is
        /// reported through TrackError and not rethrown.
        /// </summary>
        public void Logout()
        {
            try
            {
                Queue.Clear();
                // IsWaiting and the table counters are cleared together; a reply in progress would
                // otherwise keep later requests queued.
                IsWaiting = false;
                ReceiveTableMode = false;
                IsConnectedToServer = false;
                ResultCount = 0;
                WaitingResultCount = 0;
                vBuffer = "";

                LoginClientID = -1;
                SelectedAccountID = 0;
                SelectedClientID = -1;
                CurrentClientRequest = null;
                // The ids are reset before the socket is closed.
                Disconnect();


                GC.Collect(2, GCCollectionMode.Forced);

            }
            catch (Exception Ex)
            {
                VertexAppManager.Instance.TrackError(Ex);
            }
        }

        /// <summary>
        /// Sends the next queued request after a reply has completed; ReceiveFromServer calls it at
        /// the end of each RESULT, completed table and NO_ROWS reply.
        /// </summary>
        private void SendToServer()
        {
            // The lock covers the whole if statement below, so checking the queue and IsWaiting,
            // dequeuing and sending happen as one step against the public overload.
            lock (queueLock)
            if (Queue.Count > 0 && !IsWaiting)
            {
                // Offline, nothing is dequeued; the queued requests stay in place until a later
                // completion, Logout or SendAuthentication.
                if (!IsConnectedToServer || !IsConnected)
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("YouAreCurrentlyOffline"), true, true);
                    App.SaveInJournal($"You are currently offline for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                    UserDialogs.Instance.HideLoading();
                    return;
                }
                // The dequeued request becomes CurrentClientRequest, whose handler type and view
                // model the next reply will use.
                CurrentClientRequest = Queue.Dequeue();
                if (CurrentClientRequest == null)
                    return;
                // Waiting is set before sending: the reply can arrive on the reader thread first.
                IsWaiting = true;
                // If Send fails, IsWaiting is cleared again and the request is not put back on the
                // queue.
                if (CurrentClientRequest.Send())
                {
                    CurrentClientRequest.WaitingResult = true;
                }
                else
                {
                    IsWaiting = false;
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("YouAreCurrentlyOffline"), true, true);
                    App.SaveInJournal($"You are currently offline for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                    UserDialogs.Instance.HideLoading();
                }
            }
        }


        /// <summary>
        /// Entry point for every request. Offline requests other than login are dropped with a
        /// toast. Otherwise a request goes out immediately only when the queue is empty and no
        /// reply is awaited, and is queued in every other case: if A is outstanding, B and C queue,
        /// A's reply sends B and B's reply sends C.
        /// </summary>
        public void SendToServer(ClientRequest ClientRequest)
        {
            if (!IsConnectedToServer || !IsConnected)
            {
                if (ClientRequest.VFXToken.TokenID != TokensEnum.LOGIN_TOKEN)
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("YouAreCurrentlyOffline"), true, true);
                    App.SaveInJournal($"You are currently offline for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                    UserDialogs.Instance.HideLoading();
                    return;
                }
            }
            // Same locked check-then-send as the private overload, so a request arriving from
            // another thread cannot pass the one being dequeued.
            lock (queueLock)
            if (Queue.Count == 0 && !IsWaiting)
            {
                // Becomes the awaited request before sending, since its reply may be handled on
                // the receiving side before Send returns.
                CurrentClientRequest = ClientRequest;
                // Waiting is set before sending: the reply can arrive on the reader thread first.
                IsWaiting = true;
                if (ClientRequest.Send())
                {
                    ClientRequest.WaitingResult = true;
                }
                else
                {
                    IsWaiting = false;
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("YouAreCurrentlyOffline"), true, true);
                    App.SaveInJournal($"You are currently offline for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                    UserDialogs.Instance.HideLoading();
                }
            }
            else
            {
                // The parameter list was built when the request method ran, so any ids it holds
                // are the ones current then, even if the selection changes before the request is
                // sent.
                Queue.Enqueue(ClientRequest);
            }

        }


        /// <summary>
        /// Returns the first pFrom characters, the token part of the message.
        /// </summary>
        private string GetTokenString(string cmd, int pFrom)
        {
            return cmd.Substring(0, pFrom);
        }

        /// <summary>
        /// Splits one message into its token and parameters and hands both to ReceiveFromServer.
        /// For "TOK" + TKN_END + ParamSep + "a" + ParamSep + "b" + m_SROWEND, the token is "TOK"
        /// and the parameters become "a" and "b". A message without TKN_END is ignored, and an
        /// unknown token is only written to the console.
        /// </summary>
        public void GenerateServerMessage(string CommandString)
        {
            string TokenString;
            VFXToken VFXToken = null;
            int index = CommandString.IndexOf(TKN_END);
            if (index != -1)
            {
                TokenString = GetTokenString(CommandString, index);
                LocalTokensDictionary.TryGetValue(TokenString, out VFXToken);
                if (VFXToken != null)
                {
                    ReceiveFromServer(VFXToken, GetParametersString(CommandString));
                }
                else
                {
                    Console.WriteLine("Token not defined " + TokenString);
                }
            }
        }
        /// <summary>
        /// Decides what a message means for the request flow. RESULT, NO_ROWS and a completed row
        /// run finish the awaited request and send the next one, RESULT_COUNT prepares row
        /// collection, routing messages always run their handler, and other tokens run their
        /// handler only while IsBusy is false.
        /// </summary>
        public void ReceiveFromServer(VFXToken VFXToken, string ParametersString)
        {
            try
            {
                List<string> VFXTokenParams;

                // An empty or null parameter string gives an empty list rather than a list with
                // one empty entry.
                if (!string.IsNullOrEmpty(ParametersString))
                    VFXTokenParams = new List<string>(ParametersString.Split(new string[] { ParamSep }, StringSplitOptions.None));
                else
                    VFXTokenParams = new List<string>();

                if (VFXToken.TokenID == TokensEnum.RESULT_TOKEN)
                {
                    if (ReceiveTableMode)
                    {
                        // In table mode only the second parameter of each row is kept, so every
                        // RESULT row must carry at least two parameters.
                        ResultList.Add(VFXTokenParams[1]);
                        WaitingResultCount--;
                        // When the last announced row arrives, the handler of the awaited request
                        // receives all collected rows.
                        if (WaitingResultCount == 0)
                        {
                            ReceiveTableMode = false;
                            var handler = Activator.CreateInstance(CurrentClientRequest.VFXToken.ResponseType) as ServerResult;
                            // IsWaiting is cleared before the handler and the callback run, so
                            // requests they send go out at once instead of queueing; SendToServer
                            // then sends whatever was already queued.
                            IsWaiting = false;
                            handler.DoAction(ResultList);
                            CurrentClientRequest.ViewModel?.OnCallBack();
                            SendToServer();
                        }
                    }
                    else
                    {
                        // Outside table mode a RESULT message is the whole reply, and its own
                        // parameters go to the awaited request's handler.
                        var handler = Activator.CreateInstance(CurrentClientRequest.VFXToken.ResponseType) as ServerResult;
                        IsWaiting = false;
                        handler.DoAction(VFXTokenParams);
                        CurrentClientRequest.ViewModel?.OnCallBack();
                        SendToServer();
                    }
                }
                else if (VFXToken.TokenID == TokensEnum.RESULT_COUNT_TOKEN)
                {
                    // A count of 0 leaves table mode off. Only a following
                    // NO_ROWS_TOKEN or a plain result ends that request.
                    ResultList.Clear();
                    // The first parameter is the row count; a value that is not a number throws,
                    // and the catch below reports it.
                    ResultCount = long.Parse(VFXTokenParams[0]);
                    WaitingResultCount = long.Parse(VFXTokenParams[0]);
                    ReceiveTableMode = WaitingResultCount > 0;
                }
                else if (VFXToken.TokenID == TokensEnum.NO_ROWS_TOKEN)
                {
                    ResultList.Clear();
                    // The handler receives the NO_ROWS message's own parameters, not the emptied
                    // ResultList.
                    var handler = Activator.CreateInstance(CurrentClientRequest.VFXToken.ResponseType) as ServerResult;
                    IsWaiting = false;
                    handler.DoAction(VFXTokenParams);
                    CurrentClientRequest.ViewModel?.OnCallBack();
                    SendToServer();

                }
                else if (VFXToken.TokenID == TokensEnum.ROUT_SERVER_TOKEN)
                {
                    // Routing is handled whatever IsBusy is and does not end the awaited request.
                    var handler = Activator.CreateInstance(VFXToken.ResponseType) as ServerResult;
                    handler.DoAction(VFXTokenParams);
                }
                else
                {
                    // While busy, pushed messages are discarded rather than stored for later.
                    if (IsBusy)
                        return;
                    // A new handler instance is created for every message through its
                    // parameterless constructor; a type that is not a ServerResult gives null
                    // here, and the call below throws into the catch.
                    var handler = Activator.CreateInstance(VFXToken.ResponseType) as ServerResult;
                    handler.DoAction(VFXTokenParams);
                }
            }
            catch (Exception ex)
            {
                // Any exception in parsing or in a handler ends up here. When it happens before
                // IsWaiting is cleared, the request stays outstanding and later requests stay
                // queued until Logout or a new login resets the state.
                VertexAppManager.Instance.TrackError(ex);
            }
        }

        /// <summary>
        /// Only the first parameter is used in the result, since the inner test accepts nothing but
        /// index 0: parameters "x" and "y" give "P01=(x)". The login check never matters, because
        /// it excludes only index 1.
        /// </summary>
        public string BuildProcessDescription(string ParametersString, VFXToken Token)
        {
            List<string> VFXTokenParams;
            string ret = "";
            VFXTokenParams = new List<string>(ParametersString.Split(new string[] { ParamSep }, StringSplitOptions.None));
            for (int i = 0; i <= VFXTokenParams.Count - 1; i++)
            {
                if (Token.TokenID != TokensEnum.LOGIN_TOKEN || i != 1)
                {
                    if (i == 0)
                        ret += "P" + i.ToString() + (1).ToString() + "=(" + VFXTokenParams[i] + ")";
                }
            }
            return ret;
        }

        private string GetParametersString(string cmd)
        {
            // Parameters start right after the first ParamSep and stop at the first m_SROWEND;
            // without a separator or a terminator the result is empty.
            int index = cmd.IndexOf(ParamSep);
            int indexEnd = cmd.IndexOf(m_SROWEND);
            if (index > -1)
            {
                if (indexEnd > -1)
                    return cmd.Substring(index + 3, (indexEnd) - (index + 3));
                else
                    return "";
            }
            return "";
        }

        public void CreateAlert(string SymId, string Condition, string Price, int alertType)
        {
            // alertType closes the list, after the symbol, condition and price.
            List<string> pList = new List<string> { SelectedClientID.ToString(), SelectedAccountID.ToString(), SymId, Condition, Price, alertType.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.NEW_ALERT_TOKEN, pList, "New Alert", LocalTokensDictionary, SID));
        }

        public void UpdateAlert(string ID, string SymId, string Condition, string Price, int AlertType)
        {
            // A literal "1" is sent between the price and the alert type.
            List<string> pList = new List<string>() { SelectedClientID.ToString(), SelectedAccountID.ToString(), ID, SymId, Condition, Price, "1", AlertType.ToString() };
            SendToServer(new ClientRequest(this, TokensEnum.UPDATE_ALERT_TOKEN, pList, "Update Alert", LocalTokensDictionary, SID));
        }

        public void DeleteAlert(string ID, string Condition, string alertType)
        {
            // The alert type comes before the condition, the reverse of the parameter order.
            List<string> pList = new List<string>() { SelectedClientID.ToString(), SelectedAccountID.ToString(), ID, alertType, Condition };
            SendToServer(new ClientRequest(this, TokensEnum.DELETE_ALERT_TOKEN, pList, "Delete Alert", LocalTokensDictionary, SID));
        }

        public void GetAlerts()
        {
            List<string> pList = new List<string>() { SelectedClientID.ToString(), SelectedAccountID.ToString() };
            // SelectAccount queues this request after the complement data request.
            SendToServer(new ClientRequest(this, TokensEnum.GET_ALL_ALERTS_TOKEN, pList, "Request All Alerts", LocalTokensDictionary, SID));
        }

        internal void GetStatementReport(long ClientId, string SelectedAccount, string From, string TO)
        {
            // Statement requests take the client id from the caller rather than SelectedClientID,
            // and the account is sent as given text.
            List<string> pList = new List<string> { ClientId.ToString(), SelectedAccount, From, TO };
            SendToServer(new ClientRequest(this, TokensEnum.GET_STMT_ACCOUNTS_TOKEN, pList, "Get Account Statement", LocalTokensDictionary, SID));
        }

        internal void GetTransStatementReport(long ClientId, string SelectedAccount, string From, string TO)
        {
            List<string> pList = new List<string> { ClientId.ToString(), SelectedAccount, From, TO };
            // Same parameter layout as the account statement request, under the transactions
            // token.
            SendToServer(new ClientRequest(this, TokensEnum.GET_STMT_ACC_TRANS_TOKEN, pList, "Get trans Statement", LocalTokensDictionary, SID));
        }

        internal void GetPosStatementReport(long ClinetId, string SelectedAccount, string From, string TO)
        {

            // Same parameter layout again, under the open-trades token.
            List<string> pList = new List<string> { ClinetId.ToString(), SelectedAccount, From, TO };
            SendToServer(new ClientRequest(this, TokensEnum.GET_STMT_ACC_POS_TOKEN, pList, "Get pos Statement", LocalTokensDictionary, SID));
        }
    }


}
