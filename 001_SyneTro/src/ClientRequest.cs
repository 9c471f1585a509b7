using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using SyneTro;
using SyneTro.ViewModels;

public class ClientRequest
{
    #region Fields

    public const string PARAMETER_DEFAULT = "1&NS&I";
    public const string ParamSep = @"G)_";
    public const string m_SROWEND = @"+3!";
    public const string TKN_END = @"s?<";
    public const string SID_END = @"&h,";
    public const string CELL_END = "R,0";
    public const string INVALID_PARAMETER = @"X$#INVALID";
    public BaseViewModel ViewModel { get; set; }
    private ConcurrentDictionary<string, VFXToken> TokensDictionary;
    private long SessionID;
    public VFXToken VFXToken;

    public List<string> ParameterList;

    #endregion Fields
    /// <summary>
    /// Finds the token whose TokenID matches. If none matches, VFXToken stays null and Send cannot
    /// build a request.
    /// </summary>
    public ClientRequest(ClientSession ServerAppClient, TokensEnum Token, List<string> ParameterList, string Description, ConcurrentDictionary<string, VFXToken> TokensDictionary, long SID, BaseViewModel ViewModel = null)
    {
        this.ServerAppClient = ServerAppClient;
        this.VFXToken = TokensDictionary.FirstOrDefault(x => x.Value.TokenID == Token).Value;
        this.ParameterList = ParameterList;
        this.Description = Description;
        this.TokensDictionary = TokensDictionary;
        this.SessionID = SID;
        this.ViewModel = ViewModel;
    }
    public bool Faild { get; set; }
    public bool Sent { get; set; }
    public bool WaitingResult { get; set; }
    public  ClientSession ServerAppClient { get; set; }
    public string Description { get; set; }

    /// <summary>
    /// Sent is true only when the session reports more than zero bytes sent. WaitingResult follows
    /// Sent and Faild is its inverse.
    /// </summary>
    public bool Send()
    {
        Sent = ServerAppClient.Send(BuildRequest(VFXToken.TokenID, ParameterList, SessionID.ToString())) > 0;
        WaitingResult = Sent;
        Faild = !Sent;
        return Sent;
    }
    /// <summary>
    /// Each parameter gets the separator in front, so ["a","b"] gives "G)_aG)_b" and an empty list
    /// gives "".
    /// </summary>
    public string AppendParameters(List<string> Parameters)
    {
        try
        {
            var stringBuilder = new System.Text.StringBuilder();
            foreach (var item in Parameters)
            {
                stringBuilder.Append(ParamSep);
                stringBuilder.Append(item);
            }
            return stringBuilder.ToString();
        }
        catch
        {
            return "";
        }
    }
    /// <summary>
    /// Frame is key, TKN_END, session, SID_END, parameters, m_SROWEND. Key "K", session 7 and ["a"]
    /// give "Ks?&lt;7&amp;h,G)_a+3!". The token must be in TokensDictionary.
    /// </summary>
    public string BuildRequest(TokensEnum Token, List<string> Parameters, string SessionDescription)
    {
        VFXToken tkn = this.TokensDictionary.FirstOrDefault(x => x.Value.TokenID == Token).Value;
        if (Parameters != null)
        {
            switch (Token)
            {
                case TokensEnum.Information:
                    {
                        return tkn.Key + TKN_END + SessionDescription + SID_END + AppendParameters(Parameters) + m_SROWEND;
                    }
                default:
                    {
                        return tkn.Key + TKN_END + SessionDescription + SID_END + AppendParameters(Parameters) + m_SROWEND;
                    }
            }
        }
        // A null list gives the same frame with no parameter section.
        return tkn.Key + TKN_END + SessionDescription + SID_END + m_SROWEND;
    }
}
