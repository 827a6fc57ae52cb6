using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Webkit;

using AndroidX.Core.Content;

using AlreVia.Service;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.FileService))]
namespace AlreVia.Droid.Service
{
    public class FileService : IFile
    {
        /// <summary>
        /// ファイルが存在するか確認する
        /// </summary>
        /// <param name="dirName">セーブされているファイルのディレクトリ</param>
        /// <param name="fileName">ファイル名</param>
        /// <returns>存在するか</returns>
        public bool ExistsFile(string dirName, string fileName)
        {
            // File.Exists also returns false when the path names a directory.
            return File.Exists(CreatePathToFile(dirName, fileName));
        }

        /// <summary>
        /// セーブされてある一つのディレクトリに内にあるすべてのファイルのパスを取得する
        /// </summary>
        /// <param name="dirName">対象のフォルダのディレクトリ</param>
        /// <returns>一つのディレクトリ内のファイルのパスのリスト</returns>
        public List<string> GetDirectoryInFiles(string dirName)
        {
            var pathList = new List<string>();
            // A missing directory yields an empty list instead of an exception; the entries are
            // full paths, not bare names.
            if (Directory.Exists(CreatePathToFile(dirName)))
            {
                pathList.AddRange(Directory.GetFiles(CreatePathToFile(dirName)));
            }
            return pathList;
        }

