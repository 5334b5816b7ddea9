// Stands in for UnityEngine.WWWForm: the fields and files of a multipart form that UnityWebRequest.Post sends.
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<(string name, string value, byte[] data, string fileName)> parts = new List<(string, string, byte[], string)>();

        public void AddField(string fieldName, string value) { parts.Add((fieldName, value, null, null)); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { parts.Add((fieldName, null, contents, fileName)); }

        internal HttpContent Content()
        {
            MultipartFormDataContent content = new MultipartFormDataContent();
            foreach ((string name, string value, byte[] data, string fileName) in parts)
            {
                // File parts get no Content-Type here; Unity's AddBinaryData defaults theirs to
                // application/octet-stream.
                if (data == null)
                    content.Add(new StringContent(value ?? ""), name);
                else
                    content.Add(new ByteArrayContent(data), name, fileName ?? "file.dat");
            }
            return content;
        }
    }
}
