// Stands in for the phone's radio as far as the phone needs it: counts the app's HTTP requests in
// flight (from the HTTP stack's own diagnostic events), so that the phone knows when the app is idle.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;

namespace Phone
{
    static class Http
    {
        static int active;

        /// <summary>Requests sent and not yet answered or failed.</summary>
        public static int Active => Volatile.Read(ref active);

        public static void Watch()
        {
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (Own(e.Value)) return;
                        if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref active);
                        else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref active);
                    }));
                }
            }));
        }

        static readonly HttpRequestOptionsKey<bool> PhoneKey = new HttpRequestOptionsKey<bool>("phone");

        /// <summary>A request of the phone itself (not the app's), which does not keep the app busy.</summary>
        public static HttpRequestMessage PhoneRequest(string url)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Options.Set(PhoneKey, true);
            return request;
        }

        static bool Own(object payload) =>
            payload?.GetType().GetProperty("Request")?.GetValue(payload) is HttpRequestMessage request && request.Options.TryGetValue(PhoneKey, out var own) && own;

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) { this.next = next; }
            public void OnNext(T value) => next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }
    }
}
