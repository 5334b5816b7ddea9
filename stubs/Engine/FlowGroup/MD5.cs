// Stand-in for FlowGroup.Crypto's MD5: a plain stand-in handing on to System.Security.Cryptography.MD5.
namespace FlowGroup.Crypto
{
    public class MD5
    {
        public byte[] ComputeHash(byte[] buffer) => System.Security.Cryptography.MD5.HashData(buffer);
    }
}