        /// <summary>
        /// App Data Directoryへのパスを作る
        /// </summary>
        /// <param name="dirName">ディレクトリ名</param>
        /// <param name="fileName">セーブしたいファイル名</param>
        /// <returns>セーブするときのパス</returns>
        public string CreatePathToFile(string dirName, string fileName = "")
        {
            // With the default empty fileName the result is just the directory path. Example:
            // ("maps", "a.json") gives <MyDocuments>/maps/a.json; an absolute dirName or fileName
            // replaces the earlier parts, as Path.Combine does.
            return System.IO.Path.Combine(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), dirName), fileName);
        }

        /// <summary>
        /// Temporary Directoryへのパスを作る
        /// </summary>
        /// <param name="dirName">ディレクトリ名</param>
        /// <param name="fileName">セーブしたいファイル名</param>
        /// <returns>一時保存するときのパス</returns>
        public string CreatePathToTempFile(string dirName, string fileName = "")
        {
            // Same shape as CreatePathToFile but rooted at SpecialFolder.Templates;
            // SaveImageToTempFile uses it.
            return System.IO.Path.Combine(System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Templates), dirName), fileName);
        }

        /// <summary>
        /// App Data Directoryにフォルダを作る
        /// </summary>
        /// <param name="dirName">ディレクトリ名</param>
        public void CreateDirectory(string dirName)
        {
            var dirPath = CreatePathToFile(dirName);
            if (!Directory.Exists(dirPath))
            {
                // Directory.CreateDirectory also creates missing parent folders, so a nested name
                // such as "a/b" works.
                Directory.CreateDirectory(dirPath);
            }
        }

        /// <summary>
        /// ローカルに保存されてあるファイルを消去する
        /// </summary>
        /// <param name="dirName">ディレクトリ名</param>
        /// <param name="fileName">ファイル名</param>
        public void DeleteFile(string dirName, string fileName)
        {
            if (ExistsFile(dirName, fileName))
            {
                File.Delete(CreatePathToFile(dirName, fileName));
            }
        }

        /// <summary>
        /// ファイルのデータを取得する
        /// </summary>
        /// <param name="dirName">ディレクトリ名</param>
        /// <param name="fileName">ファイル名</param>
        /// <returns>保存されていたデータ</returns>
        public string LoadData(string dirName, string fileName)
        {
            var pathToFile = CreatePathToFile(dirName, fileName);
            // The current location is tried first; on a miss, an older location is checked.
            if (File.Exists(pathToFile)) return File.ReadAllText(pathToFile);

            //互換性のための記述
            var oldPathToFile = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            // The fallback swaps "files" for "app_appdata" in the documents path and looks for
            // fileName directly inside it, without dirName; Replace changes every occurrence of
            // "files" in the path.
            oldPathToFile = oldPathToFile.Replace("files", "app_appdata");
            oldPathToFile = System.IO.Path.Combine(oldPathToFile, fileName);
            if (File.Exists(oldPathToFile)) return File.ReadAllText(oldPathToFile);

            // null, not an empty string, means neither location has the file.
            return null;
        }

        /// <summary>
        /// urlからファイルをダウンロードしてディスク内に保存する
        /// </summary>
        /// <param name="url">ダウンロードしたいファイルのURL</param>
        /// <param name="dirName">保存したいディレクトリ名</param>
        /// <param name="fileName">保存したいファイル名</param>
        /// <param name="isClear">同じディレクトリに同じファイルがある場合削除するか</param>
        /// <returns>成功したか</returns>
        public async Task<bool> DownloadFile(string url, string dirName, string fileName, bool isClear = false)
        {
            // With isClear the old copy is deleted first, so the download always runs; without it
            // an existing file counts as success and nothing is fetched.
            if (isClear) DeleteFile(dirName, fileName);
            if (ExistsFile(dirName, fileName))
            {
                return true;
            }

            try
            {
                using (var httpClient = new HttpClient())
                {
                    // A request that takes more than 10 seconds is cancelled, ends in the catch
                    // and returns false.
                    httpClient.Timeout = TimeSpan.FromSeconds(10);
                    using (var response = await httpClient.GetAsync(url))
                    {
                        if (response == null) return false;
                        // Throws for a non-2xx status, which the catch turns into false.
                        response.EnsureSuccessStatusCode();
                        if (response.IsSuccessStatusCode)
                        {
                            using (var contentStream = await response.Content.ReadAsStreamAsync())
                            {
                                //ディレクトリが存在しなかったら作る
                                if (!Directory.Exists(CreatePathToFile(dirName)))
                                {
                                    Directory.CreateDirectory(CreatePathToFile(dirName));
                                }

                                using (var memoryStream = new System.IO.MemoryStream())
                                {
                                    // The whole body is buffered in memory, then SaveToDisk writes
                                    // it with isClear false, so the other files in the directory
                                    // are kept.
                                    contentStream.CopyTo(memoryStream);
                                    SaveToDisk(memoryStream.ToArray(), dirName, fileName, false);
                                }
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// 解凍する
        /// </summary>
        /// <param name="inArchive">解凍するファイルパス</param>
        /// <param name="outFolder">解凍先のパス</param>
        public void ExtractZipFile(string inArchive, string outFolder)
        {
            // baseFolder is the absolute target with a trailing separator, and a null or empty
            // outFolder means the current directory. The trailing separator stops a sibling such
            // as /data/outX from passing the prefix test for /data/out.
            var baseFolder = System.IO.Path.GetFullPath(string.IsNullOrEmpty(outFolder) ? "." : outFolder);
            if (!baseFolder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                baseFolder += System.IO.Path.DirectorySeparatorChar;
            }

            // A missing archive throws here before any entry is read; the file stream is closed
            // when the ZipArchive is disposed.
            using (var archive = new ZipArchive(System.IO.File.Open(inArchive, System.IO.FileMode.Open)))
            {
                foreach (var file in archive.Entries)
                {
                    // Each entry has its own try, so an entry that throws is skipped and the
                    // remaining entries are still extracted.
                    try
                    {
                        // The entry name is combined with outFolder and normalized, so a name such
                        // as "../x" resolves outside baseFolder and the prefix check skips it.
                        var completeFileName = System.IO.Path.GetFullPath(System.IO.Path.Combine(outFolder, file.FullName));
                        if (!completeFileName.StartsWith(baseFolder, StringComparison.Ordinal))
                        {
                            continue;
                        }
                        // An empty Name marks a directory entry, whose FullName ends with a
                        // separator, so only the folder is created.
                        if (string.IsNullOrEmpty(file.Name))
                        {
                            System.IO.Directory.CreateDirectory(completeFileName);
                            continue;
                        }
                        // File.Create needs the parent folder to exist, so it is created here even
                        // when the archive has no directory entry for it.
                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(completeFileName));
                        // File.Create overwrites any existing file of the same name.
                        using (FileStream fs = System.IO.File.Create(completeFileName))
                        using (var fsr = file.Open())
                        {
                            fsr.CopyTo(fs);
                        }

                    }
                    catch (Exception error)
                    {
                    }
                }
            }
        }
        
        public string GetLocalPath(string fileName)
        {
            return System.IO.Path.Combine("file:///android_asset/", fileName);
        }

        /// <summary>
        /// ローカルの一つのディレクトリ内にあるすべてのファイルのパスを取得する
        /// </summary>
        /// <param name="dirName">ディレクトリ名</param>
        /// <returns>ファイルパスのランスト</returns>
        public List<string> GetLocalDirectoryInFiles(string dirName)
        {
            var pathList = new List<string>();
            // Assets.List returns names relative to dirName, so each name is joined back to
            // dirName before becoming an asset URL; a null result gives an empty list.
            var assetNames = Application.Context.Assets.List(dirName);
            if (assetNames != null)
            {
                foreach (var assetName in assetNames)
                {
                    pathList.Add(GetLocalPath(System.IO.Path.Combine(dirName, assetName)));
                }
            }
            return pathList;
        }
        
        public Stream GetSteam(string path)
        {
            // The stream is write-only and opened with FileMode.Create, which truncates an
            // existing file, with no sharing, an 8192-byte buffer and asynchronous I/O.
            return new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None, 8192, true);
        }

        /// <summary>
        /// 引数で指定した画像をデバイスに保存
        /// IOスレッド内で処理してください
        /// </summary>
        /// <param name="bytes">byte[]型の保存したいデータ</param>
        /// <param name="dirName">ディレクトリ名</param>
        /// <param name="fileName">ファイル名</param>
        /// <param name="isClear">同じディレクトリにあるファイルをすへて消去するか（初期値はfalse)</param>
        /// <returns>成功したか</returns>
        public bool SaveToDisk(byte[] bytes, string dirName, string fileName, bool isClear)
        {
            if (!Directory.Exists(CreatePathToFile(dirName)))
            {
                Directory.CreateDirectory(CreatePathToFile(dirName));
            }
            // isClear empties the directory after it is known to exist and before the write, so
            // the new file ends up as the only file there.
            if (isClear) ClearDirectoryInFiles(dirName);
            var dirAbsolutePath = CreatePathToFile(dirName, fileName);

            try
            {
                // Write errors come back as false; errors from creating or clearing the directory
                // above are outside the try and propagate to the caller.
                File.WriteAllBytes(dirAbsolutePath, bytes);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// テキストをファイルに保存する
        /// </summary>
        /// <param name="dirName">ディレクトリ名</param>
        /// <param name="fileName">ファイル名</param>
        /// <param name="text">保存するテキスト</param>
        public void SaveData(string dirName, string fileName, string text)
        {
            if (!Directory.Exists(CreatePathToFile(dirName)))
            {
                Directory.CreateDirectory(CreatePathToFile(dirName));
            }
            
            // WriteAllText replaces any existing content and writes UTF-8 without a BOM.
            File.WriteAllText(CreatePathToFile(dirName, fileName), text);
        }

        /// <summary>
        /// 引数に指定したフォルダ内のすべてのファイルを削除
        /// </summary>
        /// <param name="dirName">ディレクトリ</param>
        public void ClearDirectoryInFiles(string dirName)
        {
            // Only files directly in the folder are deleted; subfolders and their contents stay.
            foreach (var item in GetDirectoryInFiles(dirName))
            {
                File.Delete(item);
            }
        }

        /// <summary>
        /// 画像をキャッシュに保存する
        /// </summary>
        /// <param name="url">画像のURL</param>
        /// <param name="dirName">キャッシュのディレクトリ</param>
        /// <param name="fileName">ファイル名</param>
        /// <returns>保存先のパス</returns>
        public string SaveImageToTempFile(string url, string dirName, string fileName)
        {
            if (!Directory.Exists(CreatePathToTempFile(dirName)))
            {
                Directory.CreateDirectory(CreatePathToTempFile(dirName));
            }
            var dirAbsolutePath = CreatePathToTempFile(dirName, fileName);
            try
            {
                if (!Directory.Exists(dirAbsolutePath))
                {
                    using (var client = new WebClient())
                    {
                        // 5000 ms is used as both the request timeout and the read/write timeout
                        // through the nested WebClient; a timeout or any other failure returns an
                        // empty string.
                        client.Timeout = 5000;
                        var b = client.DownloadData(url);
                        File.WriteAllBytes(dirAbsolutePath, b);
                    }
                }
                return dirAbsolutePath;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Subclasses System.Net.WebClient so every request it builds takes Timeout, in
        /// milliseconds, as both the request timeout and the stream read/write timeout.
        /// </summary>
        class WebClient : System.Net.WebClient
        {
            public int Timeout { get; set; }

            protected override System.Net.WebRequest GetWebRequest(Uri uri)
            {
                var request = base.GetWebRequest(uri);
                request.Timeout = Timeout;
                ((System.Net.HttpWebRequest)request).ReadWriteTimeout = Timeout;
                return request;
            }
        }

        /// <summary>
        /// 指定したURLの画像を指定したサイズにリサイズして保存する ch
        /// </summary>
        /// <param name="url">保存する画像のURL</param>
        /// <param name="dirName">保存先のディレクトリ名</param>
        /// <param name="fileName">ファイル名</param>
        /// <param name="width">リサイズする幅</param>
        /// <param name="height">リサイズする高さ</param>
        /// <param name="isClear">保存前にキャッシュをクリアするかどうか</param>
        /// <returns></returns>
        public string SaveImageToDisk(string url, string dirName, string fileName, float width = 100, float height = 100, bool isClear = false)
        {
            if (!Directory.Exists(CreatePathToFile(dirName)))
            {
                Directory.CreateDirectory(CreatePathToFile(dirName));
            }
            // Clearing removes every file in the directory, including earlier saved images, before
            // the new image is written.
            if (isClear) ClearDirectoryInFiles(dirName);
            var dirAbsolutePath = CreatePathToFile(dirName, fileName);
            try
            {
                if (!Directory.Exists(dirAbsolutePath))
                {
                    using (var client = new WebClient())
                    {
                        client.Timeout = 5000;
                        // The downloaded bytes are decoded, scaled to exactly width x height with
                        // fractions truncated, and re-encoded as PNG before writing, whatever
                        // extension fileName has.
                        var b = ResizeImageAndroid(client.DownloadData(url), width, height);
                        File.WriteAllBytes(dirAbsolutePath, b);
                    }
                }
                return dirAbsolutePath;
            }
            catch
            {
                return "";
            }
        }
               
        /// <summary>
        /// 画像を指定したサイズにリサイズして保存する
        /// </summary>
        /// <param name="imageData">画像</param>
        /// <param name="width">リサイズする幅</param>
        /// <param name="height">リサイズする高さ</param>
        /// <returns>画像のバイト配列</returns>
        public static byte[] ResizeImageAndroid(byte[] imageData, float width, float height)
        {
            // Scaling ignores the aspect ratio, so a 400x200 image resized to 100x100 is squashed;
            // the false argument turns off bilinear filtering.
            var bitmap = Bitmap.CreateScaledBitmap(BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length), (int)width, (int)height, false);

            using (var stream = new System.IO.MemoryStream())
            {
                // PNG is lossless, so the quality value 100 does not affect the output.
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                return stream.ToArray();
            }
        }
    }
}
