/*
 * Short-backed enums naming the cipher, AES mode, HMAC hash, key-derivation hash, and schema and
 * options versions, with explicit fixed numbers.
 */
namespace CalveLix.Shared.Encryption
{
    public enum Algorithm : short
    {
        AES = 0,
    }

    public enum AesMode : short
    {
        CTR = 0,
        CBC = 1
    }

    public enum HmacAlgorithm : short
    {
        SHA1 = 0,
        SHA256 = 1
    }

    public enum Pbkdf2Prf : short
    {
        SHA1 = 0
    }

    public enum Schema : short
    {
        V0 = 0,
        V1 = 1,
        V2 = 2,
        V3 = 3,
    }

    public enum Options : short
    {
        V0 = 0,
        V1 = 1
    }
}
