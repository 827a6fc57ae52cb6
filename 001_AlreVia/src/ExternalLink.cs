/*
 * Joins a title and body for sharing and, when a scheme prefix is given, percent-encodes the text
 * and appends it to the prefix.
 */
using System;

namespace AlreVia
{
    /// <summary>
    /// 外部アプリへの共有
    /// </summary>
    public static class ExternalLink
    {
        /// <summary>
        /// 共有する本文（見出しと本文を改行でつなぐ）を作る
        /// スキーム（例 "line://msg/text/"）があれば本文をURLエンコードして後ろに付ける
        /// </summary>
        public static string BuildBodyMessage(string scheme, string title, string body)
        {
            string message = title + "\n" + body;
            return string.IsNullOrEmpty(scheme) ? message : scheme + Uri.EscapeDataString(message);
        }
    }
}
