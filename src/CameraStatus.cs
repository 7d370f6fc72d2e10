/*
 * Lists outcomes of a camera request: success, missing access, or no camera.
 */
namespace WELROTRA.App
{
    public enum CameraStatus
    {
        Success,
        NoCameraAccess,
        NoStorageAccess,
        NoAvailableCamera
    }
}
