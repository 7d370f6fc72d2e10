/*
 * Holds the backend base address that EasyApiService gives its HttpClient.
 */
namespace WELROTRA.App
{
    public static class Constants
    {
        public static string ApplicationURL = @"https://mobile-backend.example";
    }
}
