using System;
using System.IO;
using System.Net;

using Android.App;
using Android.Content;
using Android.OS;

using AndroidX.Core.Content;

using Xamarin.Forms;

using AlreVia.Service;

using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.PdfViewerService))]
namespace AlreVia.Droid.Service
{
    public class PdfViewerService : IPdfViewer
    {
        /// <summary>
        /// Shared between calls; a second Get(name, url) made before the first download finishes
        /// changes the name the first file is saved under, because the name is read only after the
        /// download.
        /// </summary>
        string SaveName { get; set; }

        public View Get(string name, string url)
        {
            SaveName = name;
            
            // The caller gets null at once; the download and the viewing run on a thread-pool task
            // that is not awaited.
            var _ = Task.Run(async () => await Get(url));
            return null;
        }

        public async Task<View> Get(string url)
        {
            var bytes = await DownloadFile(url);
            var application = "";
            var extension = System.IO.Path.GetExtension(url);
            switch (extension.ToLower())
            {
                case ".doc":
                case ".docx":
                    application = "application/msword";
                    break;
                case ".pdf":
                    application = "application/pdf";
                    break;
                case ".xls":
                case ".xlsx":
                    application = "application/vnd.ms-excel";
                    break;
                case ".jpg":
                case ".jpeg":
                case ".png":
                    application = "image/jpeg";
                    break;
                default:
                    application = "*/*";                                          
                    break;
            }
            var name = SaveName;
            var context = Android.App.Application.Context;

            try
            {
                // The outer try covers only queuing the delegate; inside the delegate only
                // ActivityNotFoundException is caught.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                    // SDK levels above 19, meaning API 20 and later, take the FileProvider path.
                    if ((int)Build.VERSION.SdkInt > 19)
                    {
                        // The file goes into the app-specific external files folder as name +
                        // extension, e.g. "manual.pdf", and replaces any earlier file with that
                        // name.
                        var path = Android.App.Application.Context.GetExternalFilesDir("").AbsolutePath + "/" + name + extension;
                        System.IO.File.WriteAllBytes(path, bytes);

                        var file = new Java.IO.File(path);
                        file.SetReadable(true);

                        // The authority is the package name plus ".fileprovider"; GetUriForFile
                        // succeeds only if a provider with that authority is declared for the app.
                        var packageName = context.PackageName + ".fileprovider";
                        var uri = FileProvider.GetUriForFile(context, packageName, file);
                        if (application == null)
                        {
                            application = "*/*";
                        }
                        
                        var intent = new Intent(Intent.ActionView);
                        intent.SetDataAndType(uri, application);
                        intent.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
                        intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.NoHistory);

                        // Read and write permission on the URI is granted to each activity that
                        // can handle the intent, in addition to the grant flags on the intent
                        // itself.
                        var resInfoList = context.PackageManager.QueryIntentActivities(intent, Android.Content.PM.PackageInfoFlags.MatchDefaultOnly);
                        foreach (var resolveInfo in resInfoList)
                        {
                            var packageName2 = resolveInfo.ActivityInfo.PackageName;
                            context.GrantUriPermission(packageName2, uri, ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission | ActivityFlags.GrantPrefixUriPermission);
                        }

                        context.StartActivity(intent);

                    }
                    else
                    {
                        var path = Android.OS.Environment.ExternalStorageDirectory.Path + "/" + name + extension;
                        System.IO.File.WriteAllBytes(path, bytes);

                        new Java.IO.File(path).SetReadable(true);

                        var uri = Android.Net.Uri.Parse("file://" + path);
                        var intent = new Intent(Intent.ActionView);
                        intent.SetDataAndType(uri, application);
                        intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.NewDocument);
                        context.StartActivity(intent);                        
                    }
                    }
                    catch (ActivityNotFoundException)
                    {
                        Android.Widget.Toast.MakeText(context, "No Application Available to View PDF", Android.Widget.ToastLength.Short).Show();
                    }
                });
            }
            catch (Exception e)
            {
                Android.Widget.Toast.MakeText(context, "No Application Available to View PDF", Android.Widget.ToastLength.Short).Show();
            }
            
            return null;
        }

        private async Task<Byte[]> DownloadFile(string url)
        {
            using (WebClient client = new WebClient())
            {
                // The whole file is buffered in memory; a network error or a non-success status
                // throws into the calling task.
                return await client.DownloadDataTaskAsync(new Uri(url));
            }
        }
    }
}
