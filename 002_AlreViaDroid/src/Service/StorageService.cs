/*
 * Returns the free bytes on external storage, computed as the available block count times the
 * block size.
 */
using System;
using Android.OS;
using AlreVia.Service;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.StorageService))]
namespace AlreVia.Droid.Service
{
    public class StorageService : IStorage
    {
        public double GetSpace()
        {
            StatFs stat = new StatFs(Android.OS.Environment.ExternalStorageDirectory.Path);
            return stat.AvailableBlocksLong * stat.BlockSizeLong;
        }
    }
}
