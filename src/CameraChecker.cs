/*
 * Checks, in a fixed order, whether a photo can be taken and returns the first obstacle found as a
 * CameraStatus. Camera permission comes first, then storage permission on Android only, then
 * whether the device has a camera that can take photos. Each missing permission is requested once
 * before giving up. Callers pass isAndroid because this code does not detect the platform itself.
 */
using System;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace WELROTRA.App
{
    public static class CameraChecker
    {
        public static async Task<CameraStatus> CheckAccess(bool isAndroid)
        {
            if ((await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera)) != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
                // The request result is a dictionary keyed by permission; a refusal returns here,
                // so storage is never asked for.
                if (results[Permission.Camera] != PermissionStatus.Granted)
                    return CameraStatus.NoCameraAccess;
            }

            if (isAndroid)
            {
                if ((await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage)) != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                    if (results[Permission.Storage] != PermissionStatus.Granted)
                        return CameraStatus.NoStorageAccess;
                }
            }

            // Checked only after permissions, so a device without a camera can still show
            // permission prompts first.
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                return CameraStatus.NoAvailableCamera;

            return CameraStatus.Success;
        }
    }
}
