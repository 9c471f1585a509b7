/*
 * Holds one token's description: its enum ID and matching integer, a key, a description, the
 * expected parameter count and the Type its response takes, all filled in by the constructor.
 */
using System;

namespace SyneTro
{
    public class VFXToken
    {
        public TokensEnum TokenID;

        public int Token;

        public VFXToken(TokensEnum TokenID, String Key, String Description, int ParametersCount, Type ResponseType)
        {
            this.ResponseType = ResponseType;
            this.TokenID = TokenID;
            // Token is the integer value of TokenID, copied once here; later assigning the public
            // TokenID field does not update Token.
            this.Token = (int)TokenID;
            this.Key = Key;
            this.Description = Description;
            this.ParametersCount = ParametersCount;
            this.OrMore = OrMore;
        }

        public String Key { get; set; }
        public String Description { get; set; }
        public int ParametersCount { get; set; }
        public Boolean OrMore { get; set; }
        public Type ResponseType { get; set; }
    }
}
