namespace AlreVia.Service
{
    /// <summary>
    /// アプリ外リンク
    /// </summary>
    public interface IExternalLink
    {
        /// <summary>
        /// メール送信
        /// </summary>
        /// <returns><c>true</c>, if mail was sended, <c>false</c> otherwise.</returns>
        /// <param name="subject">Subject.</param>
        /// <param name="body">Body.</param>
        bool SendMail(string subject, string body);

        /// <summary>
        /// グーグル安否問い合わせ送信
        /// </summary>
        /// <returns><c>true</c>, if google person finder was sended, <c>false</c> otherwise.</returns>
        /// <param name="body">Body.</param>
        bool SendGooglePersonFinder(string body);

        /// <summary>
        /// Lineメッセージ送信
        /// </summary>
        /// <returns><c>true</c>, if line was sended, <c>false</c> otherwise.</returns>
        /// <param name="url">URL.</param>
        bool SendLine(string url);

        /// <summary>
        /// Twitterメッセージ送信
        /// </summary>
        /// <returns><c>true</c>, if twitter was sended, <c>false</c> otherwise.</returns>
        /// <param name="body">Body.</param>
        bool SendTwitter(string body);

        /// <summary>
        /// Facebookメッセージ送信
        /// </summary>
        /// <returns><c>true</c>, if facebook was sended, <c>false</c> otherwise.</returns>
        /// <param name="body">Body.</param>
        bool SendFacebook(string body);

        /// <summary>
        /// その他メッセージ送信
        /// </summary>
        /// <returns><c>true</c>, if launcher was sended, <c>false</c> otherwise.</returns>
        /// <param name="title">Title.</param>
        /// <param name="body">Body.</param>
        bool SendLauncher(string title, string body);
    }
}
