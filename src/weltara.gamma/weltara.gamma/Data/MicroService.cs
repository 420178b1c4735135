using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace WeltaRa.Gamma.Data
{
    public class MicroService : IMicroService
    {
        readonly HttpClient _client;

        public MicroService()
        {
            _client = new HttpClient();
        }

        public async Task<string> ConvertFile(string fileName, string outputType)
        {
            var uri = new Uri(string.Format("http://www.converter.example/Micro/ConvertFile?fileName={0}&outputType={1}", fileName, outputType));

            var items = await GetApiResult<string>(uri).ConfigureAwait(false);
            return items;
        }

        public async Task<string> InsertPurchase(string platform = "", string deviceId = "", string model = "", string version = "", string appName = "", string appVersion = "", string item = "", bool status = false)
        {
            var uri = new Uri(string.Format("http://www.converter.example/Micro/InsertPurchase?platform={0}&deviceId={1}&model={2}&version={3}&appName={4}&appVersion={5}&item={6}&status={7}", platform, deviceId, model, version, appName, appVersion, item, status));

            var items = await GetApiResult<string>(uri).ConfigureAwait(false);
            return items;
        }

        private async Task<T> GetApiResult<T>(Uri uri)
        {
            T result = default(T);

            try
            {
                var response = await _client.GetAsync(uri).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    result = JsonConvert.DeserializeObject<T>(content);
                }
            }
            catch (Exception)
            {
            }
            return result;
        }
    }
}
