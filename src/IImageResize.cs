/*
 * Declares resizing of encoded image bytes to a target width and height.
 */
namespace WELROTRA.App
{
    public interface IImageResize
    {
        byte[] ResizeImage(byte[] imageData, float width, float height);
    }
}
