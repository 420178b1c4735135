/*
 * Uploads files as a multipart form and downloads a file into memory, both over one shared
 * HttpClient, and reports progress and completion through events instead of return values. For an
 * upload, each file's bytes are wrapped in ProgressContent, which writes them in 16384-byte chunks
 * and calls back after each chunk; that callback becomes an UploadProgressChanged event. Both
 * methods swallow every exception and still raise their completed event, so listeners must read an
 * empty answer or an empty byte array as failure.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WeltaRa.Gamma.Desktop;
using WeltaRa.Gamma.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(WebClientEx))]

namespace WeltaRa.Gamma.Desktop
{
    public class WebClientEx : IWebClientEx
    {
        const int ChunkSize = 16384;
        static readonly HttpClient Client = new HttpClient();

        public event UploadProgressChanged UploadProgressChanged;
        public event UploadFileCompleted UploadFileCompleted;
        public event DownloadProgressChanged DownloadProgressChanged;
        public event DownloadFileCompleted DownloadFileCompleted;

        public async Task UploadFile(string[] fileData, string address)
        {
            var answer = "";
            try
            {
                using var content = new MultipartFormDataContent();
                foreach (var path in fileData)
                {
                    // Each file is read whole into memory. Its percentage is sent*100/total, where
                    // Math.Max keeps an empty file from dividing by zero; for example, 20000 of
                    // 40000 bytes gives 50.
                    content.Add(new ProgressContent(File.ReadAllBytes(path), (sent, total) => UploadProgressChanged?.Invoke(this,
                        new ProgressChangedEventArgs(0, sent, 0, total, (int)(sent * 100 / Math.Max(total, 1)), null))), "file", Path.GetFileName(path));
                }
                var response = await Client.PostAsync(address, content);
                // A non-success status leaves the answer empty. The body is parsed as a JSON
                // string, and a JSON null also becomes empty.
                if (response.IsSuccessStatusCode) answer = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync()) ?? "";
            }
            catch (Exception)
            {
                answer = "";
            }
            UploadFileCompleted?.Invoke(this, new ProgressCompletedEventArgs { UserState = answer });
        }

        public async Task DownloadFile(string address)
        {
            var data = new MemoryStream();
            try
            {
                // ResponseHeadersRead lets the body be read as it arrives, so progress can be
                // reported chunk by chunk.
                using var response = await Client.GetAsync(address, HttpCompletionOption.ResponseHeadersRead);
                response.EnsureSuccessStatusCode();
                var total = response.Content.Headers.ContentLength ?? 0;
                using var stream = await response.Content.ReadAsStreamAsync();
                var chunk = new byte[ChunkSize];
                int read;
                while ((read = await stream.ReadAsync(chunk, 0, chunk.Length)) > 0)
                {
                    data.Write(chunk, 0, read);
                    // Without a Content-Length header, total is 0 and every progress event reports
                    // 0 percent.
                    DownloadProgressChanged?.Invoke(this, new DownloadProgressChangedEventArgs { Percentage = total > 0 ? data.Length * 100d / total : 0 });
                }
            }
            catch (Exception)
            {
                // Partial data is dropped, so a failed download delivers an empty array.
                data.SetLength(0);
            }
            DownloadFileCompleted?.Invoke(this, new DownloadProgressCompletedEventArgs { DataArray = data.ToArray() });
        }

        // A file's bytes, sent in chunks, telling how many have gone.
        class ProgressContent : HttpContent
        {
            readonly byte[] _data;
            readonly Action<long, long> _progress;

            public ProgressContent(byte[] data, Action<long, long> progress)
            {
                _data = data;
                _progress = progress;
            }

            protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
            {
                for (var sent = 0; sent < _data.Length; sent += ChunkSize)
                {
                    await stream.WriteAsync(_data, sent, Math.Min(ChunkSize, _data.Length - sent));
                    // Reports the bytes sent so far, capped at the length; for 20000 bytes the two
                    // calls give 16384 and then 20000.
                    _progress(Math.Min(sent + ChunkSize, _data.Length), _data.Length);
                }
            }

            protected override bool TryComputeLength(out long length)
            {
                length = _data.Length;
                return true;
            }
        }
    }
}
