// Stand-in for the Azure storage client (Unity3dAzure.StorageServices): it makes the web request
// for a resource of the storage account. The account's address is beyond this machine, so the
// request fails as a network error does (see UnityWebRequest); nothing is signed or sent.
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Unity3dAzure.StorageServices
{
    public enum Method { GET }

    public class StorageServiceClient
    {
        internal readonly string account;

        /// <summary>The key would sign the requests; nothing is sent here, so it is not kept.</summary>
        public StorageServiceClient(string account, string accessKey) => this.account = account;
    }

    public class StorageRequest
    {
        internal StorageRequest(UnityWebRequest request) => this.request = request;

        public UnityWebRequest request { get; }
    }

    public static class Auth
    {
        /// <summary>A request for the resource at the account's blob service.</summary>
        public static StorageRequest CreateAuthorizedStorageRequest(StorageServiceClient client, Method method, string resourcePath = "",
            Dictionary<string, string> queryParams = null, Dictionary<string, string> headers = null, int contentLength = 0)
            => new StorageRequest(new UnityWebRequest("https://" + client.account + ".blob.core.windows.net/" + resourcePath, method.ToString()));
    }
}
