/*
 * Streams a URL into a destination file opened through the platform IFile service and reports
 * progress through ProgressChanged. StartDownload requests headers only,
 * DownloadFileFromHttpResponseMessage checks the status and reads Content-Length, and
 * ProcessContentStream copies 8 KB chunks while TriggerProgressChanged raises the event. The
 * request and every read share one CancellationTokenSource, so Cancel stops a running download,
 * and Dispose releases the client.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Http;
using System.IO;

using Xamarin.Forms;

using AlreVia.Service;

namespace AlreVia.Http {
    public class WebRequestDownloadWithProgress : IDisposable {
        private readonly string DownloadUrl;
        private readonly string DestinationFilePath;

        private HttpClient _httpClient;

        private CancellationTokenSource _cts = new CancellationTokenSource();

        public delegate void ProgressChangedHandler(
                long? totalFileSize, long totalBytesDownloaded, double? progressPercentage);

        public event ProgressChangedHandler ProgressChanged;

        public WebRequestDownloadWithProgress(string downloadUrl, string destinationFilePath) {
            DownloadUrl = downloadUrl;
            DestinationFilePath = destinationFilePath;
        }

        
        public async Task<bool> StartDownload() {
            try {
                _httpClient = new HttpClient { Timeout = TimeSpan.FromDays(1) };

                // ResponseHeadersRead returns once headers arrive, so the body is copied chunk by
                // chunk instead of being buffered whole.
                using (var response = await _httpClient.GetAsync(DownloadUrl, HttpCompletionOption.ResponseHeadersRead, _cts.Token)) {
                    return await DownloadFileFromHttpResponseMessage(response);
                }
            } catch (Exception) {
                // Cancellation, an error status, network failures and file errors all end here as
                // false.
                return false;
            }
        }

        private async Task<bool> DownloadFileFromHttpResponseMessage(HttpResponseMessage response) {
            if (response == null) return false;
        
            response.EnsureSuccessStatusCode();

            long? totalBytes = response.Content.Headers.ContentLength;

            using (var contentStream = await response.Content.ReadAsStreamAsync()) {
                return await ProcessContentStream(totalBytes, contentStream);
            }

        }

        private async Task<bool> ProcessContentStream(long? totalDownloadSize, Stream contentStream) {
            long totalBytesRead = 0L;
            long readCount = 0L;
            byte[] buffer = new byte[8192];
            bool isMoreToRead = true;

            var token = _cts.Token;
            var fileService = DependencyService.Get<IFile>();
            using (var fileStream = fileService.GetSteam(DestinationFilePath)) {
                do {
                    var bytesRead = await contentStream.ReadAsync(buffer, 0, buffer.Length, token);
                    // At end of stream, a final event reports the full count, and continue falls
                    // to the while test, which now ends the loop.
                    if (bytesRead == 0) {
                        isMoreToRead = false;
                        TriggerProgressChanged(totalDownloadSize, totalBytesRead);
                        continue;
                    }

                    await fileStream.WriteAsync(buffer, 0, bytesRead);

                    totalBytesRead += bytesRead;
                    readCount += 1;

                    // Events fire every 100 reads, which is at most every 819,200 bytes because a
                    // read can return less than the 8192-byte buffer.
                    if (readCount % 100 == 0) {
                        TriggerProgressChanged(totalDownloadSize, totalBytesRead);
                    }
                }

                while (isMoreToRead);
            }
            return true;
        }

        private void TriggerProgressChanged(long? totalDownloadSize, long totalBytesRead) {
            if (ProgressChanged == null) return;

            double? progressPercentage = null;
            if (totalDownloadSize.HasValue) {
                
                // E.g. 409,600 of 819,200 bytes gives 50; with no Content-Length, the percentage
                // stays null.
                progressPercentage = Math.Round((double) totalBytesRead / totalDownloadSize.Value * 100, 2);
            }
            
            ProgressChanged(totalDownloadSize, totalBytesRead, progressPercentage);
        }

        public bool Cancel() {
            // Returns false until StartDownload has created a client.
            if (_httpClient == null) return false;
            _cts.Cancel();
            // A fresh source keeps the next StartDownload from being cancelled straight away.
            _cts = new CancellationTokenSource();
            return true;
        }

        public void Dispose() {
            _httpClient?.Dispose();
        }
    }
}
