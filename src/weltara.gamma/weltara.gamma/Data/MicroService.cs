/*
 * Calls a web service with HTTP GET to convert files and record purchases. Each call fills the
 * placeholders of a Constants.ServiceUrl format string with its arguments. Both public methods
 * share one HttpClient and go through GetApiResult, which turns the JSON body into the requested
 * type.
 */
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
            var uri = new Uri(string.Format(Constants.ServiceUrl.ConvertFileUrl, fileName, outputType));

            return await GetApiResult<string>(uri).ConfigureAwait(false);
        }

        public async Task<string> InsertPurchase(string platform = "", string deviceId = "", string model = "", string version = "", string appName = "", string appVersion = "", string item = "", bool status = false)
        {
            // string.Format writes the bool status as True or False.
            var uri = new Uri(string.Format(Constants.ServiceUrl.InsertPurchaseUrl, platform, deviceId, model, version, appName, appVersion, item, status));

            return await GetApiResult<string>(uri).ConfigureAwait(false);
        }

        private async Task<T> GetApiResult<T>(Uri uri)
        {
            // Stays default (null for string) on a non-success status, on any thrown exception, or
            // when the body is JSON null, so callers get null and no error.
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
