/*
 * Calls a demo-account web service and turns numeric server result codes into localized messages.
 * CreateDemoAccount picks one of two transports from the base URL given to the constructor. When
 * that URL contains the DemoAccounts API path, it sends a JSON POST through a per-call HttpClient;
 * otherwise it sends a RestSharp GET with query parameters through the shared RestClient. Both
 * paths deserialize with the same lenient JSON settings and return a Result holding either a
 * DemoAccount or an error string. getError is a separate static lookup from result code to
 * message.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using OperationResult;
using static OperationResult.Helpers;
using RestSharp;
using SyneTro.Models.Responses;
using Xamarin.CommunityToolkit.Helpers;
using SyneTro;
using Xamarin.Forms;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace SyneTro
{
    /// <summary>
    /// Serializable record for one symbol search entry; every field except symbol and full_name
    /// starts as an empty string rather than null.
    /// </summary>
    [Serializable]
    class SymbolSearchData
    {
        public string symbol;
        public string full_name;
        public string description = "";
        public string exchange = "";
        public string ticker = "";
        public string type = "";
    }

    public class ClientService
    {
        /// <summary>
        /// RestSharp client bound to the base URL. Only the GET branch of CreateDemoAccount uses
        /// it, because the POST branch declares a local HttpClient with the same name.
        /// </summary>
        private RestClient client;
        /// <summary>
        /// Deserialization settings shared by both branches: JSON members with no matching field
        /// are skipped instead of throwing, and null values leave the target field at its default.
        /// </summary>
        JsonSerializerSettings settings = new JsonSerializerSettings()
        {
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };
        /// <summary>
        /// Base URL kept exactly as given; CreateDemoAccount tests its text to choose a transport
        /// and appends Create to it on the POST branch.
        /// </summary>
        String demoURL = "";

        public ClientService(string url)
        {
            demoURL = url;
            client = new RestClient(url);
            
        }

        /// <summary>
        /// Returns Ok with the parsed account on success and mostly returns Error with a message on
        /// failure. The exception is a non-success status on the POST branch, which comes back as
        /// Ok with a placeholder account. IPAddress is sent only by the GET branch and NodeID only
        /// by the POST branch.
        /// </summary>
        public async Task<Result<DemoAccount, string>> CreateDemoAccount(string fName, string Tel, string deposit, string Email = "", string address = "", string country = "", string IPAddress = "", long NodeID = 0)
        {
            // Case-sensitive substring test: a base URL ending in api/DemoAccounts/ takes this
            // branch, while one ending in API/demoaccounts/ falls through to the GET request.
            if (demoURL.Contains("api/DemoAccounts"))
            {

                // A new HttpClient is created for each call and disposed when the block ends; it
                // shadows the RestClient field.
                using (HttpClient client = new HttpClient())
                {
                    try
                    {
                        // Create an object to be sent as the request body
                        var requestBody = new
                        {
                            address,
                            country,
                            deposit,
                            email = Email,
                            fname = fName,
                            tel = Tel,
                            nodeID = NodeID
                        };

                        // Serialize object to JSON
                        string json = JsonConvert.SerializeObject(requestBody);
                        // Joined without a separator, so the base URL must end with a slash:
                        // api/DemoAccounts/ gives api/DemoAccounts/Create, but api/DemoAccounts
                        // gives api/DemoAccountsCreate.
                        var url = demoURL + "Create";

                        // The anonymous object is serialized with default settings, so the JSON
                        // keys are the member names exactly as written, such as fname and nodeID.
                        var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                        HttpResponseMessage response = await client.PostAsync(url, content);

                        // IsSuccessStatusCode accepts any 2xx status, whereas the GET branch
                        // accepts only 200.
                        if (response.IsSuccessStatusCode)
                        {
                            var responseContent = await response.Content.ReadAsStringAsync();

                            Console.WriteLine("Response: " + responseContent);
                            // Here the body is the account object itself, with no envelope around
                            // it.
                            DemoAccount demoAccount = JsonConvert.DeserializeObject<DemoAccount>(responseContent, settings);
                            return Ok<DemoAccount>(demoAccount);
                        }
                        else
                        {
                            Console.WriteLine("Failed to create record. Status code: " + response.StatusCode);
                            // A rejected request is still reported as Ok; callers can recognise it
                            // only by ClientId being -1 and FirstName being Bad Request.
                            return Ok<DemoAccount>(new DemoAccount { ClientId = -1, FirstName="Bad Request"});
                        }
                    }
                    catch (HttpRequestException ex)
                    {
                        // Only HttpRequestException is caught here, so an exception thrown while
                        // deserializing a successful reply reaches the caller instead of becoming
                        // an Error result.
                        Console.WriteLine("Error: " + ex.Message);
                        return Error<string>(ex.Message);
                    }
                }
            }
            

            try
            {
                // With Method.Get, RestSharp sends each AddParameter value as a query-string
                // parameter on /CreateDemoAccount, relative to the client's base URL.
                RestRequest request = new RestRequest("/CreateDemoAccount", Method.Get);
                request.AddParameter("fname", fName);
                request.AddParameter("tel", Tel);
                request.AddParameter("email", Email);
                request.AddParameter("address", address);
                request.AddParameter("deposit", deposit);
                request.AddParameter("country", country);
                request.AddParameter("IPAddress", IPAddress);

                var token = new CancellationTokenSource();
                var asyncResponse = await client.ExecuteAsync(request, token.Token);

                // Any status other than exactly 200 becomes Error carrying the HTTP status
                // description, so a 201 reply also counts as a failure here.
                if (asyncResponse.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    return Error<string>(asyncResponse.StatusDescription);
                }
                // The reply is an envelope whose D member holds the account as a JSON string, so
                // it is parsed twice: first into OneParamResponse, then D into DemoAccount.
                var res = JsonConvert.DeserializeObject<OneParamResponse>(asyncResponse.Content, settings);
                var acc = JsonConvert.DeserializeObject<DemoAccount>(res.D, settings);
                return Ok<DemoAccount>(acc);
            }
            catch (Exception e)
            {
                // Every exception in this branch, including deserialization failures, goes to the
                // app manager's error tracker before it is returned as Error with its message.
                VertexAppManager.Instance.TrackError(e);

                return Error<string>(e.Message);
            }
           
        }

        /// <summary>
        /// Looks up the message for a server result code in LocalizationResourceManager.Current at
        /// call time, so the text follows the current culture. Codes with no case, such as 0, -1,
        /// -3 or any positive value, return an empty string.
        /// </summary>
        internal static string getError(long res)
        {
            // Example: getError(-2) returns the text stored under NoEnoughMoney, and
            // getError(-232) returns the text under InvalidLogin.
            switch (res)
            {

                case -1200:
                    return LocalizationResourceManager.Current.GetValue("IsPaging");

                case -1000:
                    return LocalizationResourceManager.Current.GetValue("Empty");

                case -251:
                    return LocalizationResourceManager.Current.GetValue("InvalidPeriod");

                // -249 and -228 share the InvalidPrice key, as do -243 and -10 with PositionClosed
                // and -218 and -217 with LimitNotExist, so each pair shows the same text.
                case -249:
                    return LocalizationResourceManager.Current.GetValue("InvalidPrice");

                case -247:
                    return LocalizationResourceManager.Current.GetValue("UnexpectedDatabaseError");

                case -246:
                    return LocalizationResourceManager.Current.GetValue("Alreadyprocessed");

                case -244:
                    return LocalizationResourceManager.Current.GetValue("PositionHasSLTP");

                case -243:
                    return LocalizationResourceManager.Current.GetValue("PositionClosed");

                case -242:
                    return LocalizationResourceManager.Current.GetValue("InvalidClient");

                case -241:
                    return LocalizationResourceManager.Current.GetValue("NoPrivilege");

                case -240:
                    return LocalizationResourceManager.Current.GetValue("InvalidUsername");

                case -239:
                    return LocalizationResourceManager.Current.GetValue("InvalidOldPassword");

                case -238:
                    return LocalizationResourceManager.Current.GetValue("InvalidPassword");

                case -237:
                    return LocalizationResourceManager.Current.GetValue("InvalidNewOldSamePassword");

                case -236:
                    return LocalizationResourceManager.Current.GetValue("FreezedPosition");

                case -235:
                    return LocalizationResourceManager.Current.GetValue("InvalidSerial");

                case -233:
                    return LocalizationResourceManager.Current.GetValue("InvalidOperationType");

                case -232:
                    return LocalizationResourceManager.Current.GetValue("InvalidLogin");

                case -231:
                    return LocalizationResourceManager.Current.GetValue("NoAccount");

                case -230:
                    return LocalizationResourceManager.Current.GetValue("AllLotsAreManaged");

                case -229:
                    return LocalizationResourceManager.Current.GetValue("InvalidOrderID");

                case -228:
                    return LocalizationResourceManager.Current.GetValue("InvalidPrice");

                case -227:
                    return LocalizationResourceManager.Current.GetValue("InvalidOrMissingParametersError");

                case -226:
                    return LocalizationResourceManager.Current.GetValue("InvalidDepositeAmountError");

                case -225:
                    return LocalizationResourceManager.Current.GetValue("DateISNotLogical");

                case -224:
                    return LocalizationResourceManager.Current.GetValue("BuyOnlySymbol");

                case -223:
                    return LocalizationResourceManager.Current.GetValue("CloseOnlySymbol");

                case -222:
                    return LocalizationResourceManager.Current.GetValue("InvalidUserOrSending");

                case -221:
                    return LocalizationResourceManager.Current.GetValue("UnableSendMail");

                case -220:
                    return LocalizationResourceManager.Current.GetValue("LockedAccount");

                case -219:
                    return LocalizationResourceManager.Current.GetValue("ReadOnlyAccount");

                case -218:
                    return LocalizationResourceManager.Current.GetValue("LimitNotExist");

                case -217:
                    return LocalizationResourceManager.Current.GetValue("LimitNotExist");

                case -216:
                    return LocalizationResourceManager.Current.GetValue("UnableUpdateLimit");

                case -215:
                    return LocalizationResourceManager.Current.GetValue("UnablePlaceLimit");

                case -214:
                    return LocalizationResourceManager.Current.GetValue("UnableUpdateSLTP");

                case -213:
                    return LocalizationResourceManager.Current.GetValue("UnableDeleteSLTP");

                case -212:
                    return LocalizationResourceManager.Current.GetValue("UnableDeleteOrder");

                case -211:
                    return LocalizationResourceManager.Current.GetValue("OrderTypeError");

                case -210:
                    return LocalizationResourceManager.Current.GetValue("NoDataforID");

                case -209:
                    return LocalizationResourceManager.Current.GetValue("DateFormatError");

                case -208:
                    return LocalizationResourceManager.Current.GetValue("InvalidSymbolNameOrID");

                case -207:
                    return LocalizationResourceManager.Current.GetValue("InvalidUsernamePassword");

                case -206:
                    return LocalizationResourceManager.Current.GetValue("ClosingTicketsError");

                case -205:
                    return LocalizationResourceManager.Current.GetValue("InvalidAmount");

                case -204:
                    return LocalizationResourceManager.Current.GetValue("InvalidOrderIdentifier");

                case -203:
                    return LocalizationResourceManager.Current.GetValue("InvalidTicketID");

                case -202:
                    return LocalizationResourceManager.Current.GetValue("InvalidAccountIdentifier");

                case -201:
                    return LocalizationResourceManager.Current.GetValue("LoginRequired");

                case -200:
                    return LocalizationResourceManager.Current.GetValue("WebServiceError");

                case -51:
                    return LocalizationResourceManager.Current.GetValue("BadConnection");

                case -50:
                    return LocalizationResourceManager.Current.GetValue("MarketConditionViolated");

                case -11:
                    return LocalizationResourceManager.Current.GetValue("PositionPended");

                case -10:
                    return LocalizationResourceManager.Current.GetValue("PositionClosed");

                case -6:
                    return LocalizationResourceManager.Current.GetValue("OrderProcessed");

                case -5:
                    return LocalizationResourceManager.Current.GetValue("TradingClosed");

                case -4:
                    return LocalizationResourceManager.Current.GetValue("HedgingNotAllowed");

                case -2:
                    return LocalizationResourceManager.Current.GetValue("NoEnoughMoney");
            }

            // Reached for every unmapped code, which yields empty text rather than a generic
            // message or an exception.
            return "";
        }

    }
}
