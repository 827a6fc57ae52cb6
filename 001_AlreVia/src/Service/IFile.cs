using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace AlreVia.Service
{
    /// <summary>
    /// ファイル
    /// </summary>
    public interface IFile
    {
        /// <summary>
        /// ファイル存在確認
        /// </summary>
        /// <returns><c>true</c>, if file was existsed, <c>false</c> otherwise.</returns>
        /// <param name="dirName">Dir name.</param>
        /// <param name="fileName">File name.</param>
        bool ExistsFile(string dirName, string fileName);

        /// <summary>
        /// ファイルパス生成
        /// </summary>
        /// <returns>The local file.</returns>
        /// <param name="dirName">Dir name.</param>
        /// <param name="fileName">File name.</param>
        string CreatePathToFile(string dirName, string fileName);

        /// <summary>
        /// 個人情報などが入ったファイルパス生成
        /// </summary>
        /// <returns>The local temporary file.</returns>
        /// <param name="dirName">Dir name.</param>
        /// <param name="fileName">File name.</param>
        string CreatePathToTempFile(string dirName, string fileName);

        /// <summary>
        /// 一時ファイルのデータを読み込む
        /// </summary>
        /// <returns>The load data.</returns>
        /// <param name="dirName">Dir name.</param>
        /// <param name="fileName">File name.</param>
        string LoadData(string dirName, string fileName);

        /// <summary>
        /// ファイル削除
        /// </summary>
        /// <param name="dirName">Dir name.</param>
        /// <param name="fileName">File name.</param>
        void DeleteFile(string dirName, string fileName);

        /// <summary>
        /// ディレクトリ内のファイルをリストで取得
        /// </summary>
        /// <returns>The directory in files.</returns>
        /// <param name="dirName">Dir name.</param>
        List<string> GetDirectoryInFiles(string dirName);

        /// <summary>
        /// doawnload
        /// </summary>
        /// <returns>The file.</returns>
        /// <param name="url">URL.</param>
        /// <param name="dirName">Dir name.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="isClear">If set to <c>true</c> is clear.</param>
        Task<bool> DownloadFile(string url, string dirName, string fileName, bool isClear = false);

        /// <summary>
        /// ストレージへ保存
        /// </summary>
        /// <param name="dirName">Dir name.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="text">Text.</param>
        void SaveData(string dirName, string fileName, string text);

        /// <summary>
        /// 一時ストレージへ画像を保存
        /// </summary>
        /// <returns>The image to temporary file.</returns>
        /// <param name="url">URL.</param>
        /// <param name="dirName">Dir name.</param>
        /// <param name="fileName">File name.</param>
        string SaveImageToTempFile(string url, string dirName, string fileName);

        /// <summary>
        /// ストレージへ画像を保存
        /// </summary>
        /// <returns>The image to disk.</returns>
        /// <param name="url">URL.</param>
        /// <param name="dirName">Dir name.</param>
        /// <param name="fileName">File name.</param>
        string SaveImageToDisk(string url, string dirName, string fileName, float width, float height, bool isClear);

        /// <summary>
        /// ストレージへ保存
        /// </summary>
        /// <returns><c>true</c>, if image to disk was saved, <c>false</c> otherwise.</returns>
        /// <param name="bytes">Bytes.</param>
        /// <param name="dirName">Dir name.</param>
        /// <param name="fileName">File name.</param>
        bool SaveToDisk(byte[] bytes, string dirName, string fileName, bool isClear);

        /// <summary>
        /// ディレクトリ内のキャッシュファイルをクリア
        /// </summary>
        /// <returns>The cash directory in file.</returns>
        /// <param name="dirName">Dir name.</param>
        void ClearDirectoryInFiles(string dirName);

        /// <summary>
        /// 作業用ディレクトリを作成
        /// </summary>
        /// <returns><c>true</c>, if directory was created, <c>false</c> otherwise.</returns>
        /// <param name="dirName">Dir name.</param>
        void CreateDirectory(string dirName);

        /// <summary>
        /// 展開
        /// </summary>
        /// <returns><c>true</c>, if zip file was extracted, <c>false</c> otherwise.</returns>
        /// <param name="inArchive">名前.</param>
        /// <param name="outFolder">送信先のパス.</param>
        void ExtractZipFile(string inArchive, string outFolder);


        /// <summary>
        /// Opens a stream for a path, spelled GetSteam.
        /// </summary>
        Stream GetSteam(string path);
        /// <summary>
        /// Resolves a file name to a local path.
        /// </summary>
        string GetLocalPath(string fileName);

        /// <summary>
        /// Lists files under a local directory.
        /// </summary>
        List<string> GetLocalDirectoryInFiles(string dirNmae);

    }
}
